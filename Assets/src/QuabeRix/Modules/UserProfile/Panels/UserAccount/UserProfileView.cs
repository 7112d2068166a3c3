/*
 * Shows one account's name, status and figures, and lets the user change how the account works
 * online. Init wires the buttons, the status widget and the sync events, and SetUserProfile picks
 * the account. UpdateStateMode recomputes the status through StatusOf and refreshes the widgets
 * whenever the account, a sync result or a status choice changes. When the manage panel closes,
 * OnAccountDeleted is raised if the account is no longer among the known accounts.
 */
using System;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI.GUI.CommonUI.Sync;
using Assets.Scripts.Utility;
using QuabeRix.Modules.UserProfile.View;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.UserAccount
{
    using UserAccount = RalbeVia.UserAccount;

    /// <summary>
    /// The account panel: name and status, the account's figures, and the way to its options. The
    /// status row opens the status options; a chosen option sets the account online, offline or
    /// online without auto-sync.
    /// </summary>
    public class UserProfileView : MonoBehaviour
    {
        [SerializeField] private UserProfileNameStatus _nameStatus;
        [SerializeField] private AccountStatusWidget _statusWidget;
        [SerializeField] private UserDataSet _dataSet;
        [SerializeField] private Button _manageAccountButton;
        [SerializeField] private Button _signInButton;

        public Action<UserAccount> OnAccountDeleted;

        private UserPanels _userPanels;
        private UserAccount _account;
        private bool _isPreview;

        public UserAccount Account => _account;
        public string Status { get; private set; }

        /// <summary>
        /// Each call adds the button listeners and sync subscriptions again, so a second call runs
        /// each handler twice.
        /// </summary>
        public void Init(UserPanels userPanels, SyncThreadController syncThreadController, SyncUiController syncUiController)
        {
            _userPanels = userPanels;
            if (syncThreadController != null)
            {
                syncThreadController.OnSyncFlowSuccess += context => UpdateStateMode();
                syncThreadController.OnSyncFlowError += context => UpdateStateMode();
            }
            _manageAccountButton?.onClick.AddListener(OpenManageAccount);
            // After a log-in the panel reloads with the returned account and keeps the current
            // preview flag.
            _signInButton?.onClick.AddListener(() => _userPanels?.ShowUserLogIn(_account, account => SetUserProfile(account, _isPreview)));
            if (_statusWidget != null)
            {
                // The options dialog reports the chosen option to OnStatusOptionChosen.
                _statusWidget.OnStatusClicked = status => _userPanels?.ShowStatusWidgetOptions(status, OnStatusOptionChosen);
            }
        }

        public void SetUserProfile(UserAccount account, bool isPreview)
        {
            _account = account;
            _isPreview = isPreview;
            // A null account is stored, but the widgets keep showing the previous account.
            if (account == null)
            {
                return;
            }
            _nameStatus?.SetUserProfile(account);
            UpdateStateMode();
        }

        public void UpdateStateMode()
        {
            if (_account == null)
            {
                return;
            }
            Status = StatusOf(_account);
            _statusWidget?.SetStatus(Status);
            _signInButton?.gameObject.SetActive(_account.IsCloudAccount && !_account.IsCloudLoggedInAndValid);
            if (_dataSet != null)
            {
                // The local dive count is read from storage; the online count and the last sync
                // time come from the account's config, with the time converted to local time.
                _dataSet.TotalLocalDiveLogs?.SetValue(UserAccountFunctions.GetLocalDiveCount(_account.Username).ToString());
                _dataSet.TotalOnlineDives?.SetValue(_account.Config.KnownRemoteDiveCount.ToString());
                _dataSet.LastSyncTime?.SetValue(ProfileUiHelper.FormatLastSyncedString(_account.Config.LastModifiedSyncDateTime.ToLocalTime()));
            }
        }

        /// <summary>
        /// The checks run in this order and the first match wins, so a cloud account set to work
        /// offline shows CloudOffline even with no internet. An account that is online, has
        /// internet, is logged in and has AutoSync false gives CloudOnlineAutoSyncOff.
        /// </summary>
        public static string StatusOf(UserAccount account)
        {
            if (account.IsLocalAccount) return AccountStatusWidget.LocalAccount;
            if (!account.IsWorkingOnline) return AccountStatusWidget.CloudOffline;
            if (!InternetVerifier.IsInternetAvailable) return AccountStatusWidget.NoInternet;
            if (!account.IsCloudLoggedInAndValid) return AccountStatusWidget.CloudOffline;
            return account.Config.AutoSync ? AccountStatusWidget.CloudOnline : AccountStatusWidget.CloudOnlineAutoSyncOff;
        }

        private void OnStatusOptionChosen(string option)
        {
            switch (option)
            {
                case AccountStatusWidget.CloudOffline:
                    _account.IsWorkingOnline = false;
                    break;
                case AccountStatusWidget.CloudOnline:
                case AccountStatusWidget.CloudOnlineAutoSyncOff:
                    // Both online options go online; only CloudOnline turns AutoSync on.
                    _account.Config.AutoSync = option == AccountStatusWidget.CloudOnline;
                    _account.IsWorkingOnline = true;
                    // The success and failure callbacks both refresh the status once the go-online
                    // attempt ends.
                    UserAccountFunctions.RefreshGoOnline(_userPanels?.Context?.ProfileController, _account, account => UpdateStateMode(), (code, reason) => UpdateStateMode());
                    break;
            }
            // Runs at once, before the go-online attempt finishes. Any other option changes
            // nothing and only refreshes.
            UpdateStateMode();
        }

        private void OpenManageAccount()
        {
            var frame = _userPanels?.ShowManageAccountPanel(_account, _isPreview);
            if (frame == null) return;
            frame.OnClosed += () =>
            {
                // The manage panel can delete the account, so its absence from KnownAccounts on
                // close is taken as a deletion.
                if (!_userPanels.Context.UserAccounts.KnownAccounts.ContainsKey(_account.Username))
                {
                    OnAccountDeleted?.Invoke(_account);
                }
            };
        }
    }
}
