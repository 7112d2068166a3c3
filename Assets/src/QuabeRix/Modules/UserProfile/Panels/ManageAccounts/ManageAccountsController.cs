/*
 * Shows every known account through an AccountListController and refreshes the list after an
 * account is created, previewed or deleted. Init must run before RefreshList or a selection,
 * because both use the UserAccounts it receives.
 */
using QuabeRix.Modules.UserProfile.AccountList;
using QuabeRix.Modules.UserProfile.View;
using RalbeVia;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.ManageAccounts
{
    /// <summary>
    /// Every known account in a list; picking one previews it, and the create button opens the
    /// new-account panel.
    /// </summary>
    public class ManageAccountsController : MonoBehaviour
    {
        [SerializeField] private AccountListController _accountList;
        [SerializeField] private Button _createAccountButton;

        private UserPanels _userPanels;
        private UserAccounts _userAccounts;

        public AccountListController AccountList => _accountList;

        public void Awake()
        {
            // Pressed before Init, the button does nothing, because _userPanels is still null.
            _createAccountButton?.onClick.AddListener(() => _userPanels?.ShowCreateAccount(account => RefreshList(), false));
        }

        public void Init(UserPanels userPanels, UserAccounts userAccounts)
        {
            _userPanels = userPanels;
            _userAccounts = userAccounts;
            // Replaces any earlier OnUserSelected handler on the list.
            _accountList.OnUserSelected = accountName => _userPanels?.ShowAccountPreview(_userAccounts.GetLocalAccount(accountName), deleted => RefreshList());
            RefreshList();
        }

        public void RefreshList()
        {
            // Reloads the accounts from storage first, so the list shows changes made elsewhere.
            _userAccounts.ReloadProfileAccounts();
            _accountList.SetProfileData(_userAccounts.KnownAccounts);
        }
    }
}
