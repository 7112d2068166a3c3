/*
 * Drives the account manager panel. It lists the locally known accounts and lets the user sign in
 * to add or update one, switch the active account, or open an account's detail panel. Init must
 * run before any button or list event, because it stores the UserPanels and UserAccounts that
 * every handler uses and hooks the list's selection events. Switching and sign-in both update
 * UserAccountsPersistence and then refresh the list, and deletions from detail panels remove the
 * user from the list.
 */
using System;
using I2.Loc;
using MaterialUI;
using QuabeRix.Modules.UserProfile.View;
using RalbeVia;
using UnityEngine;
using UnityEngine.UI;

#nullable enable

namespace QuabeRix.Modules.UserProfile.Panels.AccountManagerFleet
{
    // The sibling namespace Panels.UserAccount would hide the account class.
    using UserAccount = RalbeVia.UserAccount;
    public class AccountManagerFleet : MonoBehaviour
    {
        [SerializeField] Button _registerButton = null!;
        [SerializeField] Button _signInButton = null!;
        [SerializeField] AccountList.AccountListController _userList = null!;
        [SerializeField] Transform _targetTransform = null!;
        UserAccounts _userAccounts = null!;
        UserPanels _userPanels = null!;

        /// <summary>
        /// Raised with the account name after switching to a different, non-corrupt account.
        /// </summary>
        public Action<string>? OnUserSelected;
        public Action<string>? OnMoreUserSelected;

        public AccountList.AccountListController UserList => _userList;

        public void Awake() { }

        public void Init(UserPanels userPanels, UserAccounts userProfiles)
        {
            _userPanels = userPanels;
            _userAccounts = userProfiles;

            _registerButton?.onClick.AddListener(OnRegisterButtonClicked);
            _signInButton?.onClick.AddListener(OnSignInButtonClicked);

            _userList.OnUserSelected += OnUserSelectedCallback;
            _userList.OnMoreUserSelected += OnMoreUserSelectedCallback;

            // Fills the list from the accounts known at Init time.
            _userList.SetProfileData(userProfiles.KnownAccounts);
        }

        void OnSignInButtonClicked()
        {
            _userPanels.ShowUserLogIn(null, (model) =>
            {
                // A null login result ends the flow without changes.
                if (model == null) return;
            	UserAccount? existing = _userAccounts.GetLocalAccount(model.Username);
                // When no local account has this username, one is created from the config email.
                // That email serves as both email and username, and the part before '@' becomes
                // the name.
                if (existing == null)
                {
                    string email = model.Config.Email;
                    string name = model.Config.Email.Split('@')[0];
                    string username = model.Config.Email;
                    existing = _userAccounts.CreateAccount(email, name, username);
                }

                // Credentials from the login result are copied onto the account before it becomes
                // active.
                Assets.Scripts.Profile.UserAccountUtils.CopyCredentials(model, existing);
                UserAccountsPersistence.SetActiveAccount(existing.Config.AccountName, true);
                _userList.UpateContent();
            }, _targetTransform);
        }

        void OnMoreUserSelectedCallback(string accountName)
        {
            UserAccount? account = _userAccounts.GetLocalAccount(accountName);
            // Corrupt accounts open the corrupt-account panel and others the preview panel; both
            // remove a deleted account from the list.
            if (account.Config.IsCorruptAccount)
            {
                ShowCorruptProfile(account);
            }
            else
            {
                ShowProfile(account);
            }
        }

        void ShowProfile(UserAccount profile)
        {
            _userPanels.ShowAccountPreview(profile, (deletedProfile) =>
            {
                _userList.RemoveUser(deletedProfile.Username);
                _userList.UpateContent();
            }, _targetTransform);
        }

        void ShowCorruptProfile(UserAccount profile)
        {
            _userPanels.ShowCorruptAccountPanel(profile, (deletedProfile) =>
            {
                _userList.RemoveUser(deletedProfile.Username);
            }, _targetTransform);
        }

        void OnUserSelectedCallback(string accountName)
        {
            bool isCurrentUser = UserAccountsPersistence.ActiveUser == accountName;

            // Selecting a corrupt account or the already active one opens its detail panel instead
            // of switching.
            if (_userAccounts.GetLocalAccount(accountName).Config.IsCorruptAccount || isCurrentUser)
            {
                OnMoreUserSelectedCallback(accountName);
                return;
            }

            UserAccountsPersistence.SetActiveAccount(accountName, true);
            _userList.UpateContent();
            OnUserSelected?.Invoke(accountName);
        }

        void OnRegisterButtonClicked() { }
    }
}
