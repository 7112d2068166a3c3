/*
 * Loads the account named by UserName at start-up and shows it in a user profile panel. When
 * MinimalMode is off, it first builds the same database, cache, sync and profile controller stack
 * as the corrupt-profile test, then initializes the panel with a new sync thread controller. When
 * MinimalMode is on, the panel gets only the account.
 */
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync;
using QuabeRix.Modules.UserProfile.Panels.UserAccount;
using RalbeVia;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile
{
public class ProfileUserPanelTest : MonoBehaviour
{

    public string UserName = "guest";
    public bool MinimalMode = true;

    public UserProfileView UserProfilePanel;

    private UserAccount profileModel;

    public void Start()
    {
        var localController = new UserAccounts();
        // Unlike the corrupt-profile test, the accounts are not reloaded before this lookup.
        profileModel = localController.GetLocalAccount(UserName);

        if (!MinimalMode)
        {
            var _dataService = new DataService(profileModel.Config.DatabaseFilePath);
            _dataService.UpdateDbToMinVersion();

            var _localCache = new LocalCache(_dataService);

            var _cloudService = new CloudService();
                        
            var _syncController = new SyncController(new Assets.Scripts.Sync.SyncV4.SyncThreadController(null,null,null), _localCache, _cloudService);
            
            var _profileController = new ProfileController();
            var profileConnection = new QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference(profileModel.Config.DatabaseFilePath);
            _profileController.Initialize(_localCache, localController, _syncController, profileConnection);
           
            UserProfilePanel.Init(null, new Assets.Scripts.Sync.SyncV4.SyncThreadController(null,null,null), null);
        }
        // This runs in both modes, so in minimal mode the panel is given the account without Init
        // having been called.
        UserProfilePanel.SetUserProfile(profileModel, false);
    }
}
}
