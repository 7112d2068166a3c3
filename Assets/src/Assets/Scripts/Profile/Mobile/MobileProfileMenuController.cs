/*
 * Hosts the mobile profile menu and picks which of its sub-panels to show for the current profile.
 * Initialize must run first: it stores the controllers, subscribes to the static profile-switch
 * event, hands each sub-panel its ProfileController delegates, and leaves everything closed. Both
 * Open and a profile switch close the sub-panels and then choose one. Guests get the login panel,
 * or the hub panel when one is assigned. Profiles that need a new login get the session-expired
 * panel, and all others get the logged-in panel.
 */
using Assets.Scripts.UI.GUI.Mobile;
using Assets.Scripts.Profile.Common;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Sync.SyncV4;

namespace Assets.Scripts.Profile.Mobile
{
	public class MobileProfileMenuController : MonoBehaviour, IMobileWindow
	{
		[SerializeField]
		private GameObject _frame;

		public SimpleMobileWindow HubPanel;
		public LoginPanelController LoginPanel;
		public MobileLoggedInProfilePanelController LoggedInProfilePanel;
		public SessionExpiredPanelController SessionExpiredPanelController;

        [SerializeField]
        private Button _exportDBOptionButton;

		private ProfileController _profileController;
		private UserProfiles _userProfiles;
        private Assets.Scripts.Sync.SyncV4.SyncThreadController _syncThreadController;

		public void Initialize(ProfileController profileController, UserProfiles userProfiles, SyncThreadController syncThreadController)
		{
            _profileController = profileController;
			_userProfiles = userProfiles;
            _syncThreadController = syncThreadController;
			// The event is static, so this handler runs for every profile switch raised through
			// ProfileController, not only those started from this menu.
			ProfileController.OnProfileSwitch += OnProfileSwitch;

			_frame?.SetActive(false);

			LoginPanel.Initialize(
				_profileController.ProfileLogin,
				_profileController.SendVerification,
				_profileController.RegisterProfile,
				_profileController.ForgotPassword);
			
			// Both logout paths pass the empty LogoutSuccessAction and LogoutFailureAction, so
			// nothing in this class reacts to the logout result directly.
			LoggedInProfilePanel.Initialize(
				() => { _profileController.ProfileLogout(LogoutSuccessAction, LogoutFailureAction); }, _profileController.GoOnline, _profileController.PerformSync, _profileController.RepairMetadata, _syncThreadController);

			SessionExpiredPanelController.Initialize(() =>
			{
				_profileController.ProfileLogout(LogoutSuccessAction, LogoutFailureAction);
			}, _profileController.ProfileLoginExpiredCredentials);

			
			HubPanel?.Close();
			LoginPanel.Close();
			LoggedInProfilePanel.Close();
			SessionExpiredPanelController.Close();
		    _exportDBOptionButton.onClick.AddListener(() =>
		    {
		        // The profile is looked up when the button is clicked, so the export uses whoever
		        // is last active at that moment, not at Initialize time.
		        MobileFileController.ExportDatabase(userProfiles.GetLastActiveUser(), null);
		    });
            Close();

		}

		private void OnProfileSwitch(object sender, ProfileController.ProfileSwitchEvent profileSwitchEvent)
		{
			HubPanel?.Close();
			LoginPanel.Close();
			LoggedInProfilePanel.Close();
			SessionExpiredPanelController.Close();
			if (profileSwitchEvent.NewProfileModel.IsGuest)
			{
				// The login panel is opened with the previous profile and, if a hub panel is
				// assigned, closed again right away with the hub shown in its place.
				LoginPanel.Open(profileSwitchEvent.PreviousProfileModel);
				if (HubPanel == null)
					return;

				LoginPanel.Close();
				HubPanel.Open();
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
			_frame?.SetActive(true);
			ProfileModel lastUsedModel = _userProfiles.GetLastActiveUser();

			LoginPanel.Close();
			LoggedInProfilePanel.Close();
			SessionExpiredPanelController.Close();

			if (lastUsedModel.IsGuest)
			{
                // Here the login panel is seeded with the last signed-in user, which
                // GetLastSignedInUser replaces with the guest profile when no matching entry
                // exists.
                LoginPanel.Open(_userProfiles.GetLastSignedInUser());
				if (HubPanel == null)
					return;

				LoginPanel.Close();
				HubPanel.Open();
			}
			else if (lastUsedModel.RequiresLoggingInAgain)
			{
				SessionExpiredPanelController.Open(lastUsedModel);
			}
			else
			{
				LoggedInProfilePanel.Open(lastUsedModel);
			}
		}

		public void Close()
		{
			_frame?.SetActive(false);
		}

		public bool IsOpen()
		{
			// activeInHierarchy is true only when the frame and all of its parents are active.
			return _frame.activeInHierarchy;
		}
	}
}
