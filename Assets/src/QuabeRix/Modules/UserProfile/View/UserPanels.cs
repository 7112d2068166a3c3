/*
 * Builds and opens the user-profile and account screens through the FrameController held by
 * Context. Most Show methods load or reuse a prefab frame by asset name and parent it under a
 * transform chosen by Context. They then initialise its controller and wire a callback that closes
 * the frame and passes the result to the caller, and open the frame last. The desktop right flyout
 * and small overlay are kept in Context, and the landing flag and the last preview frame are kept
 * here, so later calls depend on what earlier calls opened. SetupUserProfilePanel must run before
 * OpenUserProfilePanel or ShowUserProfileFromCorrupt, because both use DeferredProfilePanel.
 */
using QuabeRix.TELBETEC.Frames;
using System;
using UnityEngine;
using UnityEngine.UI;
using AppBehaviourAnalyticsTracker = Assets.QuabeRix.Modules.Analytics.AppBehaviour.AppBehaviourAnalyticsTracker;
using System.Collections.Generic;
using RalbeVia;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.Scripts.UI.GUI.Mobile;
using QuabeRix.Modules.UserProfile.AccountList;
using QuabeRix.Modules.UserProfile.Panels.AdvancedOptions;
using QuabeRix.Modules.UserProfile.Panels.CreateAccount;
using QuabeRix.Modules.UserProfile.Panels.LoginAccount;
using QuabeRix.Modules.UserProfile.Panels.ManageAccounts;
using QuabeRix.Modules.UserProfile.Panels.ManageUserAccount;
using QuabeRix.Modules.UserProfile.Panels.RecoverPassword;
using QuabeRix.Modules.UserProfile.Panels.SignInChoice;
using QuabeRix.Modules.UserProfile.Panels.SignInKnownAccounts;
using QuabeRix.Modules.UserProfile.Panels.UserAccount;
using QuabeRix.Modules.UserProfile.Panels.UserLanding;
using QuabeRix.TELBETEC.Widgets.ImageCropper;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.CommonUI.Sync;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.Profile;
using QuabeRix.Modules.UserProfile.Panels.AccountManagerFleet;

namespace QuabeRix.Modules.UserProfile.View
{
    public class UserPanels
    {
        /// <summary>
        /// Must be assigned before any other member is used, since _frameController and every Show
        /// method read through it.
        /// </summary>
        public UserPanelsContext Context { get; set; }
        /// <summary>
        /// Null until SetupUserProfilePanel creates it.
        /// </summary>
        public DeferredFrame DeferredProfilePanel;
        /// <summary>
        /// This class only ever sets it to true, in OpenLandingPanel. While it is true,
        /// ShowDesktopProfileOverlay stops loading new overlays.
        /// </summary>
        public bool IsInLandingMode;

        FrameController _frameController => Context.FrameController;
        /// <summary>
        /// Holds the last frame opened by ShowAccountPreview, so that a deletion reported by
        /// ShowManageAccountPanel can close it as well.
        /// </summary>
        Frame _userProfileFrame;

        internal void Init()
        {
        }

        /// <summary>
        /// The panel is built lazily by the DeferredFrame factory. The userProfileView local is
        /// shared by the factory and the event handlers below, so cache refreshes only reach a view
        /// that is currently built.
        /// </summary>
        public void SetupUserProfilePanel(SyncThreadController syncThreadController, SyncUiController syncUiController, ILocalCache cache)
        {
            UserProfileView userProfileView = null;

            DeferredProfilePanel = new DeferredFrame(() =>
            {
                // The overlay is created first so Context.SmallDesktopFrame is set before
                // TargetTransform picks the parent on the next line.
                var loggedOutDesktopProfile = ShowDesktopProfileOverlay();
                FrameInstantiator.Load<UserProfileView>("FAB_Frame_Desktop_ProfileStatusHome", out var frame, out userProfileView, Context.TargetTransform);
                userProfileView.Init(this, syncThreadController, syncUiController);

                // Closing the panel also closes its overlay and clears the shared view, which
                // turns later cache invalidations into no-ops.
                frame.OnClosed += () =>
                {
                    loggedOutDesktopProfile?.Close();
                    userProfileView = null;
                };
                // false selects the normal, non-preview display for the last active user.
                userProfileView.SetUserProfile(Context.UserAccounts.GetLastActiveUser(), false);

                return frame;
            });

            cache.Invalidated += (s, args) =>
            {
                userProfileView?.UpdateStateMode();
            };
            // Before the deferred frame is first built, Frame is null and a profile switch is
            // ignored.
            ProfileController.OnProfileSwitch += (s, args) =>
            {
                DeferredProfilePanel.Frame?.GetController<UserProfileView>().SetUserProfile(args.NewProfileModel, false);
            };
        }

