/*
 * Drives the mobile panel shown for a signed-in profile. Initialize wires the go-online, log-out,
 * sync and repair controls to delegates supplied by the caller and subscribes to the sync thread's
 * success and error events; Open and Close then show or hide the panel for a given profile. Two
 * separate paths lock the controls. A go-online request locks them and shows the spinner until
 * either of its callbacks returns. A sync locks them without a spinner until the sync thread
 * reports success or error. Initialize must run before Open, and each extra call adds another set
 * of listeners and event handlers.
 */
using System;
using Assets.Scripts.Profile.Common;
using Assets.Scripts.Sync.SyncV4;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Profile.Mobile
{
	public class MobileLoggedInProfilePanelController : MonoBehaviour
	{
		[Header("View Components")]
		public Text UsernameText;
		public CircularProgressIndicator ProgressIndicator;
		[Header("Buttons")]
		public Button GoOnlineButton;
		public Button LogOutButton;

        [SerializeField]
        private UninteractableBehaviourButton _syncButtonCloud;
        [SerializeField]
        private UninteractableBehaviourButton _syncButtonText;
	    [SerializeField]
	    private Button _repairOptionButton;
		[SerializeField]
		private Button OptionTroubleShootLoginButton;
	    [SerializeField]
		private Button OptionTroubleShootSyncButton;

        private Action<System.Action, System.Action<int, string>> _repairMissingMetadataAction;
        private Action<Action<ProfileModel>, Action<int, string>> _goOnlineAction;
		private Action _syncAction;
        private SyncThreadController _syncThreadController;

		public void Initialize(
            Action onLogOutButtonClicked, 
            Action<Action<ProfileModel>, Action<int, string>> goOnlineAction,
            Action performSyncAction,
            Action<Action, Action<int, string>> repairMissingMetadataAction,
            SyncThreadController syncThreadController)
		{
			// The success and error callbacks both only clear the loading state; the returned
			// profile, error code and message are not used here.
			GoOnlineButton.onClick.AddListener(() =>
			{
				SetLoadingState(true);
				goOnlineAction(
					(profileModel) =>
					{
						SetLoadingState(false);
					},
					(errorCode, errorMessage) =>
					{
						SetLoadingState(false);
					});
			});

		    LogOutButton.onClick.AddListener(() =>
		    {
		        onLogOutButtonClicked();
		    });

            _syncThreadController = syncThreadController;
            _syncThreadController.OnSyncFlowSuccess += OnSyncSuccess;
            _syncThreadController.OnSyncFlowError += OnSyncFail;
            // Wrapping performSyncAction in OnSyncStart means every sync started from either sync
            // button locks the controls before the sync is requested.
            _syncAction = () => OnSyncStart(performSyncAction);

            _repairMissingMetadataAction = repairMissingMetadataAction;
            _goOnlineAction = goOnlineAction;

		    // Starts unlocked, which also makes the repair button visible until Open or Close sets
		    // it from the online state.
		    SetSyncLoadingState(false);
			SetLoadingState(false);

            _syncButtonCloud.Init();
            _syncButtonText.Init();

            // Both sync buttons get the same pair of behaviours: start a sync, or show the dialog
            // suggesting the user go online.
            _syncButtonCloud.SetActions(_syncAction, ShowGoOnlineDialogue);
            _syncButtonText.SetActions(_syncAction, ShowGoOnlineDialogue);


		    _repairOptionButton.onClick.AddListener(() =>
		    {
		        ProfileDialogMessages.ShowRepairMetadataDialog(_repairMissingMetadataAction);
		    });

		}

		

	    private void OnSyncStart(System.Action performSyncAction)
	    {
            SetSyncLoadingState(true);
	        performSyncAction();
	    }

        void OnSyncSuccess(SyncProcessContext context)
        {
            SetSyncLoadingState(false);
            UpdateMultiBehaviourButtons(true);
        }

        /// <summary>
        /// Failure ends exactly like success: controls unlocked and the sync-related buttons put in
        /// their online layout.
        /// </summary>
        void OnSyncFail(SyncProcessContext context)
        {
            SetSyncLoadingState(false);
            UpdateMultiBehaviourButtons(true);
        }

        /// <summary>
        /// The repair button's visibility is written both here and in UpdateMultiBehaviourButtons,
        /// so whichever of them runs last decides it.
        /// </summary>
        void SetInteractable(bool isInteractable)
        {
            GoOnlineButton.interactable = isInteractable;
            LogOutButton.interactable = isInteractable;

            _repairOptionButton.gameObject.SetActive(isInteractable);
        }

        void SetSyncLoadingState(bool isLoading)
        {
            SetInteractable(!isLoading);
        }

		void SetLoadingState(bool isLoading)
		{
			SetInteractable(!isLoading);
			ProgressIndicator.gameObject.SetActive(isLoading);
		}

        /// <summary>
        /// True enables both sync buttons and shows the repair and sync-troubleshoot options. False
        /// disables the sync buttons, hides those two options and shows the login-troubleshoot
        /// option instead.
        /// </summary>
        public void UpdateMultiBehaviourButtons(bool isConnectedAndOnline)
        {
            _repairOptionButton.gameObject.SetActive(isConnectedAndOnline);

            _syncButtonCloud.Interactable = isConnectedAndOnline;
            _syncButtonText.Interactable = isConnectedAndOnline;

            _repairOptionButton.gameObject.SetActive(isConnectedAndOnline);
			OptionTroubleShootSyncButton.gameObject.SetActive(isConnectedAndOnline);
			OptionTroubleShootLoginButton.gameObject.SetActive(!isConnectedAndOnline);
        }

        void ShowGoOnlineDialogue()
        {
            ProfileDialogMessages.ShowSuggestGoOnlineDialog(_goOnlineAction);
        }

		public void Open(ProfileModel profileModel)
		{
			gameObject.SetActive(true);
			UsernameText.text = profileModel.Username;
			// The go-online button appears only for a profile that is working offline.
			GoOnlineButton.gameObject.SetActive(!profileModel.IsWorkingOnline);
            UpdateMultiBehaviourButtons(profileModel.IsWorkingOnline);
		}
		public void Close()
		{
			gameObject.SetActive(false);
            // After hiding, the buttons are reset to their offline layout.
            UpdateMultiBehaviourButtons(false);
		}
	}
}
