/*
 * Drives a password-recovery form. Initialize stores the caller's recover and back callbacks and
 * wires the buttons and the email field. Open fills in an email and shows the panel, and the
 * recover button checks the address before handing it to the recover callback along with a success
 * continuation and a failure continuation. While that request is pending, SetLoadingState hides
 * the feedback text, shows the progress indicator and disables the inputs; either continuation
 * reverses this and writes the outcome into the feedback text. Initialize must run before the
 * buttons, the email field or Escape are used, because the stored callbacks are called directly.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.Utility;
using I2.Loc;
using Assets.Scripts.UI;
using MaterialUI;

namespace Assets.Scripts.Profile.Common
{
    public class RecoverPasswordPanelController : MonoBehaviour
    {

        public UnityEngine.UI.InputField EmailInputField;

        public UnityEngine.UI.Button RecoverButton;
        public UnityEngine.UI.Button BackButton;

        public UnityEngine.UI.Text FeedbackTextForUser;

        public MaterialUI.CircularProgressIndicator ProgressIndicator;

        /// <summary>
        /// Called with the email, a success continuation and a failure continuation taking an error
        /// code and a reason; the panel leaves its loading state only when the callee invokes one
        /// of the two.
        /// </summary>
        private Action<string, Action, Action<int, string>> _onForgotPasswordCallback;
        /// <summary>
        /// Receives a profile built from the typed email when the user goes back, either through
        /// the button or through Escape in Update.
        /// </summary>
        public Action<ProfileModel> _onBackButtonAction;

        public FormSubmissionController FormSubmissionController;
        
        public void Initialize(Action<string, Action, Action<int, string>> onForgotPasswordCallback, Action<ProfileModel> onBackButtonAction)
        {
            _onForgotPasswordCallback = onForgotPasswordCallback;
            _onBackButtonAction = onBackButtonAction;
            
            RecoverButton.onClick.AddListener(OnRecoverButtonClicked);
            // BackButton is optional; without it the panel can still go back through Escape in
            // Update.
            if (BackButton != null)
            {
                BackButton?.onClick.AddListener(OnBackButtonClicked);
            }
            else
            {
                Debug.Log("Back button is null for legacy Profile Register support. Requested by Alex so we don't forget it");
            }
            // Starts idle: feedback visible, progress indicator hidden, inputs enabled.
            SetLoadingState(false);
            // Any edit to the email clears the previous validation or server message.
            EmailInputField.onValueChanged.AddListener(email =>
            {
                FeedbackTextForUser.text = string.Empty;
            });
        }

        private void OnBackButtonClicked()
        {
            // CreateProfile gets null as its second argument, so only the typed email is carried
            // back.
            _onBackButtonAction(ProfileModelFactory.CreateProfile(EmailInputField.text, null));
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }

        public void Open(string loginEmail)
        {
            EmailInputField.text = loginEmail;
            this.gameObject.SetActive(true);
            FormSubmissionController?.Open();
        }

        private void OnRecoverButtonClicked()
        {
            // Clears the old message first, so a failed check below shows only its own text.
            FeedbackTextForUser.text = string.Empty;
            var email = EmailInputField.text;

            // Only a minimal shape check: the address must be non-empty and contain '@', so "name"
            // fails while "a@b" passes.
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.must_be_valid_email;
                return;
            }

            // This must come before the call: if the callee answered synchronously, a later
            // SetLoadingState(true) would leave the form stuck in loading.
            SetLoadingState(true);
            _onForgotPasswordCallback(email, () =>
            {
                FeedbackTextForUser.text = string.Format(ScriptLocalization.profile.f_forgot_password_success_0, email);
                SetLoadingState(false);
            }, (errorCode, reason) =>
            {
                SetLoadingState(false);
                Debug.LogError($"[Error: {errorCode}] ForgotPassword callback OnFailure: {reason}");
                // Every failure starts with the localized error prefix formatted with the code.
                // The switch appends a reason only for codes -1 to 4, so code 7, for example,
                // shows just the prefix.
                FeedbackTextForUser.text = string.Format(ScriptLocalization.common.f_error_0, errorCode);
                switch (errorCode)
                {
                    case 1:
                        FeedbackTextForUser.text += string.Format(ScriptLocalization.profile.f_user_does_not_exist_string_0, email);
                        break;
                    case -1:
                        FeedbackTextForUser.text += ScriptLocalization.profile.server_could_not_be_reached;
                        break;
                    case 0:
                    case 2:
                    case 3:
                    case 4:
                        // Codes 0, 2, 3 and 4 share one generic message formatted with a contact
                        // address.
                        FeedbackTextForUser.text += string.Format(ScriptLocalization.profile.f_recover_password_generic_error_0, "info@company.example");
                        break;
                }
            });
        }

        private void SetLoadingState(bool loadingState)
        {
            if (loadingState)
            {
                // The selection is saved before the inputs are disabled and restored only after
                // SetInputsInteractable has enabled them again; keep this order when adding steps.
                FormSubmissionController?.SaveSelectable();
            }
            // The feedback text and the progress indicator always have opposite visibility.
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
            EmailInputField.interactable = isInteractable;
            RecoverButton.interactable = isInteractable;
            // BackButton may be unassigned, so it is the only input checked for null.
            if (BackButton != null)
            {
                BackButton.interactable = isInteractable;
            }
        }

        /// <summary>
        /// Runs each frame while the panel is active, so Escape triggers the back action whether or
        /// not a BackButton is assigned.
        /// </summary>
        public void Update()
        {
            // On Android and ESC is hit...
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Detect click and trigger the back button action
                OnBackButtonClicked();
            }
        }
    }
}
