/*
 * Static helpers that manage local and cloud user accounts: creating or merging account records,
 * deleting, signing out, importing database files between accounts, wiping online data, repairing
 * corrupt databases, and keeping a per-account corruption marker file. Most user-facing actions
 * first show a ProfileDialogues dialog and do their work only inside its callback, handing the
 * real work to ProfileController. UserAccountsPersistence.ActiveUser is the shared state read
 * before signing out, deleting or importing. Repair runs RepairDatabase, then
 * AccountDBRecoverSuccess on a clean report, then AccountRecoveryLimitedSuccess and
 * CleanupLocalCorruptFiles.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Utility;
using I2.Loc;
using Newtonsoft.Json;
using QuabeRix.Modules.UserProfile.View;
using RalbeVia;
using CalraTo;
using UnityEngine;

namespace Assets.Scripts.Profile {
    static class UserAccountFunctions {
        /// <summary>
        /// Name of the marker file kept in each account's data-service directory; its presence is
        /// what DoesCorruptFileExists reports.
        /// </summary>
        public const string CORRUPT_FILE_NAME = "dbcorrupt.txt";

        /// <summary>
        /// Merges by Username: a local account with that name keeps its other fields and takes only
        /// the new config, IdentityId and TemporaryCredentials; otherwise the given object is
        /// stored as new. The returned object is the one that was stored, so callers should keep
        /// using it rather than their argument.
        /// </summary>
        internal static UserAccount UpsertAccount(UserAccounts userAccounts, UserAccount account) {
            var config = UserAccounts.UpdateAccountConfigFile(account);

            // If user account exist, update it
            //
            UserAccount existingAccount = userAccounts.GetLocalAccount(account.Username);
            if (existingAccount != null) {
                existingAccount.Config = config;
                existingAccount.IdentityId = account.IdentityId;
                existingAccount.TemporaryCredentials = account.TemporaryCredentials;
                userAccounts.UpsertUserAccount(existingAccount);
                return existingAccount;
            }

            account.Config = config;
            userAccounts.UpsertUserAccount(account);
            return account;
        }

        /// <summary>
        /// The dialog callback runs only on confirmation, so a cancel changes nothing. The active
        /// session is cleared before the account is removed, and OnAccountDeleted receives the same
        /// account object.
        /// </summary>
        public static void DeleteLocalAccount(ProfileController profileController, UserAccount account, Action<UserAccount> OnAccountDeleted) {
            // Give user a chance to cancel a delete
            //
            ProfileDialogues.ShowDeleteAccountDialogue(() => {
                // If account was active
                //
                if (UserAccountsPersistence.ActiveUser == account.Username)
                    SignOutUser(profileController, account.Config.AccountName);

                profileController.DeleteLocalAccount(account);

                OnAccountDeleted?.Invoke(account);
            });
        }

        /// <summary>
        /// Delegates entirely to ProfileController to give the account a fresh database.
        /// </summary>
        public static void CleanDatabase(ProfileController profileController, UserAccount account) {
            profileController.NewDatabaseForAccount(account);
        }

        public static async void WipeOnlineData(UserAccount account, Action onStart, Action onComplete,
                                                Action onFail) {
            // The completion source turns the callback-based confirmation dialog into an awaitable
            // bool; if the user declines, none of onStart, onFail or onComplete is called.
            var tcs = new TaskCompletionSource<bool>();
            ProfileDialogues.ShowWipeOnlineData(confirmed => tcs.SetResult(confirmed));
            var confirmed = await tcs.Task;
            if (confirmed) {
                // Prepare whatever is needed for online data deletion - bring up an overlay blocking workflow
                onStart?.Invoke();
                var done = false;
                // Each pass sends the delete request again and logs the serialized result.
                // Example: status OperationComplete with Runs = 3 keeps done false and repeats;
                // the next pass with every counter at 1 or null ends the loop.
                while (!done) {
                    var dataDeletionResult =
                        await CloudService.DeleteUserDataAsync(account.IdentityId, account.Username, account.Token, account.TemporaryCredentials);
                    LogManager.Trace(JsonConvert.SerializeObject(dataDeletionResult));
                    var allDeletedResponse = dataDeletionResult.data;
                    // Deletion is repeated until every counter from the last pass is at most 1,
                    // which treats one item or fewer as nothing left. A missing counter is treated
                    // as nothing left.
                    // Any other status ends it.
                    done = (!(allDeletedResponse?.DeleteSWUserLogData?.Runs > 1) || dataDeletionResult.status != StatusCode.OperationComplete) &&
                           (!(allDeletedResponse?.WipeUserData?.TotalLogsDeleted > 1) || dataDeletionResult.status != StatusCode.OperationComplete) &&
                           (!(allDeletedResponse?.WipeUserData?.TotalDetailsDeleted > 1) || dataDeletionResult.status != StatusCode.OperationComplete) &&
                           (!(allDeletedResponse?.WipeUserData?.TotalSyncV3DivesDeleted > 1) || dataDeletionResult.status != StatusCode.OperationComplete) &&
                           (!(allDeletedResponse?.WipeUserData?.TotalSyncV3DetailsDeleted > 1) || dataDeletionResult.status != StatusCode.OperationComplete);
                    // A non-complete status calls onFail and stops the loop, and onComplete still
                    // runs afterwards, so callers get onComplete on both success and failure.
                    if (dataDeletionResult.status != StatusCode.OperationComplete) {
                        onFail?.Invoke();
                        done = true;
                    }
                };
                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// The dialog returns the source account name; data flows from that account's database into
        /// importAccount's. Nothing happens if the source database file does not exist.
        /// </summary>
        public static void ImportLocalAccountFrom(ProfileController profileController, UserAccount importAccount, Action<string[]> onComplete) {
            ProfileDialogues.ShowAccountSelectionDialogue(importingAccountName => {
                var fromPath = ProfileDirectory.GetDataServicePath(importingAccountName);
                var toPath = ProfileDirectory.GetDataServicePath(importAccount.Username);

                if (!File.Exists(fromPath))
                    return;

                // Special treatment if we currently are working with this account
                if (UserAccountsPersistence.ActiveUser == importAccount.Config.AccountName) {
                    // When the target is the active account, the controller imports into the open
                    // database directly instead of copying files.
                    profileController.ImportAccountDatabase(fromPath);
                }
                else {
                    ImportAccountToFrom(profileController, toPath, fromPath, onComplete);
                }
            }, I2.Loc.ScriptLocalization.profile.import_known_account, UserAccountsPersistence.ActiveUser);
        }

        /// <summary>
        /// Opposite direction to ImportLocalAccountFrom: the given account is the source and the
        /// selected account is the destination.
        /// </summary>
        public static void TransferLocalAccountTo(ProfileController profileController, UserAccount account, Action<string[]> onComplete) {
            ProfileDialogues.ShowAccountSelectionDialogue(selectedAccount => {
                // Import account from selection -> to account
                var fromPath = ProfileDirectory.GetDataServicePath(account.Username);
                var toPath = ProfileDirectory.GetDataServicePath(selectedAccount);

                ImportAccountToFrom(profileController, toPath, fromPath, onComplete);
            });
        }

        /// <summary>
        /// Only the imported ids are forwarded to onComplete; the failed id and error list from the
        /// import logic are not passed on.
        /// </summary>
        static void ImportAccountToFrom(ProfileController profileController, string toPath, string fromPath, Action<string[]> onComplete) {
            UserAccountUtils.ImportAccountToFromLogic(profileController, toPath, fromPath, (importedIds, failId, errors) => {
                onComplete?.Invoke(importedIds);
            });
        }


        /// <summary>
        /// Does nothing unless accountName is the active user, unlike SignOutUser, which clears the
        /// active account whatever name it is given.
        /// </summary>
        internal static void DeactivateUser(ProfileController profileController, string accountName) {
            if (UserAccountsPersistence.ActiveUser != accountName)
                return;

            // Set active account to none so UI does not try to sync
            //
            profileController.SetActiveAccount(string.Empty);
            UserAccountsPersistence.SetActiveAccount(string.Empty, true);
        }

        /// <summary>
        /// Clears the active account both in the controller and in persistence.
        /// </summary>
        internal static void SignOutUser(ProfileController profileController, string accountName) {
            // Set active account to none so UI does not try to sync
            //
            profileController.SetActiveAccount(string.Empty);
            UserAccountsPersistence.SetActiveAccount(string.Empty, true);
        }

        /// <summary>
        /// The null-conditional call means a missing controller skips the login silently, and
        /// neither callback fires.
        /// </summary>
        internal static void RefreshGoOnline(ProfileController profileController, UserAccount profile, Action<UserAccount> onComplete = null, Action<int,string> onError=null) {
            profileController?.LoginWithToken(profile, onComplete, onError);
        }

        internal static void RepairDatabase(ProfileController profileController, UserAccount profile, UserPanels panels, Action onComplete) {
            // A backup profile for the corrupt data is made and registered before repair starts,
            // so it can be shown later in the corrupt account panel.
            var corruptProfile = AccountDataRecoveryTool.CreateCorruptbackupAccount(profile);
            profileController.AddProfile(corruptProfile);

            // The progress dialog returns the error handler passed to the repair call.
            var onError = ProfileDialogues.ShowLinearProgress(ScriptLocalization.common.f_progress_1_2, true);

            profileController.RepairDatabaseForProfile(profile, onError, report => {
                Debug.Log("RepairDatabase: " + report.ToJson(Formatting.Indented));

                // Handle complete with issues
                if (report.Errors.Count == 0) {
                    // Success, but we still need to check the account
                    //
                    Debug.Log("Account Recovery Success");
                    // A clean report still goes through account validation before the shared
                    // dialog; a report with errors goes straight to it.
                    AccountDBRecoverSuccess(profileController, corruptProfile, profile, panels, onComplete);
                } else {
                    AccountRecoveryLimitedSuccess(profileController, corruptProfile, profile, panels, onComplete);
                }
            });
        }

        /// <summary>
        /// Both dialog choices first remove the corrupt backup and marker and call onComplete. The
        /// first then opens the corrupt account panel, and the second syncs only cloud accounts
        /// that are working online.
        /// </summary>
        static void AccountRecoveryLimitedSuccess(ProfileController profileController, UserAccount corruptProfile, UserAccount profile,
                                                  UserPanels panels, Action onComplete) {
            ProfileDialogues.ShowDataRepairDialogue(profile.Config.DisplayName,
                                                    () => {
                                                        CleanupLocalCorruptFiles(profile);
                                                        onComplete?.Invoke();
                                                        panels.ShowCorruptAccountPanel(corruptProfile);
                                                    },
                                                    () => {
                                                        CleanupLocalCorruptFiles(profile);
                                                        onComplete?.Invoke();
                                                        if (profile.IsCloudAccount && profile.IsWorkingOnline) {
                                                            profileController.PerformSync(profile);
                                                        }
                                                    });
        }

        static void CleanupLocalCorruptFiles(UserAccount profile) {
            // Derives the backup path by replacing ".db" with "_corrupt.db", for example
            // "dives.db" becomes "dives_corrupt.db". Replace acts on every occurrence in the path.
            var backupDB = profile.Config.DatabaseFilePath.Replace(".db", "_corrupt.db");
            try {
                // File.Delete does not throw for a missing file. Other failures are logged and the
                // marker file is still deleted.
                File.Delete(backupDB);
            } catch (Exception e) {
                Debug.LogException(e);
            }
            DeleteCorruptionFile(profile.Username);
        }

        /// <summary>
        /// Account is recovered
        /// </summary>
        public static void AccountDBRecoverSuccess(ProfileController profileController, UserAccount corrupProfile, UserAccount account, UserPanels panels, Action onComplete) {
            // The validation code and error are only logged; either way the flow continues to the
            // same dialog as a partial recovery.
            AccountDataRecoveryTool.ValidateAccount(account, (code, error) => {
                Debug.Log("ValidateAccount: " + code + " " + error);

                AccountRecoveryLimitedSuccess(profileController, corrupProfile, account, panels, onComplete);
            });
        }

        /// <summary>
        /// Returns 0 for an unknown account without opening any database.
        /// </summary>
        public static int GetLocalDiveCount(string accountName) {

            //Check if account exist
            if (!UserAccountsPersistence.DoesUserAccountExist(accountName)) {
                return 0;
            }

            //Account exist, getting the dive count from the database
            //
            return DiveLogExternalDatabaseUtil.GetDiveCountFromDatabase(ProfileDirectory.GetDataServicePath(accountName));

        }

        /// <summary>
        /// Returns null when the marker is absent or cannot be read; read errors are logged rather
        /// than thrown.
        /// </summary>
        public static string ReadCorruptionFile(string accountName) {
            string path = Path.Combine(ProfileDirectory.GetDataServicePathDirectory(accountName), CORRUPT_FILE_NAME);

            if (!DoesCorruptFileExists(accountName))
                return null;

            try {
                return File.ReadAllText(path);
            } catch (Exception e) {
                Debug.LogError(e);
                return null;
            }
        }

        public static bool DoesCorruptFileExists(string accountName) {
            // Builds the same path as the read, write and delete helpers.
            return File.Exists(Path.Combine(ProfileDirectory.GetDataServicePathDirectory(accountName), UserAccountFunctions.CORRUPT_FILE_NAME));
        }

        /// <summary>
        /// Overwrites any existing marker. Returns false and logs on failure instead of throwing.
        /// </summary>
        public static bool WriteCorruptionFile(string accountName, string message) {
            string path = Path.Combine(ProfileDirectory.GetDataServicePathDirectory(accountName), CORRUPT_FILE_NAME);

            try {
                File.WriteAllText(path, message);
                return true;
            } catch (Exception e) {
                Debug.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the delete call completes, including when there was no marker to
        /// remove.
        /// </summary>
        public static bool DeleteCorruptionFile(string accountName) {
            string path = Path.Combine(ProfileDirectory.GetDataServicePathDirectory(accountName), CORRUPT_FILE_NAME);

            try {
                File.Delete(path);
                return true;
            } catch (Exception e) {
                Debug.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Three cases: if nothing was fetched but a name is saved, the saved name is pushed to the
        /// server; if the names match, nothing happens; otherwise the fetched name is saved locally
        /// and the controller is refreshed. Example: fetched "" and saved "Ann" sends "Ann" to the
        /// server; fetched "Bob" and saved "Ann" stores "Bob" locally.
        /// </summary>
        internal static void DisplayNameCheckAndUpdate(ProfileController profileController, UserAccount account, string displayName) {
            var config = account.Config;

            // If display name was not fetched, use the displayname saved
            if (string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(config.DisplayName)) {
                UpdateDisplayName(account, config.DisplayName);
                return;
            }

            // Check if display name changed
            if (config.DisplayName == displayName)
                return;

            config.DisplayName = displayName;
            config.Save();

            profileController.UpdateUserAccount(account);
        }

        internal static void UpdateDisplayName(UserAccount account, string displayName) {
            Debug.Log("UpdateDisplayName: " + displayName);
            // The status callback is empty, so the outcome of the server update is not observed.
            Sync.AppSyncServiceSync.UpdateDisplayName(account.IdentityId, account.Credentials, displayName, statusModel => { });
        }
        
        /// <summary>
        /// True only for a cloud account set to work online that lacks either the auth token or the
        /// identity id.
        /// </summary>
        internal static bool IsLoginUpdateNeeded(UserAccountConfigModel config) {
            if (!config.IsCloudAccount)
                return false;
            
            if (!config.WorkOnline)
                return false;

            return string.IsNullOrEmpty(config.AuthWebToken) || string.IsNullOrEmpty(config.IdentityId);
        }

        public static UserAccount ConfirmCreateAccount(UserAccounts userAccounts, string displayName, string email, bool isOnlineAccount) {
            // Online accounts use the email as username and local accounts use the display name,
            // so a second local account with the same display name merges into the first through
            // UpsertAccount.
            var account = UserAccounts.CreateNewUserAccount(isOnlineAccount ? email : displayName, displayName, email);
            account.Config.WorkOnline = isOnlineAccount;
            return UpsertAccount(userAccounts, account);
        }
        
        /// <summary>
        /// Opens a support email whose subject includes the username.
        /// </summary>
        public static void ContactSupport(UserAccount _userAccount) {
            ReadCorruptionFile(_userAccount.Username);
            EmailUtil.OpenEmailSupport("Account Corrupt Support: " + _userAccount.Username);
        }

        internal static void CreateLocalSystemInfo(UserAccount userAccount) {
            // Contact information and system properties JSON are separated by a blank line. The
            // file is overwritten, and write errors are not caught here.
            var infoText = EmailUtil.GetContactUsAdditionaInformation();
            infoText += Environment.NewLine + Environment.NewLine;
            infoText += EmailUtil.GetSystemInfoPropertiesJson();

            File.WriteAllText(Path.Combine(userAccount.Config.DataPath, "systeminfo.txt"), infoText);
        }

        /// <summary>
        /// Delete and replace database with a corrupted copy
        /// </summary>
        internal static void ReplaceWithCorruptDB(string replaceDatabasePath) {
            // The current file is deleted before the copy. If the resource fails to load, the
            // target path is left with no database at all.
            File.Delete(replaceDatabasePath);

            // Copies a bundled database resource over the target path.
            CopyResourceFile("TestData/dive_data_bad_database", replaceDatabasePath);
        }

        public static void CopyResourceFile(string assetPath, string targeFilePath) {
            // Resources.Load takes a path relative to a Resources folder without extension; a
            // missing asset, like a failed write, is only logged and never thrown.
            TextAsset fileAsset = Resources.Load<TextAsset>(assetPath);
            if (fileAsset != null) {
                try {
                    File.WriteAllBytes(targeFilePath, fileAsset.bytes);
                    Debug.Log("File copied to " + targeFilePath);
                } catch (Exception ex) {
                    Debug.LogError("Failed to save the file to " + targeFilePath + ": " + ex);
                }
            } else {
                Debug.LogError("Failed to load resource " + assetPath);
            }
        }
    }
}