        public bool IsOpen(Frame frame)
        {
            return _frameController.IsOpen(frame);
        }

        public Frame Get<T>() where T : MonoBehaviour
        {
            return _frameController.GetFrameFromType<T>();
        }

        /// <summary>
        /// The right flyout is closed separately after the stack, since it may not be part of the
        /// stack.
        /// </summary>
        public void CloseStack()
        {
            _frameController.CloseEntireStack();
            if (Context.RightDesktopFrame != null)
            {
                Context.RightDesktopFrame.Close();
            }
        }

        public void CloseRootFrames()
        {
            // Without an active user this returns without closing anything.
            if (!UserAccountsPersistence.HasActiveUser) { return; }
            CloseStack();
        }
        public void OpenUserProfilePanel()
        {
           
            // Either navigator may be null on a given platform, and its call is then skipped.
            Context.MobileNavigator?.OpenPanelIndex(3);
            Context.DesktopHeaderMenu?.OpenMenuView(DeferredProfilePanel);
           
        }

        internal void OpenLandingPanel()
        {
            // The flags are set before anything opens, so later frames hide mobile header and
            // footer and the overlay is not reloaded. The stack is closed explicitly because
            // CloseRootFrames does nothing when there is no active user.
            IsInLandingMode = true;
            Context.MobileHideHeaderFooter = true;
            CloseRootFrames();
            _frameController.CloseEntireStack();

            // The flyout must exist before ShowLandingPanel, which parents the landing panel under
            // Context.RightDesktopTranform.
            var flyoutFrame = ShowDesktopRightFlyout();
            ShowLandingPanel((accountName) =>
            {
                flyoutFrame?.Close();
            });
        }

        /// <summary>
        /// Opens the profile panel only when IsLoginUpdateNeeded reports true and the
        /// UserProfileView frame is not already open.
        /// </summary>
        public void OpenUserOnExpiredCredentials(UserAccountConfigModel config)
        {
            bool isOpen = false;
            bool shouldOpenLogIn = Assets.Scripts.Profile.UserAccountFunctions.IsLoginUpdateNeeded(config);
            if (!isOpen && shouldOpenLogIn)
            {
                if (_frameController.IsOpen(_frameController.GetFrameFromType<UserProfileView>()) == false)
                {
                    OpenUserProfilePanel();
                }
            }
        }

        /// <summary>
        /// In landing mode no overlay is loaded, and the existing Context.SmallDesktopFrame is
        /// returned, which may be null.
        /// </summary>
        internal Frame ShowDesktopProfileOverlay()
        {
            if (IsInLandingMode == false)
            {
                FrameInstantiator.Load<Frame>("FAB_Frame_Desktop_OverlayPanel_ProfileStatus", out var frame, out var controller);
                Context.SmallDesktopFrame = frame;
            }

            return Context.SmallDesktopFrame;
        }
        /// <summary>
        /// Each call loads a new flyout and replaces Context.RightDesktopFrame, which then becomes
        /// the preferred parent in GetTransformForPlatform.
        /// </summary>
        internal Frame ShowDesktopRightFlyout()
        {
            Context.RightDesktopFrame = FrameInstantiator.Load("FAB_Frame_Desktop_OverlayPanel_Right", null);
            return Context.RightDesktopFrame;
        }

        /// <summary>
        /// Frames without MobileFrameReferences are left unchanged. With MobileHideHeaderFooter
        /// true, the call is ShowHeaderFooter(false).
        /// </summary>
        void HideHeaderFootEasy(Frame frame)
        {
            bool shouldHideFrameHeaderAndFouter = Context.MobileHideHeaderFooter;

            var mobileFrameReferences = frame.GetComponent<MobileFrameReferences>();

            if (mobileFrameReferences != null)
            {
                mobileFrameReferences.ShowHeaderFooter(!shouldHideFrameHeaderAndFouter);
            }
        }

