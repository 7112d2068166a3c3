/*
 * Drives a sign-in panel for a profile whose session has expired. Open shows the username, clears
 * the password and feedback, resets the work-offline toggle and sets the cloud icon from the
 * profile's online flag. Signing in passes the password and an online flag to the login callback
 * stored by Initialize, along with success and failure continuations; the panel stays in its
 * loading state until one of them runs. The optional work-offline toggle hides the password field
 * and lifts the empty-password check, while sign-out goes straight to the caller's sign-out
 * callback. Failures are mapped from error codes to localized messages followed by the code.
 */
using System;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.UI;

namespace Assets.Scripts.Profile.Common
{
    public class SessionExpiredPanelController : MonoBehaviour
    {

        public UnityEngine.UI.Text UsernameText;
        public UnityEngine.UI.Text SessionExpiredText;
        public VectorImage CloudIcon;
        public InputField PasswordInputField;
        public Toggle WorkOfflineToggle;
        public Button SignInButton;
        public Button SignOutButton;

        public Text FeedbackTextForUser;

        public MaterialUI.CircularProgressIndicator ProgressIndicator;

        /// <summary>
        /// Called with the password, whether to work online, a success continuation receiving the
        /// signed-in profile and a failure continuation with code and reason.
        /// </summary>
        private Action<string, bool, Action<ProfileModel>, Action<int, string>> _onLoginAction;
        private Action<ProfileModel> _onLoginSuccessAction;
        
        public FormSubmissionController FormSubmissionController;

        public void Initialize(Action onSignOutButtonClicked, Action<string, bool, Action<ProfileModel>, Action<int, string>> onLoginAction)
        {
            SignInButton.onClick.AddListener(OnSignInButtonClicked);
            _onLoginAction = onLoginAction;
            // Sign-out calls the caller's action directly, with no checks and no loading state.
            SignOutButton.onClick.AddListener(() =>
            {
                onSignOutButtonClicked();
            });
            LocalizeHelper.SetTerm(SessionExpiredText, "profile/session_expired_reenter_password");
            
            // WorkOfflineToggle is optional; when it is on, the password field is hidden and the
            // message is cleared.
            WorkOfflineToggle?.onValueChanged.AddListener(isEnabled =>
            {
                PasswordInputField.gameObject.SetActive(!isEnabled);
                FeedbackTextForUser.text = string.Empty;
            });
            
            PasswordInputField.onValueChanged.AddListener(password =>
            {
                FeedbackTextForUser.text = string.Empty;
            });
        }

        private void OnSignInButtonClicked()
        {
            FeedbackTextForUser.text = string.Empty;
            var password = PasswordInputField.text;
            // Online unless a toggle exists and is on, so a missing toggle always means online.
            var workOnline = (WorkOfflineToggle == null || !WorkOfflineToggle.isOn);
            // A password is required only for online sign-in; offline, the possibly empty text is
            // still passed on.
            if (workOnline && string.IsNullOrEmpty(password))
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.password_cannot_be_empty;
                return;
            }

            // Entered before the call, so a synchronous answer from the callee can still end it.
            SetLoadingState(true);
            _onLoginAction(password, workOnline, (profileModel) => 
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.login_success;
                SetLoadingState(false);
            }, (errorCode, reason) =>
            {
                SetLoadingState(false);
                Debug.LogError(reason);
                // The message is a newline, then a reason chosen by code, then the code. For
                // example, code 2 gives a newline, the incorrect-password text and "[Error Code:
                // 2]"; unlisted codes use the default text formatted with the code.
                var errorMessage = "\n";
                switch (errorCode)
                {
                    case 2:
                        errorMessage += ScriptLocalization.profile.incorrect_password_error;
                        break;
                    case 7:
                        errorMessage += ScriptLocalization.profile.profile_does_not_exist_locally;
                        break;
                    case 4:
                        errorMessage += ScriptLocalization.profile.not_yet_verified;
                        break;
                    case 9:
                        errorMessage += ScriptLocalization.profile.internet_not_on_string;
                        break;
                    case 5003:
                        errorMessage += ScriptLocalization.file.contact_server_error;
                        break;
                    default:
                        errorMessage += string.Format(ScriptLocalization.profile.f_login_error_default_error_0, errorCode);
                        break;
                }
                errorMessage += $"[Error Code: {errorCode}]";
                FeedbackTextForUser.text = errorMessage;
            });
        }
        
        /// <summary>
        /// Checks connectivity and updates the icon once per second, looping until the coroutine is
        /// stopped.
        /// </summary>
        private System.Collections.IEnumerator RefreshCloudIconBasedOnInternetConnection()
        {
            while (true)
            {
                UpdateCloudIcon(InternetVerifier.IsInternetOn());
                yield return new WaitForSeconds(1f);
            }
        }

        private void OnEnable()
        {
            // Stops any coroutine still running on this behaviour each time the behaviour is
            // enabled.
            StopAllCoroutines();
        }

        public void UpdateCloudIcon(bool isOnline)
        {
            // Online shows the cloud-queue icon; offline shows the cloud-off icon.
            CloudIcon.SetImage(MaterialIconHelper.GetIcon(isOnline ? MaterialIconEnum.CloudQueue : MaterialIconEnum.CloudOff));
        }
        
        public void Open(ProfileModel profileModel)
        {
            this.gameObject.SetActive(true);
            UsernameText.text = profileModel.Username;
            PasswordInputField.text = string.Empty;
            if (WorkOfflineToggle != null)
            {
                // Resetting the toggle to off fires its listener if the value changes, which shows
                // the password field again.
                WorkOfflineToggle.isOn = false;
            }
            FeedbackTextForUser.text = string.Empty;
            // Clears any loading state left over from a previous opening.
            SetLoadingState(false);
            // Here an online profile gets the plain cloud icon, not the cloud-queue icon that
            // UpdateCloudIcon uses.
            CloudIcon.SetImage(MaterialIconHelper.GetIcon(profileModel.IsWorkingOnline ? MaterialIconEnum.Cloud : MaterialIconEnum.CloudOff));
            FormSubmissionController?.Open();
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }
        
        private void SetLoadingState(bool loadingState)
        {
            if (loadingState)
            {
                // The selection is saved before the inputs are disabled and restored only after
                // they are enabled again.
                FormSubmissionController?.SaveSelectable();
            }
            FeedbackTextForUser.gameObject.SetActive(!loadingState);
            ProgressIndicator.gameObject.SetActive(loadingState);

            SetInputsInteractable(!loadingState);
            if (loadingState == false)
            {
                FormSubmissionController?.RestoreSelectable();
            }
        }

        private void SetInputsInteractable(bool isInteractable)
        {
            PasswordInputField.interactable = isInteractable;
            SignInButton.interactable = isInteractable;
            SignOutButton.interactable = isInteractable;
        }
    }
}
