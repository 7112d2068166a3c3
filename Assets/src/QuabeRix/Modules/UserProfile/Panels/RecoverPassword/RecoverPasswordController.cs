/*
 * Sends a password recovery request for the email typed into the panel's input field. Awake wires
 * the button and field listeners, installs an email validator, and starts idle with no message
 * shown. A click clears the message, shows an indeterminate progress bar, disables the inputs and
 * calls the static RecoverPassword. Both callbacks restore the inputs and reset the progress bar.
 * Success then shows a confirmation and raises OnCompleteSuccessAction with the email, while
 * failure shows a localized message picked by error code.
 */
using System;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using Assets.Scripts.Profile;

namespace QuabeRix.Modules.UserProfile.Panels.RecoverPassword
{
    public class RecoverPasswordController : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.UI.InputField _emailInputField;
        [UnityEngine.SerializeField] private UnityEngine.UI.Button _recoverButton;
        [UnityEngine.SerializeField] private Assets.QuabeRix.Modules.CommonTools.Ui.SimpleTweet _tweeter;
        [UnityEngine.SerializeField] private MaterialUI.LinearProgressIndicator _progressIndicator;

        /// <summary>
        /// Raised only from the success callback, with the trimmed email.
        /// </summary>
        public Action<string> OnCompleteSuccessAction;

        private string Email
        {
            // Read again on every access, so the callbacks use the field's text at the time they
            // run; the field is not interactable while a request is pending.
            get { return _emailInputField.text.Trim(); }
        }

        public void Awake()
        {
            _recoverButton.onClick.AddListener(OnRecoverButtonClicked);
            // Both events route to ValidateEmail, so the button's interactable state follows the
            // validator while typing and after editing ends.
            _emailInputField.onValueChanged.AddListener(ValidateEmail);
            _emailInputField.onEndEdit.AddListener(ValidateEmail);
            _emailInputField.GetComponent<MaterialUI.MaterialInputField>().customTextValidator = new MaterialUI.EmailTextValidator(I2.Loc.ScriptLocalization.profile.must_be_valid_email);
            // Starts with the progress bar hidden and both inputs enabled, so the button stays
            // clickable until the first field event runs validation.
            SetLoadingState(false);
            _tweeter.Tweet(string.Empty);
        }

        private void ValidateEmail(string email)
        {
            // The passed text is ignored; the validator installed in Awake checks the field's
            // current text.
            var isValid = _emailInputField.GetComponent<MaterialUI.MaterialInputField>().customTextValidator.IsTextValid();
            _recoverButton.interactable = isValid;
        }

        private void OnRecoverButtonClicked()
        {
            _tweeter.Tweet(string.Empty);
            _progressIndicator.StartIndeterminate();
            SetLoadingState(true);
            RecoverPassword(Email, () => 
            {
                _tweeter.Tweet(string.Format(I2.Loc.ScriptLocalization.profile.f_forgot_password_success_0, Email));
                // SetLoadingState(false) re-enables the button whatever the validator last
                // decided.
                SetLoadingState(false);
                OnCompleteSuccessAction?.Invoke(Email);
                _progressIndicator.SetProgress(0, false);
            }, (errorCode, reason)=> {
                UnityEngine.Debug.Log(string.Format("[Error: {0}] ForgotPassword callback OnFailure: {1}", errorCode, reason));
                SetLoadingState(false);

                string formattedReason = GetRecoveryFailMessage(errorCode, Email);
                _tweeter.TweetError(formattedReason);
                _progressIndicator.SetProgress(0, false);

            });
        }

        private void SetLoadingState(bool loadingState)
        {
            _progressIndicator.gameObject.SetActive(loadingState);
            // Loading and interactivity are opposites: showing progress locks the email field and
            // the button.
            SetInputsInteractable(!loadingState);
        }

        private void SetInputsInteractable(bool isInteractable)
        {
            UnityEngine.Debug.Log(string.Format("SetInputsInteractable: {0}", isInteractable));
            _emailInputField.interactable = isInteractable;
            _recoverButton.interactable = isInteractable;
         
        }

        public void SetEmail(string email)
        {
            _emailInputField.text = email;
            // A non-empty email locks the field, while null or empty leaves it editable; a later
            // SetLoadingState(false) makes it interactable again either way.
            _emailInputField.interactable = string.IsNullOrEmpty(email);
        }

        #region Static layer
        public static void RecoverPassword(string email, Action onSuccess, Action<int, string> onFailure)
        {
            UserAccountUtils.ForgotPassword(email.Trim().ToLower(), onSuccess, onFailure);
        }

        /// <summary>
        /// Codes outside the listed cases fall through the switch, so for example code 5 returns an
        /// empty string and TweetError receives "".
        /// </summary>
        public static string GetRecoveryFailMessage(int code, string email)
        {
            var reason = "";
            switch (code)
            {
                case 1:
                    reason = string.Format(I2.Loc.ScriptLocalization.profile.f_user_does_not_exist_string_0, email);
                    break;
                case -1:
                    reason = I2.Loc.ScriptLocalization.profile.server_could_not_be_reached;
                    break;
                case 0:
                case 2:
                case 3:
                case 4:
                    // Codes 0, 2, 3 and 4 share one generic message with a fixed contact string
                    // formatted into it.
                    reason = string.Format(I2.Loc.ScriptLocalization.profile.f_recover_password_generic_error_0, "support@vendor.example");
                    break;
            }

            return reason;
        }
        #endregion
    }
}
