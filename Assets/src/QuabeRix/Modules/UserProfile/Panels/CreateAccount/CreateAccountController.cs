/*
 * Drives an account-creation form that switches between an online mode, which registers an email
 * and password with the cloud, and an offline mode that needs only a local user name. Each edit of
 * the email, password, confirmation or consent switch reruns validation, which sets the create
 * button's state and the feedback text. The create button dispatches on the mode switch. The
 * online path shows a busy state until an asynchronous success or failure callback clears it. Both
 * paths report through OnAccountSuccess with the name, the email (empty offline) and whether the
 * account is online.
 */
using System;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Extensions;
using Assets.Scripts.Profile;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using Assets.QuabeRix.Modules.UserProfile;
using Assets.QuabeRix.Modules.UserProfile.Persistence.ConsentPolicy;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using RalbeVia;
using CalraTo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.CreateAccount
{
    public class CreateAccountController : MonoBehaviour
    {
        [Header("Content Groups")]
        [SerializeField]
        private EnableGameObjectGroup _onlineGroup;

        [SerializeField]
        private EnableGameObjectGroup _offlineGroup;

        [Header("Input Fields")]
        [SerializeField]
        private InputField _usernameInputField;

        [SerializeField]
        private InputField _emailInputField;

        [SerializeField]
        private InputField _passwordInputField;

        [SerializeField]
        private InputField _passwordConfirmInputField;

        [SerializeField]
        private Toggle _agreeToPolicyToggle;

        [SerializeField]
        private TermsAndConditionsText _termsAndConditionsText;

        [Header("Controls")]
        [SerializeField]
        private Toggle _offlineOnlineToggle;

        [SerializeField]
        private Button _createAccountButton;

        [Header("Feedback")]
        public SimpleTweet FeedbackTextForUser;

        public ProgressIndicator ProgressIndicator;

        /// <summary>
        /// Receives display name, email and an online flag. It is raised only when a subscriber is
        /// set, with an empty email and false for local accounts.
        /// </summary>
        public Action<string, string, bool> OnAccountSuccess;

        /// <summary>
        /// The mode switch is set on before its listener is added, so this assignment does not run
        /// OnOfflineOnlineToggleChange; SetUiAsOnline brings the groups and button label in line
        /// later. Validation listens to both value changes and end of edit on each field.
        /// </summary>
        public void Awake()
        {
            this._offlineOnlineToggle.isOn = true;
            this._offlineOnlineToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnOfflineOnlineToggleChange));
            this._emailInputField.onValueChanged.AddListener(email => this.ValidateOnlineInformation());
            this._emailInputField.GetComponent<MaterialInputField>().customTextValidator = new EmailTextValidator(ScriptLocalization.profile.must_be_valid_email);
            this._passwordInputField.onValueChanged.AddListener(password => this.ValidateOnlineInformation());
            this._passwordConfirmInputField.onValueChanged.AddListener(password => this.ValidateOnlineInformation());
            this._emailInputField.onEndEdit.AddListener(email => this.ValidateOnlineInformation());
            this._passwordInputField.onEndEdit.AddListener(password => this.ValidateOnlineInformation());
            this._passwordConfirmInputField.onEndEdit.AddListener(password => this.ValidateOnlineInformation());
            this._agreeToPolicyToggle.onValueChanged.AddListener(value => this.ValidateOnlineInformation());
            this._createAccountButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.CreateAccount));
        }

        /// <summary>
        /// Clears feedback, sets up the terms text only if one is assigned, and starts with the
        /// progress indicator reset and hidden.
        /// </summary>
        public void Start()
        {
            this.FeedbackTextForUser.Tweet(string.Empty, null, false, null);
            this._termsAndConditionsText?.Setup(false);
            this.ProgressIndicator.SetProgress(0f, false);
            this.ProgressIndicator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets progress each time the panel is enabled, so progress from an earlier attempt does
        /// not carry over.
        /// </summary>
        private void OnEnable()
        {
            this.ProgressIndicator.SetProgress(0f, false);
        }

        /// <summary>
        /// Offline mode forces both the Button and its MaterialButton interactable, because online
        /// validation may have disabled them. Switching back to online leaves them as they are
        /// until the next field edit reruns validation.
        /// </summary>
        private void OnOfflineOnlineToggleChange(bool value)
        {
            this._onlineGroup.SetActive(value);
            this._offlineGroup.SetActive(!value);
            if (value)
            {
                this._createAccountButton.GetComponentInChildren<TextMeshProUGUI>().text = ScriptLocalization.profile.create_cloud_account;
            }
            else
            {
                this._createAccountButton.GetComponentInChildren<TextMeshProUGUI>().text = ScriptLocalization.profile.create_local_account;
                this._createAccountButton.interactable = true;
                this._createAccountButton.GetComponent<MaterialButton>().interactable = true;
            }
        }

        public void Initialize()
        {
            this.SetLoadingState(false);
        }

        /// <summary>
        /// Also calls the handler directly because a Toggle raises onValueChanged only when isOn
        /// actually changes; without it, requesting the current state would leave the groups and
        /// label unsynced.
        /// </summary>
        public void SetUiAsOnline(bool isOnline)
        {
            this._offlineOnlineToggle.isOn = isOnline;
            this.OnOfflineOnlineToggleChange(isOnline);
        }

        /// <summary>
        /// The name is trimmed before the length check. For example, "  diver " trims to "diver",
        /// five characters, and passes; "abc" has three and gets an error naming the minimum of 5.
        /// </summary>
        private void CreateOfflineAccount()
        {
            string userName = this._usernameInputField.text.Trim();
            if (userName.Length < this.MINIMUM_LOCAL_ACCOUNT_NAME_LENGTH)
            {
                string tooShortMessage = ScriptLocalization.validation.f_minimum_number_of_chars.EFormat(new object[]
                {
                    this.MINIMUM_LOCAL_ACCOUNT_NAME_LENGTH
                });
                this.FeedbackTextForUser.TweetError(tooShortMessage, null);
            }
            else
            {
                Action<string, string, bool> onAccountSuccess = this.OnAccountSuccess;
                if (onAccountSuccess != null)
                {
                    onAccountSuccess(userName, string.Empty, false);
                }
            }
        }

        /// <summary>
        /// Sets both the Button and the MaterialButton flags from the result, so the button is
        /// usable only while the form is valid.
        /// </summary>
        private bool ValidateOnlineInformation()
        {
            bool isValid = this.ValidateFields();
            this._createAccountButton.interactable = isValid;
            this._createAccountButton.GetComponent<MaterialButton>().interactable = isValid;
            return isValid;
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first failure. An invalid email returns false
        /// with no message, a password rule or mismatch shows the CloudValidation error, and
        /// consent off shows the decline text. Only a full pass clears the feedback. For example, a
        /// valid email with matching passwords but consent off yields the decline message.
        /// </summary>
        private bool ValidateFields()
        {
            string password = this._passwordInputField.text;
            string passwordConfirm = this._passwordConfirmInputField.text;
            if (!this._emailInputField.GetComponent<MaterialInputField>().customTextValidator.IsTextValid())
            {
                return false;
            }
            string passwordError = CloudValidation.ValidatePasswordMessage(password, passwordConfirm);
            bool isOn = this._agreeToPolicyToggle.isOn;
            if (!string.IsNullOrEmpty(passwordError))
            {
                this.TweetError(passwordError);
                return false;
            }
            if (!isOn)
            {
                this.TweetError(ScriptLocalization.profile.decline_terms_of_service);
                return false;
            }
            this.Tweet(string.Empty);
            return true;
        }

        private void CreateAccount()
        {
            if (this._offlineOnlineToggle.isOn)
            {
                this.CreatShearwaterAccount();
            }
            else
            {
                this.CreateOfflineAccount();
            }
        }

        /// <summary>
        /// Clears feedback and validates again before any request. The email is trimmed and
        /// lower-cased and the password trimmed; both callbacks capture that email, so their
        /// messages name the address that was actually sent.
        /// </summary>
        private void CreatShearwaterAccount()
        {
            this.FeedbackTextForUser.Tweet(string.Empty, null, false, null);
            if (this.ValidateOnlineInformation())
            {
                this.SetLoadingState(true);
                string email = this._emailInputField.text.Trim().ToLower();
                string password = this._passwordInputField.text.Trim();
                UserAccountUtils.RegisterOnlineUserProfile(email, password, delegate
                {
                    this.OnRegisterSuccess(email);
                }, delegate (int code, string msg)
                {
                    this.OnRegisterFailure(code, msg, email);
                });
            }
        }

        /// <summary>
        /// A blank user name falls back to one generated from the email before the success callback
        /// runs.
        /// </summary>
        private void OnRegisterSuccess(string email)
        {
            this.Tweet(string.Format(ScriptLocalization.profile.f_registration_success_0, email));
            this.SetLoadingState(false);
            string userName = this._usernameInputField.text.Trim();
            if (string.IsNullOrEmpty(userName))
            {
                userName = EmailUtil.GenerateDisplayNameFromEmail(email);
            }
            Action<string, string, bool> onAccountSuccess = this.OnAccountSuccess;
            if (onAccountSuccess != null)
            {
                onAccountSuccess(userName, email, true);
            }
        }

        /// <summary>
        /// Builds a prefix from the localized error word and the code, then appends a reason for
        /// known codes: 1 means the user already exists, -1 an unreachable server, and 2 to 4 a
        /// generic verification text. Other codes show the prefix alone. The server reason is only
        /// logged.
        /// </summary>
        private void OnRegisterFailure(int errorCode, string reason, string email)
        {
            this.SetLoadingState(false);
            string message = string.Format("[{0}] : {1}]", ScriptLocalization.common.error, errorCode);
            CalraTo.LogManager.Trace("RegisterPanelController.OnRegisterFailure: " + message + " " + reason, CalraTo.LogManager.LOGLEVEL.INFO);
            switch (errorCode)
            {
                case 1:
                {
                    message += string.Format(ScriptLocalization.profile.f_user_already_exists_0, email);
                    break;
                }
                case -1:
                {
                    message += ScriptLocalization.profile.server_could_not_be_reached;
                    break;
                }
                case 2:
                case 3:
                case 4:
                {
                    message += string.Format(ScriptLocalization.profile.generic_verify_error, "info@company.example");
                    break;
                }
            }
            this.TweetError(message);
        }

        /// <summary>
        /// Seeds both email and user name with the login email and turns consent off, so the user
        /// must agree again before online creation validates; if consent was on, the change reruns
        /// validation too.
        /// </summary>
        public void SetInitialState(string loginEmail)
        {
            this._emailInputField.text = loginEmail;
            this._usernameInputField.text = loginEmail;
            this._agreeToPolicyToggle.isOn = false;
        }

        /// <summary>
        /// Locks the inputs and shows progress while a registration is pending; leaving the loading
        /// state unlocks them and resets progress to zero.
        /// </summary>
        private void SetLoadingState(bool loadingState)
        {
            this.SetInputsInteractable(!loadingState);
            if (loadingState)
            {
                this.ProgressIndicator.Show(true);
            }
            else
            {
                this.ProgressIndicator.SetProgress(0f, false);
            }
        }

        private void SetInputsInteractable(bool isInteractable)
        {
            this._emailInputField.interactable = isInteractable;
            this._passwordInputField.interactable = isInteractable;
            this._passwordConfirmInputField.interactable = isInteractable;
            this._agreeToPolicyToggle.interactable = isInteractable;
            this._createAccountButton.interactable = isInteractable;
        }

        private void Tweet(string message)
        {
            this.FeedbackTextForUser.Tweet(message, null, false, null);
        }

        private void TweetError(string message)
        {
            this.FeedbackTextForUser.Tweet(message, null, true, Color.red);
        }

        /// <summary>
        /// Minimum trimmed length for an offline account name; the online path does not check it.
        /// </summary>
        private int MINIMUM_LOCAL_ACCOUNT_NAME_LENGTH = 5;
    }
}
