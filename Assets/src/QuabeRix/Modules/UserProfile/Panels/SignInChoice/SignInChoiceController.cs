/*
 * Offers two ways to sign in: picking a known account or adding a new one. Both buttons delegate
 * to UserPanels and forward the chosen account to the callback given in Setup. Setup must run
 * before either button is clicked, because the handlers use the panels stored there. Setup also
 * labels the known-accounts button with the number of non-corrupt accounts.
 */
using System;
using QuabeRix.Modules.UserProfile.View;
using RalbeVia;
using TMPro;
using System.Linq;

namespace QuabeRix.Modules.UserProfile.Panels.SignInChoice
{
    // The sibling namespace Panels.UserAccount would hide the account class.
    using UserAccount = RalbeVia.UserAccount;
    public class SignInChoiceController : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.UI.Button _signInKnownAccounts;
        [UnityEngine.SerializeField] private UnityEngine.UI.Button _loginAddAccountButton;

        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text _infoText;
        /// <summary>
        /// Stored by Setup; SignIn forwards to it and does nothing while it is null.
        /// </summary>
        private Action<UserAccount> _onSignInAction;
        private UserPanels _userPanels;

        public void Awake()
        {
            _signInKnownAccounts.onClick.AddListener(SignInKnownAccounts);
            _loginAddAccountButton.onClick.AddListener(AddAccount);
        }
        
        internal void Setup(UserPanels userPanels, UserAccounts userProfiles, Action<UserAccount> onSignInAction)
        {
            _userPanels = userPanels;
            _onSignInAction = onSignInAction;

            ShowCloudAccountText(userProfiles);
            SetKnownAccountText(userProfiles);
        }
        
        private void SetKnownAccountText(UserAccounts userProfiles)
        {
            TextMeshProUGUI textMesh = _signInKnownAccounts.GetComponentInChildren<TextMeshProUGUI>();
            // Only accounts whose config is not flagged corrupt are counted, so 4 known accounts
            // with 1 corrupt give a label ending in " (3)".
            int accountCount = userProfiles.KnownAccounts.Where(kvp => kvp.Value.Config.IsCorruptAccount == false).Count();
            string modifiedText = I2.Loc.ScriptLocalization.profile.known_user_accounts + $" ({accountCount})";
                                   
            textMesh.text = modifiedText;
        }

        private void ShowCloudAccountText(UserAccounts userProfiles)
        {
            int knownAccounts = userProfiles.KnownAccounts.Count;
            int cloudAccounts = userProfiles.KnownAccounts.Where(kvp => kvp.Value.IsCloudAccount).Count();
        }

        private void AddAccount()
        {
            // Both routes hand their result to SignIn, so the Setup callback is the single exit
            // for a chosen account.
            _userPanels.ShowUserLogIn(null, SignIn);
        }

        private void SignInKnownAccounts()
        {
            _userPanels.ShowKnownAccountSignIn(SignIn);
        }

        private void SignIn(UserAccount account)
        {
            _onSignInAction?.Invoke(account);
        }

    }
}
