/*
 * Account operations behind the profile screens. Registration, verification email, password
 * recovery and login go through LambdAuthLogin and report back through success and failure
 * callbacks with numeric codes. Other operations prepare a user's DataService database, with an
 * autobackup-based recovery when the update returns certain codes, and back up, upload or import
 * account data. Both login paths end in SuccessfullyInvokedLogin, which writes the returned token,
 * credentials and identity onto the same UserAccount before handing it back. Import closes the
 * controller's active connection before opening the target database, and reopens it from both
 * callbacks and from the exception handler.
 */
using Amazon.SecurityToken.Model;
using ICSharpCode.SharpZipLib.Zip;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.Extensions;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Sync;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Utility;
using CalraTo;
using RalbeVia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MaterialUI;
using UnityEngine;
using Assets.Scripts.Profile;

namespace Assets.Scripts.Profile
{
    public class UserAccountUtils
    {
        /// <summary>
        /// String identifiers passed as the second argument of the import completion callback. A
        /// successful import passes null there instead.
        /// </summary>
        public class ImportFailId
        {
            public const string UNKNOWN_ERROR = "UNKNOWN_ERROR";
            public const string SAME_ACCOUNT = "SAME_ACCOUNT";
            public const string IMPORT_ERROR = "IMPORT_ERROR";
        }

        public static bool IsSessionCredentialValid(UserAccount profile)
        {
            var credentials = profile.Credentials.TemporaryCredentials;
            // Both times are compared in UTC, and the check is strict. A credential that expires
            // at this exact instant already counts as expired.
            return DateTime.UtcNow.ToUniversalTime() < credentials.Expiration.ToUniversalTime();
        }

        public static void RegisterOnlineUserProfile(string email, string password, Action onSuccess, Action<int,string> onFailure)
        {
            // When offline, onFailure gets -1 before any request is sent.
            if (!InternetVerifier.IsInternetOn())
            {
                onFailure(-1, "No Internet");
                return;
            }
            // The email is lower-cased before registering, which SendVerification and
            // ForgotPassword do not do.
            LambdAuthLogin.InvokeRegister(email.ToLower(), password,
                responseString =>
                {
                    RegistrationResponse result = null;
                    try
                    {
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<RegistrationResponse>(responseString);
                    }
                    catch (Exception json)
                    {
                        onFailure(3, $"Exception in result parse. {json.Message}");
                        Debug.LogError(json);
                    }

                    // A null parse result reports code 4. A created response calls onSuccess, and
                    // any other response passes the server's failureCode and reason on. Parse
                    // exceptions report 3, and the lambda failure callback reports -1.
                    if (result == null)
                    {
                        onFailure(4, $"Json parse result is null for {email}");
                        return;
                    }
                    if (result.created)
                    {
                        onSuccess();
                    }
                    else
                    {
                        onFailure(result.failureCode, result.reason);
                    }
                },
                (responseString) =>
                {
                    onFailure(-1, $"RegisterProfile lambda Failed. Response: {responseString}");
                });
        }

        public static void SendVerification(string email, Action onSuccess, Action<int,string> onFailure)
        {
            // Has no internet check. Failures report 4 for a parse exception, 5 for a null result,
            // 10 for the lambda failure callback, and otherwise the server's failureCode when not
            // sent.
            LambdAuthLogin.InvokeSendVerification(email,
                 responseString =>
                 {
                     SendVerificationEmailResponse result = null;
                     try
                     {
                         result = Newtonsoft.Json.JsonConvert.DeserializeObject<SendVerificationEmailResponse>(responseString);
                     }
                     catch (Exception json)
                     {
                         onFailure(4, $"Exception in result parse. {json.Message}");
                         Debug.LogError(json);
                     }

                     if (result == null)
                     {
                         onFailure(5, $"Json parse result is null for {email}");
                         return;
                     }
                     if (result.sent)
                     {
                         onSuccess();
                     }
                     else
                     {
                         onFailure(result.failureCode, result.reason);
                     }
                 },
                (responseString) =>
                {
                    onFailure(10, $"RegisterProfile lambda Failed. Response: {responseString}");
                });
        }

        public static void LogInOnlineWithPassword(UserAccount account, string password, Action<UserAccount> onSuccess, Action<LoginResponse> onFailure)
        {
            // Sends the account's stored email and device id along with the password.
            LambdAuthLogin.InvokeLoginWithPassword(account.Config.Email, password, account.DeviceId,
                (newWebToken, newCredentials, newIdentityId) =>
                {
                    // Only password login stamps the sign-in time, before the credentials are
                    // stored. Session login leaves this stamp unchanged.
                    account.Config.LastSignInTimeStamp = DateTime.UtcNow.ToUnixTimeStamp();
                    SuccessfullyInvokedLogin(account, newWebToken, newCredentials, newIdentityId, (updatedAccount) =>
                    {
                        onSuccess(updatedAccount);
                    });
                },
                (response) =>
                {
                    onFailure(response);
                });
        }

