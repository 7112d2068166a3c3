/*
 * Binds one UserAccount to the account option controls; each button calls into
 * UserAccountFunctions or UserAccountUtils with that account. Awake wires the buttons once. Setup
 * supplies the panels and the ProfileController that the handlers use, and SetUserProfile picks
 * the account and fills the fields, so both must run before any button is pressed. A deletion
 * finished through the delete button is passed on through OnAccountDeleted.
 */
using System;
using Assets.QuabeRix.Modules.UserProfile.Panels.ManageUserAccount;
using Assets.Scripts.Profile;
using QuabeRix.Modules.UserProfile.View;
using RalbeVia;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.ManageUserAccount
{
    using UserAccount = RalbeVia.UserAccount;

    /// <summary>
    /// The options of one account: display name, consents, sign out, clean or repair its database,
    /// import from or transfer to another account, zip backup, wipe online data, delete, and the
    /// advanced options. A preview (an account that is not the active one) offers no sign out.
    /// </summary>
    public class ManageUserAccountController : MonoBehaviour
    {
        [SerializeField] private InputField _displayNameInput;
        [SerializeField] private UserProfilePermissionsPanel _permissionsPanel;
        [SerializeField] private Button _signOutButton;
        [SerializeField] private Button _cleanDatabaseButton;
        [SerializeField] private Button _repairDatabaseButton;
        [SerializeField] private Button _importButton;
        [SerializeField] private Button _transferButton;
        [SerializeField] private Button _backupButton;
        [SerializeField] private Button _wipeOnlineDataButton;
        [SerializeField] private Button _deleteButton;
        [SerializeField] private Button _advancedOptionsButton;

        /// <summary>
        /// Raised with the account that the delete flow reports once it has deleted it.
        /// </summary>
        public event Action<UserAccount> OnAccountDeleted;

        private UserPanels _userPanels;
        private ProfileController _profileController;
        private UserAccounts _userAccounts;
        private UserAccount _account;

        public UserAccount Account => _account;

        public void Awake()
        {
            // Every control is optional, and a null one is skipped. The handlers read _account at
            // click time, so they follow the latest SetUserProfile.
            _displayNameInput?.onEndEdit.AddListener(name => UserAccountFunctions.DisplayNameCheckAndUpdate(_profileController, _account, name));
            _signOutButton?.onClick.AddListener(() => UserAccountFunctions.SignOutUser(_profileController, _account.Username));
            _cleanDatabaseButton?.onClick.AddListener(() => UserAccountFunctions.CleanDatabase(_profileController, _account));
            _repairDatabaseButton?.onClick.AddListener(() => UserAccountFunctions.RepairDatabase(_profileController, _account, _userPanels, null));
            // Dive ids reported by the import are handed to the ProfileController to update those
            // dives.
            _importButton?.onClick.AddListener(() => UserAccountFunctions.ImportLocalAccountFrom(_profileController, _account, ids => _profileController.UpdateDives(ids)));
            _transferButton?.onClick.AddListener(() => UserAccountFunctions.TransferLocalAccountTo(_profileController, _account, null));
            _backupButton?.onClick.AddListener(() => UserAccountUtils.BackupAccount(_account.Username, "file/save"));
            _wipeOnlineDataButton?.onClick.AddListener(() => UserAccountFunctions.WipeOnlineData(_account, null, null, null));
            _deleteButton?.onClick.AddListener(() => UserAccountFunctions.DeleteLocalAccount(_profileController, _account, deleted => OnAccountDeleted?.Invoke(deleted)));
            _advancedOptionsButton?.onClick.AddListener(() => _userPanels?.ShowAdvancedOptions());
        }

        /// <summary>
        /// Only stores the references and fills in nothing.
        /// </summary>
        public void Setup(UserPanels userPanels, ProfileController profileController, UserAccounts userAccounts)
        {
            _userPanels = userPanels;
            _profileController = profileController;
            _userAccounts = userAccounts;
        }

        public void SetUserProfile(UserAccount account, bool isPreview)
        {
            _account = account;
            // Sets the name without firing the field's change events.
            _displayNameInput?.SetTextWithoutNotify(account.Config.DisplayName);
            _permissionsPanel?.Init(account);
            // A preview hides sign out, and the online wipe is shown only for a cloud account.
            _signOutButton?.gameObject.SetActive(!isPreview);
            _wipeOnlineDataButton?.gameObject.SetActive(account.IsCloudAccount);
        }
    }
}
