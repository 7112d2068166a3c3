/*
 * Lists the known, non-corrupt accounts and reports the chosen account name through
 * OnUserSelected. Setup replaces the list contents and installs the selection handler, so it must
 * run before a selection can be reported. Init supplies UserPanels, which is used only by the
 * cloud log-in path.
 */
using System;
using Assets.QuabeRix.Modules.UserProfile.AccountList;
using QuabeRix.Modules.UserProfile.AccountList;
using QuabeRix.Modules.UserProfile.View;
using RalbeVia;
using System.Linq;
using Assets.Scripts.Profile;
using CalraTo;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile.Panels.SignInKnownAccounts
{
    public class SignInKnownAccountsController : MonoBehaviour
    {
        /// <summary>
        /// The box appears only when the count exceeds 5, so 6 or more accounts.
        /// </summary>
        private const int MinimumUsersBeforeSearch = 5;

        [SerializeField] private AccountListController _userList;
        [SerializeField] private GameObject _searchBox;

        UserAccounts _userAccounts;
        public Action<string> OnUserSelected;
        public Action<string> OnMoreUserSelected;
        UserPanels UserPanels;

        public void Awake()
        {
           
        }

        internal void Init(UserPanels userPanels)
        {
            UserPanels = userPanels;
        }

        public void Setup(UserAccounts userProfiles)
        {
            _userAccounts = userProfiles;
            _userList.OnUserSelected = OnUserSelectedCallback;
            // Builds a new dictionary with the original keys, minus accounts whose config is
            // flagged corrupt.
            _userList.SetProfileData(_userAccounts.KnownAccounts.Where(kvp => kvp.Value.Config.IsCorruptAccount == false).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            // Compares the unfiltered count, so 6 known accounts with 2 corrupt show the search
            // box even though the list holds only 4.
            _searchBox.SetActive(_userAccounts.KnownAccounts.Count > MinimumUsersBeforeSearch);
        }

        private void OnUserSelectedCallback(string accountName)
        {
            OnAccountConfirmed(accountName);
        }

        private void LogInToCloudAccount()
        {
            UserPanels.ShowUserLogIn(null, (profile) => {
                OnAccountConfirmed(profile.Config.AccountName);
            });
        }

        private void OnAccountConfirmed(string accountName)
        {
            // A null handler means the selection is dropped.
            OnUserSelected?.Invoke(accountName);
        }

    }
}