        public static void SessionLogin(UserAccount account, Action<UserAccount> onSuccess, Action<LoginResponse> onFailure)
        {
            // Sends the stored web token instead of a password, so it only works while the account
            // still holds a token the server accepts.
            LambdAuthLogin.InvokeLoginWithToken(account.Config.Email, account.Config.AuthWebToken, account.DeviceId,
                (newWebAuthToken, sessionCredentials, identityId) =>
                {
                    // The refreshed token and credentials returned here are stored on the
                    // account before it is passed back.
                    SuccessfullyInvokedLogin(account, newWebAuthToken, sessionCredentials, identityId, onSuccess);
                },
                (sessionFailure) =>
                {
                    onFailure(sessionFailure);
                });
        }



        /// <summary>
        /// Mutates the given account in place and passes that same instance to onSuccess. onSuccess
        /// may be null.
        /// </summary>
        public static void SuccessfullyInvokedLogin(UserAccount account, string webAuthToken, Credentials newCredentials, String newIdentityId, Action<UserAccount> onSuccess)
        {
            account.TemporaryCredentials = newCredentials;
            account.IdentityId = newIdentityId;
            account.Config.AuthWebToken = webAuthToken;
            onSuccess?.Invoke(account);
        }

        public static void CopyCredentials(UserAccount from, UserAccount to)
        {
            // Copies only these three values. The web token held in the target's Config is left as
            // it was.
            to.Token = from.Token;
            to.TemporaryCredentials = from.TemporaryCredentials;
            to.IdentityId = from.IdentityId;
        }

        internal static ILocalCache GetUserLocalCache(string accountName)
        {
            // ProfileDirectory returns the account's database path, creating the path if needed,
            // and the new DataService is wrapped in a LocalCache.
            var dataService = new DataService(ProfileDirectory.GetDataServicePathAndCreatePath(accountName));

            return new LocalCache(dataService);
        }
        public static DataServicePatcher.PatchReport PrepareDataService(DataService dataService)
        {
            // The schema update runs first, then sync-issue validation and non-critical fixup
            // preparation, all on the same open DataService. Only after that is the report code
            // checked.
            var reportValue = dataService.UpdateDbToMinVersion();
            AccountDataRecoveryTool.ValidateAndFixSyncIssues(dataService);
            // Prepare for any future linking and relations with
            // fixable defects.
            AccountDataRecoveryTool.PrepareDatabaseFixupsForNonCriticalIssues(dataService);

            // NOTE : Since this operation could result in a closed dataservice,
            // It could cause NRE errors when later code attempts to access this
            // dataservice without first checking to see if it's open or not.
            if ((reportValue.Code == 2) || (reportValue.Code == 3) || (reportValue.Code == 4))
            {
                // Report codes 2, 3 and 4 close the connection and attempt a restore from the
                // folder path in the report.
                LogManager.Trace(string.Format("ProfileController.PrepareDataService reportValue {0}", reportValue.Code));
                dataService.CloseConnection();
                var folderPath = reportValue.FolderPath;
                bool attemptResult = AttemptRecovery(folderPath);
                LogManager.Trace(string.Format("ProfileController.PrepareDataService recovery Attempt {0}", attemptResult));
                if (attemptResult)
                {
                    // After a successful restore, the update runs again on the same DataService. A
                    // result of 0 is rewritten to code 1 with the message RECOVERED, and any other
                    // code is returned unchanged.
                    reportValue = dataService.UpdateDbToMinVersion();
                    if (reportValue.Code == 0)
                    {
                        reportValue.Code = 1;
                        reportValue.Message = "RECOVERED";
                    }
                    else
                        return reportValue;
                }
                else
                {
                    dataService = null;
                }
            }
            // When recovery fails, the report from the first update is returned with the
            // connection already closed.
            return reportValue;
        }

        public static void ForgotPassword(string email, Action onSuccess, Action<int,string> onFailure)
        {
            if (!InternetVerifier.IsInternetOn())
            {
                onFailure(-1, "No Internet");
                return;
            }
            // The email is sent as given, without lower-casing, after the same offline check as
            // registration.
            LambdAuthLogin.InvokeRecover(email,
                 responseString =>
                 {
                     ForgotPasswordResponse result = null;
                     try
                     {
                         result = Newtonsoft.Json.JsonConvert.DeserializeObject<ForgotPasswordResponse>(responseString);
                     }
                     catch (Exception json)
                     {
                         onFailure(3, $"Exception in result parse. {json.Message}");
                         Debug.LogError(json);
                     }
                     if (result == null)
                     {
                         onFailure(4, $"Json parse result is null for {email}");
                         return;
                     }
                     // A response that parses but is not marked sent reports code 0 with the raw
                     // response text. The server's own failure code is not read here.
                     if (result.sent)
                     {
                         onSuccess();
                     }
                     else
                     {
                         onFailure(0, $"Failed for other reason. responseString: {responseString}");
                     }
                 },
                (responseString) =>
                {
                    onFailure(-1, $"RegisterProfile lambda Failed. Response: {responseString}");
                });
        }

