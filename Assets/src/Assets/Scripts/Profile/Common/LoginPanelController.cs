/*
 * Drives a login form: it checks the typed email and password, passes them to a login callback
 * given at initialization, and turns the callback's numeric error code into localized feedback
 * text. Initialize must run before the panel is used. It wires the buttons, stores the login and
 * resend-verification callbacks, and sets up the register and recover-password sub-panels so that
 * either one, on success, closes itself and reopens this panel with the returned profile. While a
 * request is pending, SetLoadingState shows a spinner and disables the inputs, and both result
 * callbacks undo this. Error code 4 opens a dialog that can resend a verification, and failed
 * resends offer a retry.
 */
using System;
using I2.Loc;
using MaterialUI;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Profile.Common
{
    public class LoginPanelController : MonoBehaviour
    {
        public RegisterPanelController RegisterPanelController;
        public RecoverPasswordPanelController RecoverPasswordPanelController;
        public InputField EmailInputField;
        public InputField PasswordInputField;
        public Toggle WorkOfflineToggle;
        public Text FeedbackTextForUser;
        public CircularProgressIndicator ProgressIndicator;
        public Button SignInButton;
        public Button RegisterButton;
        public Button ForgotPasswordButton;
        public FormSubmissionController FormSubmissionController;

        /// <summary>
        /// Login callback, called with the lowercased email, the password, whether the password is
        /// to be used, a success callback and a failure callback taking an error code and a reason.
        /// </summary>
        private Action<string, string, bool, Action<ProfileModel>, Action<int, string>> _onLoginAction;
        private Action<ProfileModel> _onLoginSuccessAction;
        /// <summary>
        /// Resend-verification callback, called with the email, a success callback and a failure
        /// callback taking an error code and a reason.
        /// </summary>
        private Action<string, Action, Action<int, string>> _onResendVerificationAction;

        public void Initialize(
            Action<string, string, bool, Action<ProfileModel>, Action<int, string>> onLoginAction,
            Action<string, Action, Action<int, string>> onResendVerificationAction,
            Action<string, string, Action, Action<int, string>> onRegisterAction,
            Action<string, Action, Action<int, string>> onForgotPasswordAction)
        {
            //Listener for the login button
            SignInButton.onClick.AddListener(OnSignInButtonClicked);

            RegisterButton.onClick.AddListener(OnRegisterButtonClicked);
            ForgotPasswordButton.onClick.AddListener(OnForgotPasswordButtonClicked);

            _onLoginAction = onLoginAction;
            _onResendVerificationAction = onResendVerificationAction;

            // The register panel gets two callbacks: the first copies the email it registered into
            // this panel's email field, and the second closes the register panel and reopens this
            // one with the resulting profile.
            RegisterPanelController
                .Initialize(
                onRegisterAction,
                registeredEmail =>
                {
                    EmailInputField.text = registeredEmail;
                },
                profileModel =>
                {
                    RegisterPanelController.Close();
                    Open(profileModel);
                });

            RecoverPasswordPanelController.Initialize(
                onForgotPasswordAction,
                profileModel =>
                {
                    RecoverPasswordPanelController.Close();
                    Open(profileModel);
                });
            
            // The offline toggle is optional. When it is on, the password field is hidden, and
            // OnSignInButtonClicked then treats the password as not required.
            WorkOfflineToggle?.onValueChanged.AddListener(isEnabled =>
            {
                PasswordInputField.gameObject.SetActive(isEnabled == false);
                FeedbackTextForUser.text = string.Empty;
            });

            // Editing either field clears any stale error or success message.
            EmailInputField.onValueChanged.AddListener(email => { FeedbackTextForUser.text = string.Empty; });
            PasswordInputField.onValueChanged.AddListener(password => { FeedbackTextForUser.text = string.Empty; });

            // The panel starts idle, with both sub-panels closed.
            SetLoadingState(false);
            RegisterPanelController.Close();
            RecoverPasswordPanelController.Close();
        }

        private void OnSignInButtonClicked()
        {
            FeedbackTextForUser.text = string.Empty;
            // The email is lowercased before validation and login, so "User@Mail" and "user@mail"
            // are sent the same way. Validation only requires the email to be non-empty and to
            // contain "@".
            string email = EmailInputField.text.ToLower();
            string password = PasswordInputField.text;
            // A password is required only when there is no toggle or the toggle is off. For
            // example, with the toggle on, usePassword is false, so an empty password passes
            // validation and the login callback is told not to use it.
            bool usePassword = WorkOfflineToggle == null || WorkOfflineToggle.isOn == false;

            if (string.IsNullOrEmpty(email) || email.Contains("@") == false)
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.must_be_valid_email;
                return;
            }

            if (usePassword && string.IsNullOrEmpty(password))
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.password_cannot_be_empty;
                return;
            }

            // Inputs stay disabled until one of the two result callbacks below calls
            // SetLoadingState(false).
            SetLoadingState(true);

            _onLoginAction(
                email,
                password,
                usePassword,
                profileModel =>
                {
                    // On success this panel only shows the success message and leaves the loading
                    // state. Switching to another panel happens through code outside this class.
                    FeedbackTextForUser.text = ScriptLocalization.profile.login_success;
                    SetLoadingState(false);
                },
                (errorCode, reason) =>
                {
                    SetLoadingState(false);

                    Debug.LogError(reason);

                    // Special case
                    if (errorCode == 4)
                    {
                        // Code 4 returns early after opening the resend dialog, so no feedback
                        // text is written for it.
                        DisplayConfirmResendVerificationDialog(email);
                        return;
                    }

                    // Feedback is built as a leading newline, then an optional message, then
                    // "[Error Code: n]". For example, code 2 gives "\n" + the incorrect-password
                    // text + "[Error Code: 2]". Codes 0, 3 and 10, and any code not listed, give
                    // just "\n[Error Code: n]".
                    string feedbackText = "\n";

                    switch (errorCode)
                    {
                        // user_does_not_exist
                        case 1:
                            feedbackText += string.Format(ScriptLocalization.profile.f_user_does_not_exist_string_0, email);
                            break;
                        // incorrect_password_error
                        case 2:
                            feedbackText += ScriptLocalization.profile.incorrect_password_error;
                            break;
                        case 7:
                            feedbackText += ScriptLocalization.profile.profile_does_not_exist_locally;
                            break;
                        case 9:
                            feedbackText += ScriptLocalization.profile.internet_not_on_string;
                            break;
                        case 5:
                        case 6:
                        case 8:
                            // Codes 5, 6 and 8 share one default message, formatted with a support
                            // contact.
                            string accountIssueFeedback = string.Format(ScriptLocalization.profile.f_login_error_default_error_0, "support@company.example");
                            feedbackText += accountIssueFeedback;
                            break;
                        case 5003:
                            feedbackText += ScriptLocalization.file.contact_server_error;
                            break;
                        case 11:
                            // Code 11 appends a fixed message that is not localized, and it also
                            // raises the critical startup error dialog, with the reason wrapped in
                            // an Exception.
                            var criticalSetupError = string.Format("[{0}] Data integrity error. Unable to use database","11");
                            feedbackText += criticalSetupError;
                            ApplicationDialogues.ShowCriticalStartupError(new Exception(reason), 11);
                            break;
                        case 0:
                        case 3:
                        case 4:
                        case 10:
                            break;
                    }
                    feedbackText += string.Format("[Error Code: {0}]", errorCode);
                    FeedbackTextForUser.text = feedbackText;
                });
        }

        /// <summary>
        /// Shows an alert whose confirming button, labelled with the resend-verification title,
        /// starts the resend for this email. The cancel button does nothing.
        /// </summary>
        private void DisplayConfirmResendVerificationDialog(string email)
        {
            DialogManager
                .ShowAlert(ScriptLocalization.profile.resend_verification_body, () => { InvokeResendVerification(email); },
                    ScriptLocalization.profile.resend_verification_title, ScriptLocalization.profile.not_yet_verified,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.ACCOUNT_CIRCLE), () => { },
                    ScriptLocalization.profile.resend_verification_cancel);
        }

        /// <summary>
        /// Shows a linear progress dialog while the resend runs, and both result callbacks hide it
        /// first. Success shows a confirmation alert. Failure shows an alert whose second button
        /// calls this method again, so the user can retry as many times as they like.
        /// </summary>
        private void InvokeResendVerification(string email)
        {
            DialogProgress loadingDialog = DialogManager.ShowProgressLinear(ScriptLocalization.profile.resend_verification_loading);
            // Read once and used as the OK label in both result dialogs.
            string okString = ScriptLocalization.common.ok;
            _onResendVerificationAction(
                email,
                () =>
                {
                    loadingDialog.Hide();
                    DialogManager.ShowAlert(ScriptLocalization.profile.resend_verification_response_body, () => { }, okString,
                        ScriptLocalization.profile.send_verification_response_title, MaterialIconHelper.GetIcon(MaterialIconEnum.EMAIL));
                },
                (errorCode, reason) =>
                {
                    loadingDialog.Hide();

                    Debug.LogError(reason);
                    // Uses the same "\n" + message + "[Error Code: n]" format as login errors.
                    // Codes 3, 4 and 5 share the unable-to-send message, and unlisted codes show
                    // only the code.
                    string feedbackText = "\n";

                    switch (errorCode)
                    {
                        // already_verified
                        case 1:
                            feedbackText += ScriptLocalization.profile.user_already_verified_error;
                            break;
                        // send_Verification_Throttled
                        case 2:
                            feedbackText += string.Format(ScriptLocalization.profile.f_send_verification_throttled_error_0, "support@company.example");
                            break;
                        case 10:
                            feedbackText += ScriptLocalization.file.contact_server_error;
                            break;
                        case 3:
                        case 4:
                        // send_Verification_Unable_To_Send_Error
                        case 5:
                            string unableToSendFeedback = string.Format(ScriptLocalization.profile.f_send_verification_unable_to_send_error_0, "support@company.example");
                            feedbackText += unableToSendFeedback;
                            break;
                    }
                    feedbackText += string.Format("[Error Code: {0}]", errorCode);

                    var body = feedbackText;
                    Action okClicked = () => { };
                    DialogManager.ShowAlert(body, okClicked, okString,
                        ScriptLocalization.dc_bt.send_verification_response_error_title,
                        MaterialIconHelper.GetIcon(MaterialIconEnum.EMAIL),
                        () => { InvokeResendVerification(email); }, ScriptLocalization.profile.resend_verification_title);
                });
        }

        /// <summary>
        /// Close() also closes the register panel, so the register panel must be opened after it.
        /// The register panel is prefilled with whatever email is currently typed.
        /// </summary>
        private void OnRegisterButtonClicked()
        {
            Close();
            RegisterPanelController.Open(EmailInputField.text);
        }

        /// <summary>
        /// Same order as registration: close first, then open the recover-password panel with the
        /// typed email.
        /// </summary>
        private void OnForgotPasswordButtonClicked()
        {
            Close();
            RecoverPasswordPanelController.Open(EmailInputField.text);
        }

        /// <summary>
        /// Resets the form from an optional profile. The email is prefilled from the profile's
        /// username, except for guests. The password, feedback text and offline toggle are cleared.
        /// A profile flagged RequiresLoggingInAgain shows the session-expired message.
        /// </summary>
        public void Open(ProfileModel profileModel = null)
        {
            // With no profile, the field gets no username. A guest profile's username is blanked
            // right after.
            EmailInputField.text = profileModel?.Username;
            if (profileModel != null && profileModel.IsGuest)
            {
                EmailInputField.text = string.Empty;
            }

            PasswordInputField.text = string.Empty;
            FeedbackTextForUser.text = string.Empty;

            if (WorkOfflineToggle != null)
            {
                WorkOfflineToggle.isOn = false;
            }

            if (profileModel != null && profileModel.RequiresLoggingInAgain)
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.session_expired;
            }

            gameObject.SetActive(true);
            FormSubmissionController?.Open();
        }

        /// <summary>
        /// Hides this panel and both sub-panels together.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
            RegisterPanelController.Close();
            RecoverPasswordPanelController.Close();
        }

        /// <summary>
        /// The form's selection is saved before the inputs are disabled and restored only after
        /// they are enabled again.
        /// </summary>
        private void SetLoadingState(bool loadingState)
        {
            if (loadingState)
            {
                FormSubmissionController?.SaveSelectable();
            }

            // The feedback text and the spinner are mutually exclusive: only one of them is
            // visible at a time.
            FeedbackTextForUser.gameObject.SetActive(loadingState == false);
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
            PasswordInputField.interactable = isInteractable;
            SignInButton.interactable = isInteractable;
            RegisterButton.interactable = isInteractable;
            ForgotPasswordButton.interactable = isInteractable;
        }
    }
}
