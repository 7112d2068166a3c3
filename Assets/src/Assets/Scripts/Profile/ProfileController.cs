/*
 * Manages which local user account is active and tells listeners about it. SetActiveAccount picks
 * an account, and SwitchProfileToActive points the shared SQLite connection at that account's
 * database file, backs the file up, patches it and asks the local cache to reload; for online
 * cloud accounts a token login follows the switch. Results reach listeners through the static
 * OnProfileSwitch event, which is raised a frame later and calls each subscriber separately.
 * Loading-progress callbacks from the local cache block profile switching while dives load and
 * allow it again when loading finishes or fails. Initialize must run before any other member,
 * because it stores the cache, account store, sync controller and connection reference, and
 * subscribes to the session-refresh and loading events.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Analytics.AppUse;
using Assets.QuabeRix.Modules.Analytics.DiverBehaviour;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Sync;
using Assets.Scripts.UI;
using DiveLogModels;
using QuabeRix.Neptune.NSQLLite;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using RalbeVia;
using CalraTo;

namespace Assets.Scripts.Profile
{
    public partial class ProfileController
    {
        #region Error Messages
        /// <summary>
        /// Message texts for a result that could not be parsed and for a server that could not be
        /// reached.
        /// </summary>
        public const string EXCEPTION_PARSING_RESULT_RESPONSE = "Exception in result parse";
        public const string NO_COMMUNICATION_WITH_SERVER_RESPONSE = "Server could not be contacted.";
        #endregion

        /// <summary>
        /// Payload of OnProfileSwitch. Exception stays null when nothing failed, and
        /// AttemptingToLogin is set only by the online cloud path of SetActiveAccount, where a
        /// token login is still pending.
        /// </summary>
        public class ProfileSwitchEvent
        {
            public UserAccount NewProfileModel;
            public bool SyncInProgressFlag;
            public Exception Exception;
            public bool AttemptingToLogin = false;
        }

        /// <summary>
        /// Static, so subscribers are shared by every instance; ClearEvents drops all of them at
        /// once.
        /// </summary>
        public static event EventHandler<ProfileSwitchEvent> OnProfileSwitch;
        public static void ClearEvents()
        {
            OnProfileSwitch = null;
        }

        public double LOGIN_TIMEOUT_SECONDS = 15;
        private ILocalCache _localCache;
        private UserAccounts _userAccounts;
        private SyncController _syncController;
        private UserAccount _currentAccount;
        private SQLiteConnectionReference _activeConnectionReference;
        public Action OnLoginOnlineFail;
        public Action<UserAccount> OnProfileLoggedInOnline;
        public Action<UserAccount> OnUserLoadDataError;
        /// <summary>
        /// While false, SwitchProfileToActive returns without calling onSuccess or onFailure.
        /// Loading progress clears it, and a finished or failed load or SetProfileSwitching sets it
        /// again.
        /// </summary>
        private bool _isProfileSwitchingEnabled = true;

        public void Initialize(ILocalCache localCache, UserAccounts userProfiles, SyncController syncController, SQLiteConnectionReference activeConnectionReference)
        {

            _localCache = localCache;
            _userAccounts = userProfiles;
            _activeConnectionReference = activeConnectionReference;
            _syncController = syncController;

            // Each call adds one more subscription, so running Initialize twice would make every
            // handler run twice.
            LambdAuthLogin.OnSessionRefreshFailed += OnSessionRefreshFailed;
            LambdAuthLogin.OnSessionRefreshSuccess += OnSessionRefreshSuccess;
            _localCache.OnLoadingProgressUpdate += OnLoadingProgressUpdated;
            _localCache.OnLoadingProgressError += OnLoadingProgressError;
            _localCache.OnLoadingProgressFinished += OnLoadingProgressFinished;
        }

        /// <summary>
        /// Clears the stored web token of the active profile and broadcasts its status. Unlike the
        /// success path, the account is not upserted to the store.
        /// </summary>
        private void OnSessionRefreshFailed(LoginResponse loginResponse)
        {
            string activeProfileName = UserAccounts.ActiveProfileName;
            var profile = _userAccounts.GetLocalAccount(activeProfileName);
            profile.Config.AuthWebToken = string.Empty;
            InvokeStatusUpdate(profile);
        }

        private void OnSessionRefreshSuccess(LoginResponse loginResponse)
        {
            string activeProfileName = UserAccounts.ActiveProfileName;
            var profile = _userAccounts.GetLocalAccount(activeProfileName);
            // Stores the new token and temporary credentials, keeps the existing IdentityId, then
            // persists and broadcasts through UpdateUserAccount.
            UserAccountUtils.SuccessfullyInvokedLogin(profile, loginResponse.token, loginResponse.TemporaryCredentials, profile.Config.IdentityId, null);
            UpdateUserAccount(profile);
        }

        public void SetActiveAccount(string accountName, Action<UserAccount> onActivated, Action<int, string> onFailureFromActivationOrSessionLogin)
        {
            // An empty name deactivates: the connection is closed and no account is current, with
            // neither callback invoked.
            if (string.IsNullOrEmpty(accountName))
            {
                _localCache.GetActiveDataService().CloseConnection();
                _currentAccount = null;
                return;
            }

            UserAccount profile = _userAccounts.GetLocalAccount(accountName);

            // The switch runs first, then the session login. Both can invoke onActivated, so on a
            // successful login the caller's callback runs twice: once from the switch and once
            // from the login.
            if (profile.IsCloudAccount && profile.Config.WorkOnline)
            {
                SwitchProfileToActive(profile, onActivated, onFailureFromActivationOrSessionLogin, true);
                LoginWithToken(profile, onActivated, onFailureFromActivationOrSessionLogin);
            }
            else
            {
                SwitchProfileToActive(profile, onActivated, onFailureFromActivationOrSessionLogin);
            }
        }

        public void LoginWithPassword(UserAccount account, string password, Action<UserAccount> onSuccess, Action<LoginResponse> onFailure)
        {
            // onSuccess runs before the shared post-login handling; a failed login is passed to
            // onFailure untouched.
            UserAccountUtils.LogInOnlineWithPassword(account, password, (updatedAccount) =>
            {
                onSuccess(updatedAccount);
                OnLogInSuccessCall(updatedAccount);
            }, onFailure);
        }

        public void LoginWithToken(UserAccount account, Action<UserAccount> onSuccess, Action<int, string> onFailure)
        {
            UserAccountUtils.SessionLogin(account, (updatedAccount) =>
            {
                onSuccess(updatedAccount);
                OnLogInSuccessCall(updatedAccount);
            }, (loginResponse) =>
            {
                // The LoginResponse is unpacked into code and reason before OnLoginOnlineFail is
                // raised.
                onFailure(loginResponse.failureCode, loginResponse.reason);
                OnLoginOnlineFail?.Invoke();
            });
        }

        public void ActivateUserAccount(string accountName, Action onComplete = null)
        {
            // onComplete fires on both success and failure. If the switch returns early (account
            // already active or switching disabled), neither callback runs and onComplete never
            // fires.
            SetActiveAccount(accountName, (profile) =>
            {
                onComplete?.Invoke();
                LogManager.Trace("ProfileController.ActivateUserProfile: Successfully " +
                               "Activated User[" + profile.Username + "]");
            },
            (code, reason) =>
            {
                onComplete?.Invoke();
                LogManager.Trace(string.Format("ProfileController.ActivateUserProfile: Failed to " +
                               "Activate User[{0}] Code[{1}] Reason[{2}]", accountName, code, reason));
            });
        }

        public void OnLogInSuccessCall(UserAccount profile)
        {
            // With no active user in persistence, neither the online-login event nor the status
            // update is raised.
            if (!UserAccountsPersistence.HasActiveUser)
            {
                return;
            }
            OnProfileLoggedInOnline?.Invoke(profile);
            InvokeStatusUpdate(profile);
        }

        private void OnLoadingProgressUpdated(int current, int total)
        {
            // Any progress report locks switching until the finished or error callback arrives.
            _isProfileSwitchingEnabled = false;
        }

        private void OnLoadingProgressFinished(LoadDivesReport report)
        {
            _isProfileSwitchingEnabled = true;

            // Listens only for the next cache invalidation; UpdateDiverAnalytics unsubscribes
            // itself first, so analytics run once per finished load.
            _localCache.Invalidated += UpdateDiverAnalytics;

            if (report.FailedCount > 0)
            {
                // Dives that failed to load are handed to the recovery tool along with the active
                // data service, cast to DataService.
                AccountDataRecoveryTool.ProcessErrorDives(report, (DataService)_localCache.GetActiveDataService());
            }
        }

        private void UpdateDiverAnalytics(object sender, InvalidateEvent<string> invalidateEvent)
        {
            _localCache.Invalidated -= UpdateDiverAnalytics;
            var diveLogs = _localCache.GetDiveLogList();
            DiverBehaviourAnalyticsTracker.UpdateDiverBehaviour(diveLogs, _currentAccount);
            DiveDetailsAnalysisManager.UpdateDetailsAnalytics(diveLogs, _currentAccount);
        }

        private async void OnLoadingProgressError(LoadDivesReport report)
        {
            // Resumes after awaiting WaitForUpdate. Switching is re-enabled even when no user is
            // active. Example: Code 3 with a null Exception gives the message "[3] ".
            await new WaitForUpdate();
            _isProfileSwitchingEnabled = true;
            UserAccount account = _userAccounts.GetLastActiveUser();
            Exception exception =
                new Exception($"[{report.Code}] {report.Exception?.Message}");
            if (!UserAccountsPersistence.HasActiveUser)
            {
                return;
            }
            UserDataError(account, exception);
            OnUserLoadDataError?.Invoke(account);
            Debug.Log("ProfileController.OnLoadingProgressError: " + report.Exception?.Message);
        }

        /// <param name="attemptingToLogin">True if we want to display a login message to the user while profile is switched</param>
        private void SwitchProfileToActive(UserAccount account, Action<UserAccount> onSuccess, Action<int, string> onFailure, bool attemptingToLogin = false)
        {
            // Re-selecting the current username only logs a warning, calling neither callback; the
            // same silent return applies while switching is disabled.
            if (account.Username == _currentAccount?.Username)
            {
                LogManager.Trace(string.Format("ProfileController.SwitchProfileToActive: Profile[{0}] is already active. Please ensure this is not happening.", account.Username), LogManager.LOGLEVEL.WARN);
                return;
            }
            if (!_isProfileSwitchingEnabled)
            {
                return;
            }
            LogManager.Trace("ProfileController.SwitchProfileToActive: " + account.Username);

            // Any swap file left by an interrupted database update is moved back into place before
            // the path is used.
            string dbpath = ProfileDirectory.GetDataServicePathAndCreatePath(account.Username);
            RestoreDBFromUpdateCrash(account.Username, dbpath, _localCache.GetActiveDataService());
            if (string.IsNullOrEmpty(dbpath))
            {
                // Code 8 reports a missing path; code 11 below reports an exception thrown during
                // the switch.
                onFailure(8, string.Format("Unable to switch to profile: {0} path does not exist", account.Username));
                return;
            }

            // The old connection is closed before the backup and the path change.
            _activeConnectionReference.Close();
            Exception ex = null;
            try
            {
                DatabaseBackupUtil.PerformRollingBackup(dbpath, DatabaseBackupUtil.DefaultBackupIntervalsInDays);
                _activeConnectionReference.ChangePath(dbpath);

                DataService dataService = (DataService)_localCache.GetActiveDataService();
                DataServicePatcher.PatchReport patchReport = UserAccountUtils.PrepareDataService(dataService);
                // A nonzero patch code is kept in ex rather than thrown, so the switch still
                // completes and listeners receive the error in the event.
                if (dataService == null || patchReport.Code != 0)
                {
                    ex = new Exception(
                        $"[{patchReport.ReportAction}] {patchReport.Exception}");
                }

                try
                {
                    _localCache.DataServiceUpdated();
                }
                catch (Exception e)
                {
                    // A cache refresh error is written to the account's corruption record and
                    // broadcast, but the switch carries on.
                    UserDataError(account, e);
                }

                // post checks for migration
                bool hasDataToMigrate = MigratePre290.IsThereDataToMigrate(dataService);
                bool migrateDependencyExists = patchReport.ReportAction == DataServicePatcher.ReportActions.Migrate;
                if (hasDataToMigrate || migrateDependencyExists && hasDataToMigrate)
                {
                    MigratePre290.MigrateToLogDataAndPrompt(_localCache, account, this);
                }

                // When the patch report's LastPatched is positive, the account's sync change
                // counter is incremented.
                if (patchReport.LastPatched > 0)
                {
                    UserSyncPersistentState.IncrementSyncChangeCount(account);
                }
            }
            catch (Exception e)
            {
                // string.Join with a single exception yields its ToString text, including the
                // stack trace.
                onFailure(11, string.Join("", e));
                ex = e;
            }

            // Past the early checks, the account always becomes current and a login is recorded.
            // onSuccess runs even after onFailure, so a caller can receive both.
            _currentAccount = account;
            AppBehaviourAnalyticsTracker.RegisterUserLogin(UserActions.UA_Login, account);

            onSuccess(account); //call on success in all cases to invalidate caller
            // SyncInProgressFlag is true for every sync state except NotSyncing.
            CallOnProfileUpdate(new ProfileSwitchEvent()
            {
                NewProfileModel = account,
                SyncInProgressFlag = (account.Config.SyncState != UserSyncState.NotSyncing),
                Exception = ex,
                AttemptingToLogin = attemptingToLogin
            });
        }

        public void UserDataError(UserAccount account, Exception exception)
        {
            // A missing "dbpath" entry in exception.Data formats as an empty string.
            string UAM_DCT = string.Format(
                "UserDataError: dbpath[{0}]\n{1}\n{2}",
                exception.Data["dbpath"],
                exception,
                exception.StackTrace);
            Debug.Log(UAM_DCT);
            // The corrupt-account analytics event is sent only when no corruption file exists yet
            // for the username; the file is written on every call.
            if (!UserAccountFunctions.DoesCorruptFileExists(account.Username))
            {
                AppBehaviourAnalyticsTracker.RegisterUserEvent(UserActions.UA_CorruptAccount);
            }
            UserAccountFunctions.WriteCorruptionFile(account.Username, UAM_DCT);
            if (!UserAccountsPersistence.HasActiveUser)
            {
                return;
            }
            InvokeStatusUpdate(account);
        }

#region HelperFunctions
        /// <summary>
        /// The PlayerPrefs key for the username holds a swap file path. No key returns true; a key
        /// whose file is missing returns false and leaves the key. Otherwise the connection is
        /// closed (a close error is ignored), the swap file replaces the database file and the key
        /// is removed.
        /// </summary>
        public static bool RestoreDBFromUpdateCrash(string username, string dbFilePath, IDataService dataService)
        {
            string dbUpdateKey = UserAccountUtils.GetDBUpdateKey(username);
            if (!PlayerPrefs.HasKey(dbUpdateKey))
            {
                return true; // this is a normal condition (user played with a db path but really didn't update anything)
            }
            string swapFilePath = PlayerPrefs.GetString(dbUpdateKey);
            if (!File.Exists(swapFilePath))
            {
                return false;
            }
            try
            {
                dataService.Connection.Close();
            }
            catch (Exception) { /* already closed */ }
            if (File.Exists(dbFilePath))
            {
                File.Delete(dbFilePath);
            }
            File.Move(swapFilePath, dbFilePath);
            PlayerPrefs.DeleteKey(dbUpdateKey);

            return true;
        }

        internal void SetProfileSwitching(bool enabled)
        {
            _isProfileSwitchingEnabled = enabled;
        }

        public void InvokeStatusUpdate(UserAccount profile, Exception exception = null)
        {
            ProfileSwitchEvent profileSwitchEventInvokeData = new ProfileSwitchEvent()
            {
                NewProfileModel = profile,
                SyncInProgressFlag = (profile.Config.SyncState != UserSyncState.NotSyncing),
                Exception = exception
            };
            CallOnProfileUpdate(profileSwitchEventInvokeData);
        }

        /// <summary>
        /// async void wrapper, so callers fire and forget; handler exceptions are caught inside the
        /// awaited task.
        /// </summary>
        private async void CallOnProfileUpdate(ProfileSwitchEvent profileSwitchEvent)
        {
            await CallOnProfileUpdateAsync(profileSwitchEvent);
        }

        private async Task CallOnProfileUpdateAsync(ProfileSwitchEvent profileSwitchEvent)
        {
            // Subscribers are checked before the frame wait, but the invocation list is read after
            // it, so handlers added during that frame are still called.
            if (OnProfileSwitch != null)
            {
                // wait
                await new WaitForEndOfFrame();
                Delegate[] invocationDelegates = OnProfileSwitch.GetInvocationList();

                // Invoke the event callbacks in a safe manner
                for (int i = 0; i < invocationDelegates.Length; i++)
                {
                    try
                    {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                        // which is logged, and the loop moves on to the next subscriber.
                        invocationDelegates[i].DynamicInvoke(this, profileSwitchEvent);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                    }
                }
            }
        }

        public void DataReload(UserAccount account)
        {
            // With no current account, a later switch to the same username passes the
            // already-active check.
            _currentAccount = null;
            _localCache.ReloadDivesForCurrentUser();
        }

        public void RepairMetadata(Action onSuccess, Action<int, string> onFailure)
        {
            UserAccount profile = _userAccounts.GetLastActiveUser();
            RepairMetadata(profile, onSuccess, onFailure);
        }

        public void RepairMetadata(UserAccount profile, Action onSuccess, Action<int, string> onFailure)
        {
            // On success, onSuccess runs before the dives reload; a failed call reports code 10
            // with the response text.
            CloudService.RepairServerSyncV3Metadata(profile, (responseString) =>
            {
                onSuccess?.Invoke();
                _localCache.ReloadDivesForCurrentUser();
            }, (invokeLambdaFailureResponse) =>
            {
                onFailure?.Invoke(10, "RepairMetadata lambda Failed. Response: " + invokeLambdaFailureResponse);
            });
        }

        public void PerformSync(UserAccount profile)
        {
            _syncController.Sync(profile);
        }

        internal void CloseActiveConnection()
        {
            _localCache.GetActiveDataService().CloseConnection();
        }

        internal IDataService OpenActiveConnection()
        {
            // Opens the connection, creates the tables for a fresh file, then lets the cache
            // reload, in that order.
            DataService dataService = (DataService)this._localCache.GetActiveDataService();
            this._activeConnectionReference.Open();
            // a database file made anew (a cleaned account's) gets its tables before the dives are read
            dataService.CreateDB();
            this._localCache.DataServiceUpdated();
            return dataService;
        }

        internal void AddProfile(UserAccount corruptModel)
        {
            _userAccounts.UpsertUserAccount(corruptModel);
        }

        /// <summary>
        /// async void: returns to its caller at the first await, and the outcome arrives only
        /// through onComplete.
        /// </summary>
        public async void RepairDatabaseForProfile(UserAccount profile, Action<int, int> updateAction, Action<DiveLogExternalDatabaseUtil.ImportDiveLogLogDataReport> onComplete)
        {
            CloseActiveConnection();

            string dbPath = profile.Config.DatabaseFilePath;
            // Example: "user.db" becomes "user_corrupt.db"; an older corrupt copy is deleted first
            // so the move can succeed.
            string corruptedDbPath = dbPath.Replace(".db", "_corrupt.db");

            if (File.Exists(corruptedDbPath))
            {
                File.Delete(corruptedDbPath);
            }
            File.Move(dbPath, corruptedDbPath);

            AccountDataRecoveryTool.CriticalDatabaseFixup(corruptedDbPath);
            // Dives are imported from the renamed file back into the original path, with
            // updateAction receiving progress, before the connection reopens.
            var report = await AccountDataRecoveryTool.DiscreetImportDatabase(corruptedDbPath, dbPath, updateAction);
            OpenActiveConnection();
            
            onComplete?.Invoke(report);
        }

        internal void NewDatabaseForAccount(UserAccount profileModel)
        {
            UserAccount currentlyActiveUser = _userAccounts.GetLastActiveUser();
            // The connection is closed only when the profile is the last active user; afterwards
            // the active connection is reopened and gets fresh tables.
            if (currentlyActiveUser != null && currentlyActiveUser.Username == profileModel.Username)
            {
                CloseActiveConnection();
            }
            string databasePath = profileModel.Config.DatabaseFilePath;
            if (File.Exists(databasePath))
                File.Delete(databasePath);
            OpenActiveConnection();
        }

        internal void UpdateUserAccount(UserAccount account)
        {
            _userAccounts.UpsertUserAccount(account);
            InvokeStatusUpdate(account);
        }

        internal void UpdateDives(String[] importedIds)
        {
            _localCache.ReloadDives(importedIds);
        }

        internal void DeleteLocalAccount(UserAccount account)
        {
            _userAccounts.DeleteLocalAccount(account.Username);
        }

        internal void RemoveLocalUser(string accountName)
        {
            _userAccounts.RemoveUserAccount(accountName);
        }

        public void ImportAccountDatabase(string fromFilePath)
        {
            DesktopFileMenuController.SyncQuabeRixDesktop(fromFilePath, _localCache, DiveLogExternalDatabaseUtil.BuildImportType);
        }

        public bool IsAccountSyncing(UserAccount account)
        {
            // An account counts as syncing whenever the sync controller holds a user context for
            // its username.
            return _syncController.GetUserContext(account.Username) != null;
        }
        #endregion HelperFunctions
    }
}
