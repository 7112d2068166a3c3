/*
 * Runs the desktop header's profile widget: the current username, coloured by guest status, and a
 * sync button. Initialize sets up the profile menu and subscribes to the login-timeout event, the
 * sync success and error events, and the profile-switch event. On each profile switch, the sync
 * button is rebound for the online or offline state. The sync loading flag carries over only when
 * the username is unchanged. Startup dialogs appear only when the user actually changes.
 */
using Assets.Scripts.UI.GUI.LanguageSource;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Profile.Common;
using Assets.Scripts.Sync.SyncV4;

namespace Assets.Scripts.Profile.Desktop
{
    public class DesktopProfileView : MonoBehaviour, IProfileView
    {
        private ProfileController _profileController;
        public Text UsernameText;
        public Button SyncButton;
        public Color UserLoggedColor;
        public Color GuestLoggedColor;

        public DesktopProfileMenuController DesktopProfileMenuController;
        private SyncButtonModel _syncButtonModel;
        private SyncThreadController _syncThreadController;


        #region Interface Implementations
        public void Initialize(
            ProfileController profileController,
            UserProfiles userProfiles,
            SyncThreadController syncThreadController)
        {
            _profileController = profileController;
            DesktopProfileMenuController.Initialize(profileController, userProfiles);
            LambdAuthLogin.LoginOnlineTimeoutCallback += LoginOnlineTimeoutCallback;

            _syncThreadController = syncThreadController;
            _syncThreadController.OnSyncFlowSuccess += OnSyncSuccess;
            _syncThreadController.OnSyncFlowError += OnSyncFail;

            ProfileController.OnProfileSwitch += OnOnProfileSwitch;

            // The loading flag is set when a sync starts and cleared when the sync thread reports
            // success or error.
            _syncButtonModel = new SyncButtonModel()
            {
                isLoading = false
            };
        }

        private static void LoginOnlineTimeoutCallback(LoginResponse reason)
        {
            ProfileDialogues.DisplayLoginTimoutDialogue(reason);
        }
        #endregion

        private void StartSyncAction()
        {
            _syncButtonModel.isLoading = true;
            _profileController.PerformSync();
        }

        private void OnOnProfileSwitch(object sender, ProfileController.ProfileSwitchEvent profileUpdateEvent)
        {
            var newProfile = profileUpdateEvent.NewProfileModel;
            var previousProfile = profileUpdateEvent.PreviousProfileModel;

            var currentProfile = profileUpdateEvent.NewProfileModel;

            // We clone the model because we need to change the references to trigger update on dependent data
            var clonedModel = new SyncButtonModel()
            {
                isLoading = false
            };

            // For example, a switch from "anna" to "anna" keeps the current loading flag, while a
            // switch to "ben", or a first switch with no previous profile, starts with it false.
            if (previousProfile != null && previousProfile.Username == currentProfile.Username)
            {
                clonedModel.isLoading = _syncButtonModel.isLoading;
            }

            _syncButtonModel = clonedModel;

            UpdateUserViewStrings(newProfile);

            // Listeners are cleared first, so only one sync handler stays bound after repeated
            // switches.
            SyncButton.onClick.RemoveAllListeners();

            if (newProfile.IsWorkingOnline)
            {
                SyncButton.onClick.AddListener(StartSyncAction);
            }
            else
            {
                SyncButton.onClick.AddListener(() =>
                {
                    ProfileDialogMessages.ShowSuggestGoOnlineDialog(_profileController.GoOnline);
                });
            }

            if (newProfile.RequiresLoggingInAgain)
            {
                // When the session has expired, the menu opens automatically. Its Open then picks
                // the session-expired panel, because this profile is not a guest.
                DesktopProfileMenuController.Open();
            }

            // A null previous profile counts as a user change, so the first switch after start-up
            // can show startup dialogs.
            if (previousProfile == null || previousProfile.Username != currentProfile.Username)
            {
                DisplayStartupDialogs(profileUpdateEvent);
            }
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

        private void OnSyncSuccess(SyncProcessContext context)
        {
            _syncButtonModel.isLoading = false;
        }

        private void OnSyncFail(SyncProcessContext context)
        {
            _syncButtonModel.isLoading = false;
        }

        private void UpdateUserViewStrings(ProfileModel newProfile)
        {
            var userName = newProfile.Username;

            // The literal username "guest" is swapped for the string "profile/label_guest" before
            // it goes to SetTextTermParams. Any other name passes through unchanged.
            if (userName == "guest")
            {
                userName = "profile/label_guest";
            }

            UsernameText.SetTextTermParams(userName);

            if (newProfile.IsGuest)
            {
                UsernameText.color = GuestLoggedColor;
            }
            else
            {
                UsernameText.color = UserLoggedColor;
            }
        }

        private void DisplayImportDivesFromGuestDialog(ProfileController.ProfileSwitchEvent profileSwitchEvent)
        {
            ProfileDialogMessages.DisplayImportDivesFromGuestDialog(
                _profileController,
                profileSwitchEvent);
        }

        /// <summary>
        /// Holds only the sync loading flag. A new instance replaces it on every profile switch.
        /// </summary>
        private class SyncButtonModel
        {
            public bool isLoading;
        }
    }
}
