/*
 * Shows the signed-in user's panel on desktop: the username, a cloud icon for online or offline
 * status, a go-online button, a log-out button and an advanced button. Initialize stores the
 * callbacks and the UserProfiles instance and wires the go-online and log-out buttons. Open fills
 * the panel from a ProfileModel and rebinds the advanced button to match the online state each
 * time it is called. Log-out first checks pending sync changes for the last active user, and asks
 * for confirmation when auto-sync is on.
 */
using System;
using I2.Loc;
using MaterialUI;
using Assets.Scripts.Sync;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Profile.Common;
using Assets.Scripts.UI;

namespace Assets.Scripts.Profile.Desktop
{
    public class DesktopLoggedInProfilePanelController :
        MonoBehaviour
    {
        public Text UsernameText;
        public VectorImage CloudIcon;
        public Button AdvancedButton;
        public Button GoOnlineButton;
        public Button LogOutButton;
        public FormSubmissionController FormSubmissionController;
        public CircularProgressIndicator ProgressIndicator;

        private Action<Action, Action<int, string>> _repairMissingMetadataAction;
        private Action<Action<ProfileModel>, Action<int, string>> _goOnlineAction;
        private Action _onWipeUserDataAction;
        private UserProfiles _userProfiles;

        public void Initialize(
            Action onLogOutButtonClicked,
            Action<Action<ProfileModel>, Action<int, string>> goOnlineAction,
            Action<Action, Action<int, string>> repairMissingMetadataAction,
            Action wipeUserDataAction,
            UserProfiles userProfiles)
        {
            _userProfiles = userProfiles;
            _repairMissingMetadataAction = repairMissingMetadataAction;
            _goOnlineAction = goOnlineAction;
            _onWipeUserDataAction = wipeUserDataAction;

            // Going online puts the panel in its loading state. Both the success and the failure
            // callback just leave it, and their profile or error arguments are discarded.
            GoOnlineButton.onClick.AddListener(() =>
            {
                SetLoadingState(true);

                _goOnlineAction(
                    _ => { SetLoadingState(false); },
                    (_, __) => { SetLoadingState(false); });
            });

            LogOutButton.onClick.AddListener(() =>
            {
                OnLogOutButtonClicked(onLogOutButtonClicked);
            });

            SetLoadingState(false);
        }

        private void OnLogOutButtonClicked(Action onLogOutButtonClicked)
        {
            // Pending changes are counted for the username of the last active user held by
            // UserProfiles.
            int pendingChangesToSyncCount =
                UserSyncPersistentState.GetSyncChangeCount(_userProfiles.GetLastActiveUser().Username);

            // For example, with auto-sync on and 3 pending changes, the user is prompted and
            // logout runs only if they proceed. With auto-sync off or 0 pending changes, logout
            // runs at once.
            if (Settings.IsAutoSyncEnabled && pendingChangesToSyncCount > 0)
            {
                ProfileDialogues
                    .DisplayProceedWithPendingChange(
                        ScriptLocalization.sync.prompt_logout_body,
                        ScriptLocalization.profile.log_out,
                        () =>
                        {
                            onLogOutButtonClicked();
                        });
            }
            else
            {
                onLogOutButtonClicked();
            }
        }

        /// <summary>
        /// Same save-then-disable and enable-then-restore order for the selection as the login
        /// panel.
        /// </summary>
        private void SetLoadingState(bool loadingState)
        {
            if (loadingState)
            {
                FormSubmissionController?.SaveSelectable();
            }

            ProgressIndicator.gameObject.SetActive(loadingState);
            SetInputsInteractable(!loadingState);

            if (!loadingState)
            {
                FormSubmissionController?.RestoreSelectable();
            }
        }

        private void SetInputsInteractable(bool isInteractable)
        {
            GoOnlineButton.interactable = isInteractable;
            LogOutButton.interactable = isInteractable;
        }

        public void Open(ProfileModel profileModel)
        {
            gameObject.SetActive(true);

            UsernameText.text = profileModel.Username;

            // The go-online button is shown only while the profile is working offline.
            GoOnlineButton.gameObject.SetActive(profileModel.IsWorkingOnline == false);
            CloudIcon.SetImage(MaterialIconHelper.GetIcon(profileModel.IsWorkingOnline
                ? MaterialIconEnum.CLOUD
                : MaterialIconEnum.CLOUD_OFF));

            FormSubmissionController?.Open();

            // Listeners are cleared before one is added, so repeated Open calls leave exactly one
            // handler, matching the current online state.
            AdvancedButton.onClick.RemoveAllListeners();

            // When online, the advanced button offers metadata repair. When offline, it suggests
            // going online instead.
            if (profileModel.IsWorkingOnline)
            {
                AdvancedButton.onClick.AddListener(() =>
                {
                    ProfileDialogMessages.ShowRepairMetadataDialog(_repairMissingMetadataAction);
                });
            }
            else
            {
                AdvancedButton.onClick.AddListener(() =>
                {
                    ProfileDialogMessages.ShowSuggestGoOnlineDialog(_goOnlineAction);
                });
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void OnClickWipeUserData()
        {
        }
    }
}
