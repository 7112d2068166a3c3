/*
 * Drives the sign-in form: it checks the password locally, signs in through a profile controller
 * and hands the resulting account to OnLoginSuccess. Initialize supplies the panel router, profile
 * controller and account store. SetEmail then either pre-fills and locks the email from a known
 * account, whose model is kept for reuse, or leaves the field editable. A successful sign-in
 * merges the account into the store and may replace its analytics consent record based on the
 * on-screen switch. Failure codes map to messages, except code 4, which offers to resend the
 * verification email, with a retry on failure.
 */
using System;
using QuabeRix.Modules.UserProfile.Panels.RecoverPassword;
using QuabeRix.Modules.UserProfile.View;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Profile;
using MaterialUI;
using RalbeVia;
using CalraTo;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utility;
using Assets.Scripts.Extensions;
using I2.Loc;
using Assets.QuabeRix.Modules.UserProfile.Persistence.ConsentPolicy;

namespace QuabeRix.Modules.UserProfile.Panels.LoginAccount
{
    // The sibling namespace Panels.UserAccount would hide the account class.
    using UserAccount = RalbeVia.UserAccount;
    public class LoginAccountController : MonoBehaviour
    {
        [SerializeField]
        private InputField EmailInputField;

        [SerializeField]
        private InputField PasswordInputField;

        [SerializeField]
        private SimpleTweet _tweeter;

        [SerializeField]
        private LinearProgressIndicator ProgressIndicator;

        [SerializeField]
        private Toggle _analyticsAgreement;

        [SerializeField]
        private GameObject _privaycyPolicyButton;

        [SerializeField]
        private GameObject _analyticsAgreementContainer;

        [SerializeField]
        private Button LogInButton;

        [SerializeField]
        private Button ForgotPasswordButton;

        [SerializeField]
        private Button KnownAccountsButton;

        private Action<string, Action, Action<int, string>> _onResendVerificationAction;

        public Action<UserAccount> OnLoginSuccess;

        private ProfileController _profileController;

        private UserAccounts _userAccounts;

        private UserPanels _userPanels;

        /// <summary>
        /// Set by SetEmail(UserAccount); when non-null, sign-in reuses this model instead of
        /// building a temporary one. A null account clears it.
        /// </summary>
        private UserAccount _userAccount;

        /// <summary>
        /// Trimmed but not lower-cased, unlike the address sent at sign-in; used for password
        /// recovery and the verify-email message.
        /// </summary>
        private string Email
        {
            get
            {
                return this.EmailInputField.text.Trim();
            }
        }