        /// <summary>
        /// The background blocker opens first, then the landing panel under the right flyout.
        /// Selecting an account closes the flyout before the caller's callback runs.
        /// </summary>
        internal void ShowLandingPanel(Action<string> accountSelected)
        {
            ShowLandingBackgroundBlocker();

            _frameController.GetOrLoad<UserLandingController>("FAB_Desktop_NoUser", out var frame, out var controller, Context.RightDesktopTranform);

            controller.Init(this);

            controller.OnAccountSelected = (accountName) =>
            {
                Context.RightDesktopFrame?.Close();
                accountSelected?.Invoke(accountName);
            };


            var flyoutFrame = _frameController.IsOpen(Context.RightDesktopFrame);
            _frameController.Open(frame);
        }

        /// <summary>
        /// Loads a new full-screen blocker and opens it on every call.
        /// </summary>
        internal Frame ShowLandingBackgroundBlocker()
        {
            var frame = _frameController.Load<FullScreenBlocker>("FAB_Frame_Root_Desktop_Empty");
            _frameController.Open(frame);
            return frame;
        }

        internal void ShowAdvancedOptions()
        {
            _frameController.GetOrLoad<AdvancedOptionsPanel>("FAB_Frame_Desktop_AdvancedOptions", out var frame, out var controller, Context.GetTransformForPlatform());
            controller.Init(this, Context.UserAccounts);
            _frameController.Open(frame);
        }

        /// <summary>
        /// The chooser closes before onAccountSelected receives the chosen account.
        /// </summary>
        internal void ShowSignInChoice(Action<UserAccount> onAccountSelected)
        {
            _frameController.GetOrLoad<SignInChoiceController>("FAB_Frame_Desktop_SignInChoice", out var frame, out var controller, Context.GetTransformForPlatform());
            controller.Setup(this, Context.UserAccounts, (profile) =>
            {
                frame.Close();
                onAccountSelected?.Invoke(profile);
            });

            _frameController.Open(frame);
        }

        /// <summary>
        /// If the account is deleted, this panel and the last preview frame from ShowAccountPreview
        /// are both closed.
        /// </summary>
        internal Frame ShowManageAccountPanel(UserAccount account, bool isPreview)
        {
            var assetName = "FAB_Frame_Desktop_ManageUserAccount";
            _frameController.GetOrLoad<ManageUserAccountController>(assetName, out var frame, out var controller, Context.GetTransformForPlatform());

            controller.Setup(this, Context.ProfileController, Context.UserAccounts);
            controller.SetUserProfile(account, isPreview);

            controller.OnAccountDeleted += (deletedAccount) =>
            {
                frame.Close();
                _userProfileFrame?.Close();
            };

            HideHeaderFootEasy(frame);

            _frameController.Open(frame);
            return frame;
        }

        /// <summary>
        /// Choosing an option runs the caller's callback first and then closes the overlay.
        /// </summary>
        internal void ShowStatusWidgetOptions(string currentMode, Action<string> onOptionChosen)
        {
            _frameController.TryGetOrLoad<StatusWidgetOptions>("FAB_Frame_Desktop_OptionsOverlay_ProfileStatus", out var frame, out var controller, Context.GetTransformForPlatform());

            controller.OnOptionClicked = (option) =>
            {
                onOptionChosen?.Invoke(option);
                frame.Close();
            };

            controller.SetMode(currentMode);
            _frameController.Open(frame);
        }

        /// <summary>
        /// Uses Load instead of GetOrLoad, so every call creates a new preview frame. The sync
        /// controllers are passed as null, the profile is shown in preview mode, and the frame is
        /// remembered in _userProfileFrame.
        /// </summary>
        public void ShowAccountPreview(UserAccount profile, Action<UserAccount> onDeleted = null, Transform parent = null)
        {
            _frameController.Load<UserProfileView>("FAB_Frame_Desktop_ProfileStatusPreview", out var frame, out var controller, parent ?? Context.RightDesktopTranform);
             controller.Init(this, null,null);
            controller.OnAccountDeleted = (deletedProfile) =>
            {
                frame.Close();
                onDeleted?.Invoke(deletedProfile);
            };

            _frameController.Open(frame);


            HideHeaderFootEasy(frame);

            controller.SetUserProfile(profile,true);
            _userProfileFrame = frame;
        }

