/*
 * Drives a registration form that collects an email, a password typed twice and agreement to the
 * terms. It checks these locally and passes the email and password to the register callback given
 * to Initialize, along with a success continuation and a failure continuation. The register button
 * is tied to the terms toggle: the toggle listener enables it only while the toggle is on,
 * SetInputsInteractable requires both the idle state and the toggle, and Open resets the toggle to
 * off each time the panel is shown. SetLoadingState disables every input while a request is
 * pending, and the continuations restore the inputs and write the outcome. Email edits are also
 * forwarded to an optional listener.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI.CommonUI;
using MaterialUI;

namespace Assets.Scripts.Profile.Common
{
    public class RegisterPanelController : MonoBehaviour
    {
        public UnityEngine.UI.InputField EmailInputField;

        public UnityEngine.UI.InputField PasswordInputField;

        public UnityEngine.UI.InputField ConfirmPasswordInputField;

        public Toggle AgreeToPolicyToggle;
        
        public TermsAndConditionsText termsAndConditionsText;

        public UnityEngine.UI.Button RegisterButton;
        public UnityEngine.UI.Button BackButton;

        public UnityEngine.UI.Text FeedbackTextForUser;

        public MaterialUI.CircularProgressIndicator ProgressIndicator;

        /// <summary>
        /// Called with email, password, a success continuation and a failure continuation taking an
        /// error code and a reason; the form stays in its loading state until one of them runs.
        /// </summary>
        private Action<string, string, Action, Action<int, string>> _onRegisterCallback;
        /// <summary>
        /// Receives a profile built from the typed email when the user goes back, either by the
        /// button or by Escape.
        /// </summary>
        public Action<ProfileModel> _onBackButtonAction;

        public FormSubmissionController FormSubmissionController;
        
        /// <summary>
        /// onEmailFieldUpdated may be null; when present, it gets each new email value before the
        /// feedback text is cleared.
        /// </summary>
        public void Initialize(Action<string, string, Action, Action<int, string>> onRegisterAction, Action<string> onEmailFieldUpdated, Action<ProfileModel> onBackButtonClick)
        {
            _onRegisterCallback = onRegisterAction;
            _onBackButtonAction = onBackButtonClick;
            
            RegisterButton.onClick.AddListener(OnRegisterButtonClick);
            // BackButton is optional; Escape in Update still reaches the back action without it.
            if (BackButton != null)
            {
                BackButton?.onClick.AddListener(OnBackButtonClicked);
            }
            else
            {
                Debug.Log("Back button is null for legacy Profile Register support. Requested by Alex so we don't forget it");
            }
            // Idle at startup; through SetInputsInteractable, the register button takes the
            // toggle's current state.
            SetLoadingState(false);
            EmailInputField.onValueChanged.AddListener(email =>
            {
                onEmailFieldUpdated?.Invoke(email);
                FeedbackTextForUser.text = string.Empty;
            });
            // Editing either password field also clears the previous message.
            PasswordInputField.onValueChanged.AddListener(password =>
            {
                FeedbackTextForUser.text = string.Empty;
            });
            ConfirmPasswordInputField.onValueChanged.AddListener(password =>
            {
                FeedbackTextForUser.text = string.Empty;
            });
            AgreeToPolicyToggle.onValueChanged.AddListener(OnAgreementToggleChange);
        }

        private void OnAgreementToggleChange(bool isOn)
        {
            // The register button follows the terms toggle. SetInputsInteractable also turns it off
            // while loading and back to the toggle state afterwards.
            RegisterButton.interactable = isOn;
        }

        private void OnBackButtonClicked()
        {
            // Only the email travels back; CreateProfile gets null as its second argument.
            _onBackButtonAction(ProfileModelFactory.CreateProfile(EmailInputField.text, null));
        }

        private void OnRegisterButtonClick()
        {
            // The checks run in a fixed order and stop at the first failure: email shape, both
            // passwords present, passwords equal, terms accepted.
            FeedbackTextForUser.text = string.Empty;
            var email = EmailInputField.text;
            var password = PasswordInputField.text;
            var confirmPassword = ConfirmPasswordInputField.text;

            // For example, "name" fails here and "a@b" passes; no further address validation is
            // done.
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.must_be_valid_email;
                return;
            }

            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(confirmPassword))
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.password_cannot_be_empty;
                return;
            }

            // string.Equals compares ordinally and case-sensitively, so "Abc" and "abc" count as
            // different.
            if (!password.Equals(confirmPassword))
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.passwords_different;
                return;
            }

            // Repeats the toggle rule inside the handler, so registration never proceeds while the
            // toggle is off.
            if (AgreeToPolicyToggle.isOn == false)
            {
                FeedbackTextForUser.text = ScriptLocalization.profile.decline_terms_of_service;
                return;
            }

            // Entered before the call, so a synchronous answer from the callee can still turn
            // loading off afterwards.
            SetLoadingState(true);

            _onRegisterCallback(email, password, () =>
            {
                FeedbackTextForUser.text = string.Format(ScriptLocalization.profile.f_registration_success_0, email);
                SetLoadingState(false);
            }, (errorCode, reason) =>
            {
                SetLoadingState(false);
                Debug.LogError($"[Error: {errorCode}] Register callback OnFailure: {reason}");
                // Failure text starts with a plain "[Error: N] " prefix. Codes 1, -1 and 2 to 4
                // append a reason; any other code, such as 0, shows only the prefix.
                FeedbackTextForUser.text = $"[Error: {errorCode}] ";
                switch (errorCode)
                {
                    case 1:
                        FeedbackTextForUser.text += string.Format(ScriptLocalization.profile.f_user_already_exists_0, email);
                        // Nothing follows the switch inside the lambda, so this return ends it the
                        // same way a break would.
                        return;
                    case -1:
                        FeedbackTextForUser.text += ScriptLocalization.profile.server_could_not_be_reached;
                        break;
                    case 2:
                    case 3:
                    case 4:
                        // Codes 2, 3 and 4 share one generic message formatted with a contact
                        // address.
                        FeedbackTextForUser.text += string.Format(ScriptLocalization.profile.generic_verify_error, "info@company.example");
                        break;
                }
            });
        }

        public void Open(string loginEmail)
        {
            EmailInputField.text = loginEmail;
            this.gameObject.SetActive(true);
            FormSubmissionController?.Open();
            // Each opening resets the terms toggle to off, so the user must agree again. If the
            // toggle was on, this change fires its listener, which disables the register button.
            AgreeToPolicyToggle.isOn = false;
            // termsAndConditionsText is optional; when set, its Setup runs on every opening.
            if (termsAndConditionsText != null)
            {
                termsAndConditionsText.Setup();
            }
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
            EmailInputField.interactable = isInteractable;
            PasswordInputField.interactable = isInteractable;
            ConfirmPasswordInputField.interactable = isInteractable;
            AgreeToPolicyToggle.interactable = isInteractable;
            // Register needs both an idle form and an accepted toggle; for example, if loading
            // ends while the toggle is off, the button stays disabled.
            RegisterButton.interactable = isInteractable && AgreeToPolicyToggle.isOn;
            if (BackButton != null)
            {
                BackButton.interactable = isInteractable;
            }
        }
        
        /// <summary>
        /// Runs each frame while the panel is active; Escape calls the back action even when no
        /// BackButton is assigned.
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
