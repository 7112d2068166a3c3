/*
 * Hosts the desktop profile menu's three panels (login, logged-in and session-expired) and shows
 * exactly one of them for the current profile. Initialize passes ProfileController methods into
 * the panels, subscribes to the static profile-switch event, and then closes everything. Open and
 * the switch handler both close all three panels first, then choose by the same rule: a guest gets
 * the login panel, a profile needing a fresh login gets the session-expired panel, and any other
 * profile gets the logged-in panel.
 */
using UnityEngine;
using Assets.Scripts.Profile.Common;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;

namespace Assets.Scripts.Profile.Desktop
{
    public class DesktopProfileMenuController :
        MonoBehaviour,
        IMenuView
    {
        public LoginPanelController LoginPanel;
        public DesktopLoggedInProfilePanelController LoggedInProfilePanel;
        public SessionExpiredPanelController SessionExpiredPanelController;

        private ProfileController _profileController;
        private UserProfiles _userProfiles;

        public void Initialize(
            ProfileController profileController,
            UserProfiles userProfiles)
        {
            _profileController = profileController;
            _userProfiles = userProfiles;

            // Subscribes to a static event, so every profile switch re-selects the visible panel.
            ProfileController.OnProfileSwitch += OnProfileSwitch;

            LoginPanel.Initialize(
                _profileController.ProfileLogin,
                _profileController.SendVerification,
                _profileController.RegisterProfile,
                _profileController.ForgotPassword);

            // Both the logged-in and the session-expired panels log out through the same
            // ProfileLogout call with this class's result handlers.
            LoggedInProfilePanel.Initialize(
                () => { _profileController.ProfileLogout(LogoutSuccessAction, LogoutFailureAction); },
                _profileController.GoOnline,
                _profileController.RepairMetadata,
                _profileController.WipeUserData,
                _userProfiles);

            SessionExpiredPanelController.Initialize(
                () => { _profileController.ProfileLogout(LogoutSuccessAction, LogoutFailureAction); },
                _profileController.ProfileLoginExpiredCredentials);

            LoginPanel.Close();
            LoggedInProfilePanel.Close();
            SessionExpiredPanelController.Close();
            // After setup the menu itself starts hidden.
            Close();
        }

        private void OnProfileSwitch(object sender, ProfileController.ProfileSwitchEvent profileSwitchEvent)
        {
            LoginPanel.Close();
            LoggedInProfilePanel.Close();
            SessionExpiredPanelController.Close();

            // When the new profile is a guest, which follows a logout, the login panel is
            // prefilled from the previous profile, so its username reappears.
            if (profileSwitchEvent.NewProfileModel.IsGuest)
            {
                LoginPanel.Open(profileSwitchEvent.PreviousProfileModel);
            }
            else if (profileSwitchEvent.NewProfileModel.RequiresLoggingInAgain)
            {
                SessionExpiredPanelController.Open(profileSwitchEvent.NewProfileModel);
            }
            else
            {
                LoggedInProfilePanel.Open(profileSwitchEvent.NewProfileModel);
            }
        }

        private void LogoutSuccessAction(ProfileModel profileModel)
        {
        }

        private void LogoutFailureAction(int code, string reason)
        {
        }

        public void Open()
        {
            gameObject.SetActive(true);

            // The last active user decides which panel to show, but a guest's login panel is
            // prefilled from the last signed-in user.
            var profileModel = _userProfiles.GetLastActiveUser();

            LoginPanel.Close();
            LoggedInProfilePanel.Close();
            SessionExpiredPanelController.Close();

            if (profileModel.IsGuest)
            {
                LoginPanel.Open(_userProfiles.GetLastSignedInUser());
            }
            else if (profileModel.RequiresLoggingInAgain)
            {
                SessionExpiredPanelController.Open(profileModel);
            }
            else
            {
                LoggedInProfilePanel.Open(profileModel);
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);

            LoginPanel.Close();
            LoggedInProfilePanel.Close();
            SessionExpiredPanelController.Close();
        }

        /// <summary>
        /// Reports the menu object's own active flag, activeSelf, whatever the state of its
        /// parents.
        /// </summary>
        public bool IsOpen()
        {
            return gameObject.activeSelf;
        }
    }
}
