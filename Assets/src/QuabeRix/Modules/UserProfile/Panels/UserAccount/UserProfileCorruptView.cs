/*
 * Shows a corrupt account's display name and its recorded corruption message, and offers to delete
 * the account or contact support. Deleting removes the local account through UserAccounts and then
 * reports it through OnAccountDeleted.
 */
using System;
using Assets.Scripts.Profile;
using RalbeVia;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.UserAccount
{
    using UserAccount = RalbeVia.UserAccount;

    /// <summary>
    /// The panel of a corrupt (backup) account: its name, what went wrong, and the buttons that
    /// delete it or ask support.
    /// </summary>
    public class UserProfileCorruptView : MonoBehaviour
    {
        [SerializeField] private Text _name;
        [SerializeField] private Text _message;
        [SerializeField] private Button _deleteButton;
        [SerializeField] private Button _contactSupportButton;

        public Action<UserAccount> OnAccountDeleted;

        private UserAccounts _userAccounts;
        private UserAccount _account;

        public void Awake()
        {
            _deleteButton?.onClick.AddListener(DeleteAccount);
            _contactSupportButton?.onClick.AddListener(() => UserAccountFunctions.ContactSupport(_account));
        }

        public void SetControllers(UserAccounts userAccounts)
        {
            _userAccounts = userAccounts;
        }

        public void SetUserProfile(UserAccount account)
        {
            _account = account;
            if (_name != null) _name.text = account.Config.DisplayName;
            // A null result from ReadCorruptionFile shows as an empty message.
            if (_message != null) _message.text = UserAccountFunctions.ReadCorruptionFile(account.Username) ?? string.Empty;
        }

        private void DeleteAccount()
        {
            // Nothing happens until SetUserProfile has supplied an account.
            if (_account == null) return;
            // Creates its own UserAccounts when SetControllers was never called.
            _userAccounts = _userAccounts ?? new UserAccounts();
            _userAccounts.DeleteLocalAccount(_account.Username);
            OnAccountDeleted?.Invoke(_account);
        }
    }
}
