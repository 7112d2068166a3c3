/*
 * Builds the local data stack for one named account and hands that account to a corrupt-profile
 * panel at start-up. Accounts are reloaded and the account named by UserName is looked up. Its
 * database file is opened and brought to its minimum version, and a cache, a cloud service, a sync
 * controller and a profile controller are created on top of it. The panel itself receives only the
 * accounts controller and the account.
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
public class ProfileUserPanelCorruptTest : MonoBehaviour {

   public string UserName = "guest";
    
   public UserProfileCorruptView UserProfilePanel;
   
   private UserAccount profileModel;
   public void Start()
   {
      var localController = new UserAccounts();
      localController.ReloadProfileAccounts();
      profileModel = localController.GetLocalAccount(UserName);

      var _dataService = new DataService(profileModel.Config.DatabaseFilePath);
      // The database is upgraded before LocalCache and the profile controller are created over it.
      _dataService.UpdateDbToMinVersion();

      var _localCache = new LocalCache(_dataService);

      var _cloudService = new CloudService();

      var _syncController = new SyncController(new Assets.Scripts.Sync.SyncV4.SyncThreadController(null,null,null), _localCache, _cloudService);

      var _profileController = new ProfileController();
      var profileConnection = new QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference(profileModel.Config.DatabaseFilePath);
      _profileController.Initialize(_localCache, localController, _syncController, profileConnection);

      UserProfilePanel.SetControllers(localController);
      UserProfilePanel.SetUserProfile(profileModel);
   }
}
}
