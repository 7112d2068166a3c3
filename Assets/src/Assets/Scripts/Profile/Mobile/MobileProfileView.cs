/*
 * Runs the mobile profile widget: it shows the username, sets up the mobile profile menu, and
 * reacts to profile switches. Each switch updates the username. Startup dialogs, a
 * sync-in-progress warning or a guest-import offer, appear only when the username changes or there
 * was no previous profile. The profile-switch handler is removed before it is added and removed
 * again in OnDestroy. Login timeouts are passed on to a dialog.
 */
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.Sync.SyncV4;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Profile.Common;

namespace Assets.Scripts.Profile.Mobile
{
    public class MobileProfileView :
        MonoBehaviour,
        IProfileView
    {
        private ProfileController _profileController;
        public Text UsernameText;
        public MobileProfileMenuController mobileProfileMenuController;
        private SyncThreadController _syncThreadController;

        #region Interface Implementations
        public void Initialize(
            ProfileController profileController,
            UserProfiles userProfiles,
            SyncThreadController syncThreadController)
        {
            _profileController = profileController;
            _syncThreadController = syncThreadController;
            mobileProfileMenuController.Initialize(profileController, userProfiles, _syncThreadController);

            // The handler subscribes to a static event; it is removed first so calling Initialize
            // twice keeps a single subscription, and it is removed again when the view is destroyed.
            ProfileController.OnProfileSwitch -= HandleProfileSwitch;
            ProfileController.OnProfileSwitch += HandleProfileSwitch;

            // A login timeout shows a dialog built from the login response.
            LambdAuthLogin.LoginOnlineTimeoutCallback += LoginOnlineTimeoutCallback;
        }

        private void HandleProfileSwitch(object sender, ProfileController.ProfileSwitchEvent profileUpdateEvent)
        {
            // The username label is refreshed on every switch, even when the same user is switched
            // to again.
            UpdateUserViewStrings(profileUpdateEvent);

            var previousProfile = profileUpdateEvent.PreviousProfileModel;
            var newProfile = profileUpdateEvent.NewProfileModel;
            
            if (previousProfile == null || previousProfile.Username != newProfile.Username)
            {
                DisplayStartupDialogs(profileUpdateEvent);
            }
        }

        private void OnDestroy()
        {
            ProfileController.OnProfileSwitch -= HandleProfileSwitch;
        }

        private void DisplayStartupDialogs(ProfileController.ProfileSwitchEvent profileUpdateEvent)
        {
            // Incorrectly closed sync
            if (profileUpdateEvent.SyncInProgressFlag)
            {
                ProfileDialogMessages.DisplaySyncOnProgressError(profileUpdateEvent);
            }
            else if (profileUpdateEvent.SuggestImportFromGuest)
            {
                DisplayImportDivesFromGuestDialog(profileUpdateEvent);
            }
        }
        
        #endregion
        private void UpdateUserViewStrings(ProfileController.ProfileSwitchEvent profileSwitchEvent)
        {
            var userName = profileSwitchEvent.NewProfileModel.Username;

            // The literal username "guest" becomes "profile/label_guest" before it goes to
            // SetTextTermParams. Other names are passed as they are.
            if (userName == "guest")
            {
                userName = "profile/label_guest";
            }

            UsernameText.SetTextTermParams(userName);
        }

        private void DisplayImportDivesFromGuestDialog(ProfileController.ProfileSwitchEvent profileSwitchEvent)
        {
            ProfileDialogMessages.DisplayImportDivesFromGuestDialog(
                _profileController,
                profileSwitchEvent);
        }

        private void LoginOnlineTimeoutCallback(LoginResponse reason)
        {
            ProfileDialogues.DisplayLoginTimoutDialogue(reason);
        }
    }
}
