/*
 * Decides which account is active and what the profile UI shows. Init builds UserPanels with its
 * context, the profile panel and the menu view, then subscribes to profile-load and sync errors.
 * Active-user changes arrive through a static persistence event that is hooked in Awake and
 * unhooked in OnDestroy. StartLastActiveUser is the start-up path: it applies the beta override,
 * then opens either the landing panel or the last active account, and fades the UI in. SetUser
 * activates an account and sends authentication failures to the expired-credentials panel.
 */
using System;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI.GUI.CommonUI.Sync;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using Assets.Scripts.Utility;
using MaterialUI;
using QuabeRix.Modules.UserProfile.View;
using System.Threading.Tasks;
using QuabeRix.TELBETEC.Frames;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.UserProfile.Panels.UserAccountMainController;
using QuabeRix.App;
using RalbeVia;
using CalraTo;
using QuabeRix.Modules.UserProfile.Panels.AccountManagerFleet;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile.Panels.UserAccountMainController
{
    // The sibling namespace Panels.UserAccount would hide the account class.
    using UserAccount = RalbeVia.UserAccount;
    public class UserAccountMainController : MonoBehaviour
    {
        /// <summary>
        /// Error code handled by clearing the stored web token before asking for credentials again.
        /// </summary>
        private const int AuthErrorBlocked = 5;
        /// <summary>
        /// A failure is ignored only when it has this code and the reason equals
        /// NetworkUnavailableReason exactly.
        /// </summary>
        private const int AuthErrorNetwork = 5003;
        private const string NetworkUnavailableReason = "Network Unavailable";

        [Header("Misc Crap")]
        [SerializeField] private RectTransform _screenBlockerTarget;
        [SerializeField] private SyncUiController _syncUiController;
        [SerializeField] private QuabeRix.TELBETEC.Widgets.Banner.Banner _bannerWidget; 

        private AccountManagerMenuView _accountManagerMenuView;

        /// <summary>
        /// Null until Init creates the menu view.
        /// </summary>
        public IMenuView UserProfileHubView => _accountManagerMenuView;
        public IMenuView UserProfileViewIMenuView => _userPanels.DeferredProfilePanel;

        ProfileController _profileController;
        UserAccounts _userAccounts;
        UserPanels _userPanels;
        
        #region Unity

        void Awake()
        {
            // The event is static, so it holds a reference to this instance until OnDestroy
            // removes the handler.
            UserAccountsPersistence.OnActiveUserChanged += OnActiveUserChanged;
        }

        void OnDestroy()
        {
            UserAccountsPersistence.OnActiveUserChanged -= OnActiveUserChanged;
        }

        #endregion

        public void Init(ProfileController profileController, UserAccounts userProfiles, SyncThreadController syncThreadController, ILocalCache cache, FrameController frameController)
        {
            this._profileController = profileController;
            this._userAccounts = userProfiles;
            
            _userPanels = new UserPanels();
            // FindObjectOfType returns null when the scene lacks that component, so the context
            // can hold null navigation or header references.
            _userPanels.Context = new UserPanelsContext(_profileController, _userAccounts, frameController, _screenBlockerTarget, FindObjectOfType<HomeNavigationController>(), FindObjectOfType<HeaderMenu>());
            _userPanels.Init();
            _userPanels.SetupUserProfilePanel(syncThreadController, _syncUiController, cache);

            _accountManagerMenuView = new AccountManagerMenuView(_userPanels, _userAccounts);
            
            // The failing profile is ignored; any load error opens the profile panel.
            _profileController.OnUserLoadDataError += profile => OnUserDataError();
            syncThreadController.OnSyncFlowError += OnSyncStatusUpdate;
            InternetVerifier.OnAvailabilityChange += OnInternetAvailabilityChange;
        }

        #region events
        
        private void OnInternetAvailabilityChange(bool isOnline)
        {
        }

        private void OnSyncStatusUpdate(SyncProcessContext context)
        { 
            _bannerWidget.Show(I2.Loc.ScriptLocalization.sync.could_not_sync);
            // The click handler is replaced on every error, so clicking shows details for the most
            // recent sync context only and then hides the banner.
            _bannerWidget.OnBannerClicked = ()=> {
                ProfileDialogues.ShowSyncError(context);
                _bannerWidget.Hide();
            };
        }

        private void OnActiveUserChanged(string accountName)
        {
            // Losing the active user tears down open panels and returns to the landing panel;
            // nothing else in the handler runs.
            if (UserAccountsPersistence.HasActiveUser == false)
            {
                _userPanels.CloseStack();
                _userPanels.DeferredProfilePanel?.Close();
                _userPanels.OpenLandingPanel();
                return;
            }

            _userAccounts.GetLocalAccount(accountName);

            // The first sign-in from landing restores the mobile header and footer, leaves landing
            // mode and opens the first mobile panel; the switch-account analytics event is
            // recorded only outside this branch.
            if (_userPanels.IsInLandingMode)
            {
                _userPanels.Context.MobileHideHeaderFooter = false;
                SetUser(accountName);
                _userPanels.IsInLandingMode = false; // --> it will continue to active user panels and UI
                _userPanels.CloseRootFrames();
                _userPanels.Context.MobileNavigator?.OpenPanelIndex(0);
                return;
            }

            SetUser(accountName);
            AppBehaviourAnalyticsTracker.RegisterUserEvent(UserActions.UA_SwitchedAccount);
            _userPanels.CloseRootFrames();
        }

        private void DoCorruptCheckAndShow(UserAccountConfigModel config)
        {
            // The check uses the account name; a found marker opens the profile panel through the
            // same route as a load error.
            if(UserAccountFunctions.DoesCorruptFileExists(config.AccountName)) //Corrupt Data folder seemingly found
            {
                OnUserDataError();
            }    
        }

        private void OnUserDataError()
        {
            _userPanels.OpenUserProfilePanel();
        }

        private void OnUserSelectedWhileInErrorState(string accountName)
        {
            var account = _userAccounts.GetLocalAccount(accountName);
            _userPanels.ShowUserProfileFromCorrupt(account);
        }

        #endregion

        public async void StartLastActiveUser()
        {
            UnityEngine.Debug.Log("StartLastActiveUser");
            await new WaitForSeconds(0.25f);
            // The override runs before the active user is read, so a forced beta account is the
            // one checked below.
            BetaAccountOverride.ForceBetaAccountIfApplicable(_userAccounts);

            // An expired beta loads its own scene and never fades the UI in.
            if(BetaAccountOverride.BetaHasExpired())
            {
                BetaAccountOverride.LoadBetaCompleteScene();
                return;
            }
            try
            {
                // An active name missing from KnownAccounts is treated like having no active user,
                // so the landing panel opens.
                var hasActiveAccountInKnownAccountsList = _userAccounts.KnownAccounts.ContainsKey(UserAccountsPersistence.ActiveUser);
                if (UserAccountsPersistence.HasActiveUser == false || hasActiveAccountInKnownAccountsList == false)
                {
                    _userPanels.OpenLandingPanel();
                    await new WaitForSeconds(0.1f);
                    FadeShowUI();
                    return;
                }

                SetUser(UserAccounts.ActiveProfileName);
                await new WaitForSeconds(0.25f);
                FadeShowUI();
            }
            catch (Exception e)
            {
                // The UI is still faded in on any exception, so start-up never leaves the canvas
                // hidden, and the error is logged.
                FadeShowUI();
                LogManager.Trace($"StartLastActiveUser Error: {e}", LogManager.LOGLEVEL.ERROR);
            }
           
        }

        private void FadeShowUI()
        {
            // A fully transparent canvas fades with duration 0, anything else over 0.25; each call
            // is skipped when Get() returns null.
            if (CanvasController.Get()?.Alpha == 0)
            {
                CanvasController.Get()?.FadeOut(0);
            }
            else
            {
                CanvasController.Get()?.FadeOut(0.25f);
            }
        }

        /// <summary>
        /// async void: callers continue at the first await and are not told when activation
        /// finishes or fails.
        /// </summary>
        async private void SetUser(string accountName)
        {
            var updateAlert = ShowDatabaseUpdatePopupIfNecessary(accountName);
            if (updateAlert != null)
            {
                // Waits one second so the update alert is on screen before activation starts; the
                // success callback is the only place it is hidden.
                await Task.Delay(1000);
            }

            // In beta builds the beta dialog appears on every call, including account switches.
            if (SWCApp.IsBeta)
            {
                ProfileDialogues.ShowBetaDialog();
            }

            _profileController.SetActiveAccount(
                accountName,
                account =>
                {
                    UserAccountConfigModel config = account.Config;
                    DoCorruptCheckAndShow(config);
                    updateAlert?.Hide();
                },
                (errorCode, reason) =>
                {
                    // Failures act on the last active user from UserAccounts, which may differ
                    // from accountName.
                    var user = _userAccounts.GetLastActiveUser();
                    LogManager.Trace($"Error on Determine Active User on Start Login: [Error Code {errorCode} ] : {reason}");
                    if (errorCode == AuthErrorBlocked)  
                    {
                        user.Config.AuthWebToken = string.Empty;
                        _userPanels.OpenUserOnExpiredCredentials(user.Config);
                        return;
                    }
                    
                    var netErrorOrOffline =  errorCode == AuthErrorNetwork;
                    var reasonNetUnavailable = reason == NetworkUnavailableReason;
                    // For example, code 5003 with reason "Network Unavailable" returns silently,
                    // while 5003 with any other reason, or any code other than 5, opens the
                    // expired-credentials panel.
                    var errorIsOffLoadingCredentialError = netErrorOrOffline && reasonNetUnavailable;

                    if (errorIsOffLoadingCredentialError)
                    {
                        return;
                    }
                    
                    _userPanels.OpenUserOnExpiredCredentials(user.Config);
                });
        }

        private MaterialUI.DialogAlert ShowDatabaseUpdatePopupIfNecessary(string accountName)
        {
            var account = _userAccounts.GetLocalAccount(accountName);
            string path = ProfileDirectory.GetDataServicePathAndCreatePath(account.Username);
            var dataService = new DataService(path);
            // The connection is opened only for this check and closed before any alert is shown.
            var databaseNeedsUpdating = dataService.DatabaseNeedsUpdating();
            dataService.CloseConnection();
            if (databaseNeedsUpdating)
            {
                // The alert is returned so SetUser can delay activation and hide the alert once it
                // succeeds.
                return ProfileDialogues.ShowDatabaseUpdatingAlert();
            }
            return null;
        }

        #region

        private void ApplyUserAccountUpdate(UserAccount account)
        {
            _profileController.UpdateUserAccount(account);
        }

        #endregion

    }
}