        private static bool AttemptRecovery(string folderPath)
        {
            // The recovery method is cast to AutobackupStatus. Only RECOVERABLE_FROM_AUTOBACKUP
            // tries a restore, and the unreliable, unrecoverable or any other value returns false.
            var autobackupStatus = (AccountDataRecoveryTool.AutobackupStatus)AccountDataRecoveryTool.DetermineRecoveryMethod(folderPath);
            LogManager.Trace($"ProfileController.AttemptRecovery: isAutobackupRecoverable {(int)autobackupStatus}");
            bool isRecoverable = false;
            switch (autobackupStatus)
            {
                case AccountDataRecoveryTool.AutobackupStatus.RECOVERABLE_FROM_AUTOBACKUP:
                    {
                        isRecoverable = AccountDataRecoveryTool.SetRecoveryFilesFromBackup(folderPath);

                        break;
                    }
                case AccountDataRecoveryTool.AutobackupStatus.UNRELIABLE_AUTOBACKUP:
                case AccountDataRecoveryTool.AutobackupStatus.UNRECOVERABLE:
                    break;
            }
            return isRecoverable;
        }

        public static void ShowAccountBackup()
        {
            ProfileDialogues.ShowAccountSelectionDialogue((account) =>
            {
                // The chosen account is backed up with "file/save" passed as the save dialog
                // title.
                BackupAccount(account, "file/save");
            });
        }

        public static void BackupAccount(string accountName, string title)
        {
            var path = ProfileDirectory.GetDataServicePathDirectory(accountName);
            var filePath = UserAccountsPersistence.GetFilePath(accountName);

            // Zips the account's data-service directory with an empty list of extra files.
            BackupAccountByPath(path, title, new List<string>());
        }

        public static void BackupAccountByPath(string path, string title, List<string> extraFiles = null)
        {
            var saveFile = AccountDataRecoveryTool.CreateAccountBackupZipFileFromPath(path, extraFiles);
            // The zip is handed to CommonFileController.SaveFile with the extension "zip".
            CommonFileController.SaveFile(saveFile, title, "zip", true);
        }

        public static void UploadBackupAccount(string folderAccountName, UserAccount profileModel)
        {
            // A null or empty folder name returns without creating or uploading anything.
            if (string.IsNullOrEmpty(folderAccountName))
                return;
            var backupFile = AccountDataRecoveryTool.CreateAccountBackupZipFileFromPath(Path.Combine(UserAccountsPersistence.DefaultUsersPath, folderAccountName));
            // The account folder under DefaultUsersPath is zipped and uploaded with the profile's
            // temporary credentials and username. The completion callback is empty.
            AccountDataRecoveryTool.UploadFileToS3(profileModel.TemporaryCredentials, backupFile, profileModel.Username,
                () =>
                {
                });
        }

        public static void ImportAccountToFromLogic(ProfileController profileController, string toPath, string fromPath, Action<string[], string, string[]> onComplete)
        {
            // Importing a database into itself is refused before any connection is touched,
            // reporting SAME_ACCOUNT with empty id and error arrays.
            if (fromPath == toPath)
            {
                var noIds = new string[0];
                onComplete(noIds, ImportFailId.SAME_ACCOUNT, new string[0]);
                return;
            }
            // The active connection is closed before the target database is opened, and reopened
            // on every result path below.
            profileController?.CloseActiveConnection();

            var importDataService = new DataService(toPath);
            // The target is brought to the minimum schema version before the LocalCache wraps it
            // for the import.
            importDataService.UpdateDbToMinVersion();
            var importLocalCache = new LocalCache(importDataService);

            try
            {
                CommonFileController.ImportQuabeRixDb(fromPath,
                   importLocalCache,
                    DiveLogExternalDatabaseUtil.SWCDBImportDiveLogType.LogData,
                    (report) =>
                   {
                       // Success
                       profileController?.OpenActiveConnection();
                       var reportValue = report.IdsImported.ToArray();
                       // Success passes the imported ids with null for both the fail id and the
                       // error list.
                       onComplete(reportValue, null, null);
                   },
                  (report) =>
                  {
                      // Failed
                      profileController?.OpenActiveConnection();
                      var reportValue = report.IdsImported.ToArray();
                      // Failure still passes the ids that were imported, along with IMPORT_ERROR
                      // and the report's errors.
                      onComplete(reportValue, ImportFailId.IMPORT_ERROR, report.Errors.ToArray());
                  },
                  true
                   );
            }
            catch (Exception ex)
            {
                var noIds = new string[0];
                // Here onComplete runs before the connection is reopened, which is the opposite
                // order from the two callbacks.
                onComplete(noIds, ImportFailId.UNKNOWN_ERROR, new string[] { ex.Message });
                profileController?.OpenActiveConnection();
            }

        }

        /// <summary>
        /// No longer a per profile update.  Shared dbupdaterprocessor will need to protect simutaneous access to the process
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        internal static String GetDBUpdateKey(string userName)
        {
            // For the user name "user1", this returns "user1_dbupdateprocess_recover".
            return $"{userName}_dbupdateprocess_recover";
        }

    }
}