        /// <summary>
        /// Only password edits rerun validation; the email field relies on its MaterialInputField
        /// validator. Starting out of the loading state hides the progress bar.
        /// </summary>
        private void Awake()
        {
            this.LogInButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnLogInButtonClicked));
            this.ForgotPasswordButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnForgotPasswordButtonClicked));
            this.KnownAccountsButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnKnownAccountsSignInClicked));
            this.EmailInputField.GetComponent<MaterialInputField>().customTextValidator = new EmailTextValidator(ScriptLocalization.profile.must_be_valid_email);
            this.PasswordInputField.onValueChanged.AddListener(password => this.ValidateSignInInformation());
            this.SetLoadingState(false);
        }

        /// <summary>
        /// Must run before any click handler, since the handlers use these references. The resend
        /// action is optional and defaults to null.
        /// </summary>
        public void Initialize(UserPanels userPanels, ProfileController profileController, UserAccounts userProfiles, Action<string, Action, Action<int, string>> onResendVerificationAction = null)
        {
            this._userPanels = userPanels;
            this._profileController = profileController;
            this._userAccounts = userProfiles;
            this.SetLoadingState(false);
            this._onResendVerificationAction = onResendVerificationAction;
        }

        /// <summary>
        /// Passes the password as its own confirmation, so the mismatch check cannot fail and only
        /// the password rules decide. Writes the error or clears the feedback as a side effect,
        /// then returns whether the password passed.
        /// </summary>
        private bool ValidateSignInInformation()
        {
            string password = this.PasswordInputField.text;
            string errorMsg = CloudValidation.ValidatePasswordMessage(password, password);
            bool result;
            if (string.IsNullOrEmpty(errorMsg))
            {
                this._tweeter.Tweet("", null, false, null);
                result = true;
            }
            else
            {
                this._tweeter.TweetError(errorMsg, null);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The picker's chosen account goes straight to OnLoginSuccess, with no password request
        /// here; the ?. does nothing if no handler is attached.
        /// </summary>
        private void OnKnownAccountsSignInClicked()
        {
            this._userPanels.ShowKnownAccountSignIn(delegate (UserAccount profile)
            {
                this.OnLoginSuccess?.Invoke(profile);
            });
        }

        /// <summary>
        /// Builds an account for an address with no stored model; the config's email and display
        /// name both come from that address.
        /// </summary>
        private static UserAccount CreateTempAccountClass(string email)
        {
            UserAccount userAccount = UserAccountModelFactory.CreateUser(email);
            userAccount.Config = new UserAccountConfigModel(email)
            {
                Email = email,
                DisplayName = EmailUtil.GenerateDisplayNameFromEmail(email)
            };
            return userAccount;
        }

        /// <summary>
        /// The email is trimmed and lower-cased, while the password is sent exactly as typed. The
        /// field is editable only after SetEmail received an empty address, so fromSignIn tells a
        /// typed address from a preselected account. The typed email also overwrites the config
        /// email of a reused account.
        /// </summary>
        private void OnLogInButtonClicked()
        {
            this._tweeter.Tweet(string.Empty, null, false, null);
            if (this.ValidateSignInInformation())
            {
                string email = this.EmailInputField.text.Trim().ToLower();
                string password = this.PasswordInputField.text;
                
                UserAccount user = _userAccount ?? CreateTempAccountClass(email);

                this.SetLoadingState(true);
                user.Config.Email = email;
                bool fromSignIn = EmailInputField.interactable;
                this._profileController.LoginWithPassword(user, password, delegate (UserAccount account)
                {
                    _tweeter.Tweet(ScriptLocalization.profile.login_success, null, false, null);
                    SetLoadingState(false);
                    // Swaps in the instance the store holds after the upsert, so the consent
                    // update and the success event act on that stored account.
                    account = UserAccountFunctions.UpsertAccount(_userAccounts, account);

                    var acctAgreement = account.Config.AnalyticsAgreement;
                    // A new consent record is built when none exists, when the stored one is not
                    // granted, or on any sign-in with a typed address. For example, a preselected
                    // account with a granted record keeps it, while the same account typed in by
                    // hand gets a fresh record.
                    if (acctAgreement is null || acctAgreement.IsGranted() == false || fromSignIn == true)  // Check if Agreement missing or no longer Granted 
                    {
                        // The consent style follows the switch position at the moment the login
                        // response arrives.
                        var newAgreement = ConsentRecordFactory.CreateConsentRecord(_analyticsAgreement.isOn ? 
                            ConsentRecordFactory.ConsentStyle.UIToggleSwitchOn : 
                            ConsentRecordFactory.ConsentStyle.UIToggleSwitchOff, 
                            "Allow collection of anonymized data to improve your Contoso experience", "Toggle Switch in Login Panel");

                        account.Config.AnalyticsAgreement = newAgreement;
                    }


                    OnLoginSuccess.Invoke(account);

                }, delegate (LoginResponse loginResponse)
                {
                    int failureCode = loginResponse.failureCode;
                    string reason = loginResponse.reason;
                    OnLoginFailResult(failureCode, reason, email);
                });
            }
        }

        /// <summary>
        /// Code 4 opens the resend-verification dialog instead of an inline error; every other code
        /// goes through GetLoginErrorMessage.
        /// </summary>
        private void OnLoginFailResult(int errorCode, string reason, string email)
        {
            this.SetLoadingState(false);
            if (errorCode == 4)
            {
                this.DisplayConfirmResendVerificationDialog(email);
            }
            else
            {
                string loginErrorMessage = GetLoginErrorMessage(errorCode, reason, email);
                _tweeter.TweetError(loginErrorMessage, null);
            }
        }

        /// <summary>
        /// Starts with a newline, appends a localized reason for recognised codes, and always ends
        /// with the code in brackets. For example, code 2 gives a newline, the incorrect-password
        /// text and "[Error Code: 2]". Codes 0, 3, 4 and 10, and any unlisted code, give only the
        /// newline and the bracketed code. Code 11 uses a fixed English text that already includes
        /// the code.
        /// </summary>
        public static string GetLoginErrorMessage(int errorCode, string reason, string email)
        {
            string message = "\n";
            switch (errorCode)
            {
                case 1:
                    {
                        //username does not exist
                        message += string.Format(ScriptLocalization.profile.f_user_does_not_exist_string_0, email);
                        break;
                    }
                case 2:
                    {
                        //Something wrong happened when validation a password
                        message += ScriptLocalization.profile.incorrect_password_error;
                        break;
                    }
                case 7:
                    {
                        message += ScriptLocalization.profile.profile_does_not_exist_locally;
                        break;
                    }
                case 9:
                    {
                        //error when trying to load offline
                        message += ScriptLocalization.profile.internet_not_on_string;
                        break;
                    }
                case 5:
                case 6:
                case 8:
                    {
                        string formatedString = string.Format(ScriptLocalization.profile.f_login_error_default_error_0, "info@company.example");
                        message += formatedString;
                        break;
                    }
                case 5003:
                    {
                        //Server error
                        message += ScriptLocalization.file.contact_server_error;
                        break;
                    }
                case 11:
                    {
                        var errorString = string.Format("[{0}] Data integrity error. Unable to use database", errorCode);
                        message += errorString;
                        break;
                    }
                case 0:
                case 3:
                case 4:
                case 10:
                default:
                    {
                        // No errors specified for those numbers
                        break;
                    }
            }
            message += string.Format("[Error Code: {0}]", errorCode);
            return message;
        }

        private void DisplayConfirmResendVerificationDialog(string email)
        {
            // Confirming starts the resend; the other action is an empty delegate, so it only
            // closes the dialog.
            DialogManager.ShowAlert(ScriptLocalization.profile.resend_verification_body, delegate
            {
                this.InvokeResendVerification(email);
            }, ScriptLocalization.profile.resend_verification_title, ScriptLocalization.profile.not_yet_verified, MaterialIconHelper.GetIcon(MaterialIconEnum.ACCOUNT_CIRCLE), delegate
            {
            }, ScriptLocalization.profile.resend_verification_cancel);
        }

        /// <summary>
        /// Shows indeterminate progress while the request runs. On failure the progress is reset,
        /// the reason is logged and a message is built the same way as GetLoginErrorMessage, with
        /// resend texts for codes 1, 2, 3 to 5 and 10. The error dialog's second action calls this
        /// method again with the same email, so the user can retry repeatedly.
        /// </summary>
        private void InvokeResendVerification(string email)
        {
            this.ProgressIndicator.StartIndeterminate();
            string ok = ScriptLocalization.common.ok;
            UserAccountUtils.SendVerification(email, delegate
            {
                DialogManager.ShowAlert(ScriptLocalization.profile.resend_verification_response_body, delegate
                {
                }, ok, ScriptLocalization.profile.send_verification_response_title, MaterialIconHelper.GetIcon(MaterialIconEnum.EMAIL));
            }, delegate (int errorCode, string reason)
            {
                ProgressIndicator.SetProgress(0f, false);
                Debug.LogError(reason);
                string message = "\n";
                switch (errorCode)
                {
                    case 1:
                        {
                            message += ScriptLocalization.profile.user_already_verified_error;
                            break;
                        }
                    case 2:
                        {
                            message += string.Format(ScriptLocalization.profile.f_send_verification_throttled_error_0, "info@company.example");
                            break;
                        }
                    case 3:
                    case 4:
                    case 5:
                        {
                            message += string.Format(ScriptLocalization.profile.f_send_verification_unable_to_send_error_0, "info@company.example");
                            break;
                        }
                    case 10:
                        {
                            //Server error
                            message += ScriptLocalization.file.contact_server_error;
                            break;
                        }
                }
                message += string.Format("[Error Code: {0}]", errorCode);
                DialogManager.ShowAlert(message, delegate
                {
                }, ok, ScriptLocalization.dc_bt.send_verification_response_error_title, MaterialIconHelper.GetIcon(MaterialIconEnum.EMAIL), delegate
                {
                    this.InvokeResendVerification(email);
                }, ScriptLocalization.profile.resend_verification_title);
            });
        }

        private void OnForgotPasswordButtonClicked()
        {
            // Opens password recovery pre-filled with the current trimmed email; on success it
            // reports back through OnPasswordRecoverSuccess.
            this._userPanels.ShowPasswordRecovery(this.Email, new Action<string>(this.OnPasswordRecoverSuccess));
        }

        private void OnPasswordRecoverSuccess(string email)
        {
            this.SetLoadingState(false);
            string message = string.Format(ScriptLocalization.profile.f_forgot_password_success_0, email);
            this._tweeter.Tweet(message, null, false, null);
        }

        private void OnRecoverFail(int errorCode, string reason)
        {
            // Builds the message with RecoverPasswordController from the current field email and
            // shows it as an error.
            this.SetLoadingState(false);
            Debug.Log("[Error: " + errorCode.ToString() + "] ForgotPassword callback OnFailure: " + reason);
            string recoveryFailMessage = RecoverPasswordController.GetRecoveryFailMessage(errorCode, this.Email);
            this._tweeter.TweetError(recoveryFailMessage, null);
        }

        /// <summary>
        /// Remembers the account for the next sign-in and pre-fills its Username. A null account
        /// clears the remembered model and passes null on, which unlocks the field.
        /// </summary>
        public void SetEmail(UserAccount profileModel)
        {
            _userAccount = profileModel;
            this.SetEmail(profileModel?.Username);
        }

        /// <summary>
        /// A non-empty address locks the field so a preselected account cannot be edited; an empty
        /// one leaves it open for typing. The password and feedback are cleared either way.
        /// </summary>
        public void SetEmail(string email)
        {
            this.EmailInputField.text = email;
            this.EmailInputField.interactable = string.IsNullOrEmpty(email);
            this.PasswordInputField.text = string.Empty;
            this._tweeter.Tweet(string.Empty, null, false, null);
        }

        /// <summary>
        /// Shows the progress bar only while loading and disables the password field and the
        /// sign-in and recovery buttons for that time.
        /// </summary>
        private void SetLoadingState(bool loadingState)
        {
            this.ProgressIndicator.gameObject.SetActive(loadingState);
            this.SetInputsInteractable(!loadingState);
        }

        private void SetInputsInteractable(bool isInteractable)
        {
            this.PasswordInputField.interactable = isInteractable;
            this.LogInButton.interactable = isInteractable;
            this.ForgotPasswordButton.interactable = isInteractable;
        }

        internal void SetExpiredCredentialMessage()
        {
            _tweeter.Tweet(ScriptLocalization.profile.login_panel_session_expired, null, false, null);
        }

        internal void SetVerifyEmailMessage()
        {
            _tweeter.Tweet(string.Format(ScriptLocalization.profile.f_registration_success_0, Email), null, false, null);
        }

        /// <summary>
        /// Shows or hides the consent switch and the policy button together, hidden by default.
        /// Every call resets the switch to on and also turns on an attached MaterialSwitch.
        /// </summary>
        internal void ShowAnalyticsConsent(bool show = false)
        {
            _analyticsAgreementContainer.SetActive(show);
            _privaycyPolicyButton.SetActive(show);
            _analyticsAgreement.isOn = true;
            _analyticsAgreement.GetComponent<MaterialSwitch>()?.TurnOnInstant();
        }
    }
}