        /// <summary>
        /// When parent is null and neither desktop frame is open, GetTransformForPlatform yields a
        /// null parent. expiredCredentials takes precedence over verifyEmail. On success the frame
        /// closes, the callback runs, and the login is recorded for analytics.
        /// </summary>
        public Frame ShowUserLogIn(UserAccount account, Action<UserAccount> onUserLoggedIn = null, Transform parent = null, bool expiredCredentials = false, bool verifyEmail = false)
        {

            var targetTransform = parent ?? Context.GetTransformForPlatform();
            var assetName = "FAB_Frame_Desktop_ProfileUserLogin";
            _frameController.GetOrLoad<LoginAccountController>(assetName, out var frame, out var controller, targetTransform);

            controller.OnLoginSuccess = (profile) =>
            {
                frame.Close();
                onUserLoggedIn?.Invoke(profile);
                AppBehaviourAnalyticsTracker.RegisterUserLogin(UserActions.UA_LoginWithPassword, profile);
            };

            controller.Initialize(this, Context.ProfileController, Context.UserAccounts, null);
            controller.SetEmail(account);

            if (expiredCredentials == true)
            {
                controller.SetExpiredCredentialMessage();
            }
            else if (verifyEmail)
            {
                controller.SetVerifyEmailMessage();
            }

            _frameController.Open(frame);

            HideHeaderFootEasy(frame);
            controller.ShowAnalyticsConsent(IsConsentRequired(account));
            return frame;
        }

        /// <summary>
        /// Consent is required when the account, its config or its agreement is missing, or when
        /// the agreement is not granted. For example, a null account returns true.
        /// </summary>
        bool IsConsentRequired(UserAccount account)
        {
            var consent = account?.Config?.AnalyticsAgreement;
            if (consent == null) return true;
            return consent.IsGranted() == false;
        }

        /// <summary>
        /// The selected name is resolved through GetLocalAccount, and the callback runs before the
        /// frame closes.
        /// </summary>
        public void ShowKnownAccountSignIn(Action<UserAccount> onUserLoggedIn = null)
        {
            _frameController.GetOrLoad<SignInKnownAccountsController>("FAB_Frame_Desktop_ProfileUserSignIn", out var frame, out var controller, Context.GetTransformForPlatform());
            controller.Init(this);
            controller.Setup(Context.UserAccounts);

            controller.OnUserSelected = (accountName) =>
            {
                var account = Context.UserAccounts.GetLocalAccount(accountName);

                onUserLoggedIn?.Invoke(account);
                _frameController.Close(frame);
            };

            _frameController.Open(frame);
        }

        public ManageAccountsController ShowAccountManager()
        {
            var assetName = "FAB_Frame_Desktop_ManageAccounts";
            _frameController.GetOrLoad<ManageAccountsController>(assetName, out var frame, out var controller, Context.RightDesktopTranform);

            controller.Init(this, Context.UserAccounts);
            // The list is refreshed every time the frame opens, not only on the first load.
            frame.OnOpened += () =>
            {
                controller.RefreshList();
            };
            HideHeaderFootEasy(frame);

            _frameController.Open(frame);
            return controller;
        }

        public void ShowCreateAccount(Action<UserAccount> onAccountCreatedCallback, bool isOnlineAccount, Transform parent = null)
        {
            _frameController.GetOrLoad<CreateAccountController>("FAB_Frame_Desktop_RegisterUserPanel", out var frame, out var controller, parent ?? Context.RightDesktopTranform);
            controller.Initialize();

            // The account is created from the form values before the frame closes, and the new
            // account is passed to the caller.
            controller.OnAccountSuccess = (displayName, email, isSoftware) =>
            {
                var newAccount = Assets.Scripts.Profile.UserAccountFunctions.ConfirmCreateAccount(Context.UserAccounts, displayName, email, isSoftware);
                frame.Close();

                onAccountCreatedCallback?.Invoke(newAccount);
            };

            _frameController.Open(frame);
            HideHeaderFootEasy(frame);
            // The online or offline form state is applied after the frame has opened.
            controller.SetUiAsOnline(isOnlineAccount);
        }

        public void ShowPasswordRecovery(string email, Action<string> onSuccess)
        {
            var parent = Context.GetTransformForPlatform();
            _frameController.GetOrLoad<RecoverPasswordController>("FAB_Frame_Desktop_UserPasswordRecover", out var frame, out var controller, parent);
            // onSuccess is called with the email the controller reports, which may differ from the
            // one passed in.
            controller.OnCompleteSuccessAction = (recoveredEmail) =>
            {
                frame.Close();
                onSuccess.Invoke(recoveredEmail);
            };

            controller.SetEmail(email);
            HideHeaderFootEasy(frame);
            _frameController.Open(frame);
        }

        internal void ShowCorruptAccountPanel(UserAccount corruptModel, Action<UserAccount> onAccountDeletedProfile = null, Transform parent = null)
        {
            var assetName = "FAB_Frame_Desktop_ProfileStatusCorrupt";
            _frameController.GetOrLoad<UserProfileCorruptView>(assetName, out var frame, out var controller, parent ?? Context.RightDesktopTranform);

            controller.SetUserProfile(corruptModel);
            // Unlike most panels here, the caller is notified before the frame closes.
            controller.OnAccountDeleted = (profileModel) =>
            {
                onAccountDeletedProfile?.Invoke(profileModel);
                frame.Close();
            };

            _frameController.Open(frame);
        }

        /// <summary>
        /// Opens the deferred profile panel, building it if needed, and then replaces its profile
        /// with the given one in non-preview mode.
        /// </summary>
        internal void ShowUserProfileFromCorrupt(UserAccount profile, Transform parent = null)
        {
            DeferredProfilePanel.Open();
            var userView = DeferredProfilePanel.Frame.GetController<UserProfileView>();
            userView.SetUserProfile(profile, false);
        }

        internal AccountListController ShowProfileList(Action<string> onUserSelected, Action<string> onMoreUserSelected, Dictionary<string, UserAccount> profileDict, bool shoreMoreRightIcon = false, Transform parent = null)
        {
            var assetName = "FAB_Frame_Desktop_ProfileUserList";
            _frameController.GetOrLoad<AccountListController>(assetName, out var frame, out var controller, parent ?? Context.RightDesktopTranform);

            // The dictionary lookup throws KeyNotFoundException for a name missing from
            // profileDict, before the callback runs.
            controller.OnUserSelected = (accountName) =>
            {
                var user = profileDict[accountName];
                onUserSelected.Invoke(accountName);
            };

            controller.OnMoreUserSelected = (accountName) =>
            {
                var user = profileDict[accountName];
                onMoreUserSelected.Invoke(accountName);
            };

            // The frame is opened directly, not through the FrameController. Assigning OnClosed
            // replaces any earlier handlers, and it turns the back buttons off again.
            frame.Open();
            frame.EnableBackButtons();
            frame.OnClosed = () =>
            {
                frame.DisableBackButtons(true);
            };

            controller.ShowMoreRightIcon = shoreMoreRightIcon;
            // The profile data is set after the frame opens, so the list fills in an already
            // visible frame.
            controller.SetProfileData(profileDict);
            return controller;
        }

        /// <summary>
        /// The cropper is shown with no parent, and the callback is added to OnCapture so it
        /// receives each captured texture.
        /// </summary>
        internal void ShowImageCapture(Action<Texture2D> callback)
        {
            var cropperView = ImageCropperTextureView.Show(parent: null, frameController: _frameController);
            cropperView.OnCapture += callback;
        }

        /// <summary>
        /// Always loads a new fleet frame and opens it before Init runs. Assigning OnClosed
        /// replaces any earlier handlers.
        /// </summary>
        internal Frame OpenAccountManagerFleet(UserAccounts userAccounts)
        {
            _frameController.Load<AccountManagerFleet>("FAB_Frame_Desktop_AccountManagerFleet", out var frame, out var controller);
            frame.Open();
            controller.Init(this, userAccounts);
            frame.OnClosed = () => { frame = null; };
            return frame;
        }
    }
}
