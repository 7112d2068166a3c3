using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Amazon.SecurityToken.Model;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Sync.SyncV3;
using CalraTo;
using ICSharpCode.SharpZipLib.Zip;
using RalbeVia;
using Sre.AppSyncLite;
using UnityEngine;

namespace Assets.Scripts.Profile
{
    /// <summary>
    /// Keeps an account's data usable: restores the database from the rolling backups, marks up
    /// missing sync metadata, keeps a damaged account as a corrupt copy, and zips or uploads an
    /// account's folder.
    /// </summary>
    public static class AccountDataRecoveryTool
    {
        public enum AutobackupStatus
        {
            UNRECOVERABLE = 0,
            RECOVERABLE_FROM_AUTOBACKUP = 1,
            UNRELIABLE_AUTOBACKUP = 2,
        }

        /// <summary>
        /// Recoverable when a healthy rolling backup stands in the folder, unreliable when only
        /// damaged ones do, unrecoverable when there is none.
        /// </summary>
        public static int DetermineRecoveryMethod(string folderPath)
        {
            if (!string.IsNullOrEmpty(DatabaseBackupUtil.GetUseableBackupPathByFolderPath(folderPath, DatabaseBackupUtil.DefaultBackupIntervalsInDays)))
            {
                return (int)AutobackupStatus.RECOVERABLE_FROM_AUTOBACKUP;
            }
            bool anyBackup = Directory.Exists(folderPath) && Directory.GetFiles(folderPath, ProfileDirectory.DATABASE_NAME + "_*days" + ProfileDirectory.DB_EXT).Any();
            return (int)(anyBackup ? AutobackupStatus.UNRELIABLE_AUTOBACKUP : AutobackupStatus.UNRECOVERABLE);
        }

        /// <summary>
        /// Puts the healthy backup in place of the database; the damaged database is kept beside
        /// it with the corrupt suffix.
        /// </summary>
        public static bool SetRecoveryFilesFromBackup(string folderPath)
        {
            var backupPath = DatabaseBackupUtil.GetUseableBackupPathByFolderPath(folderPath, DatabaseBackupUtil.DefaultBackupIntervalsInDays);
            if (string.IsNullOrEmpty(backupPath))
            {
                return false;
            }
            try
            {
                var databasePath = Path.Combine(folderPath, ProfileDirectory.DATABASE_FILE_NAME);
                if (File.Exists(databasePath))
                {
                    File.Copy(databasePath, databasePath.Replace(ProfileDirectory.DB_EXT, ProfileDirectory.DATABASE_CORRUPT_SUFFIX), true);
                }
                File.Copy(backupPath, databasePath, true);
                File.Delete(Path.Combine(folderPath, ProfileDirectory.DATABASE_NAME + ProfileDirectory.DB_JOURNAL_EXT));
                return true;
            }
            catch (Exception ex)
            {
                LogManager.Trace($"AccountDataRecoveryTool.SetRecoveryFilesFromBackup: {ex}", LogManager.LOGLEVEL.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Every local dive gets a dive-log sync meta if it has none, so the next sync sends it.
        /// </summary>
        public static void ValidateAndFixSyncIssues(DataService dataService)
        {
            var known = new HashSet<string>(dataService.GetDiveLogSyncMetadataSince(DateTime.MinValue).Select(x => x.Id));
            foreach (var id in dataService.GetAllIds().Where(id => !known.Contains(id)))
            {
                dataService.AddOrUpdateDiveLogSyncMetadata(NewMeta(dataService, id));
            }
        }

        /// <summary>
        /// Every local dive gets a details sync meta if it has none, so its details can be linked
        /// and sent.
        /// </summary>
        public static void PrepareDatabaseFixupsForNonCriticalIssues(DataService dataService)
        {
            var ids = dataService.GetAllIds().ToList();
            var known = new HashSet<string>(dataService.GetDiveLogDetailsSyncMetadata(ids).Where(x => x != null).Select(x => x.Id));
            foreach (var id in ids.Where(id => !known.Contains(id)))
            {
                dataService.AddOrUpdateDiveLogDetailsSyncMetadata(NewMeta(dataService, id));
            }
        }

        private static SyncV3Metadata NewMeta(DataService dataService, string id)
        {
            var now = dataService.GetDateTime();
            return new SyncV3Metadata { Id = id, CreatedDevice = UserAccount.UniqueDeviceId, LastModifiedDevice = UserAccount.UniqueDeviceId, CreatedTime = now, LastModifiedServerTime = now };
        }

        /// <summary>
        /// Dives that failed to load are noted in the account's corruption file.
        /// </summary>
        public static void ProcessErrorDives(LoadDivesReport report, DataService dataService)
        {
            var accountName = UserAccountsPersistence.ActiveUser;
            if (string.IsNullOrEmpty(accountName) || report.FailedIds.Length == 0)
            {
                return;
            }
            UserAccountFunctions.WriteCorruptionFile(accountName, $"Dives that failed to load [{report.FailedCount}]: {string.Join(", ", report.FailedIds)}");
        }

        /// <summary>
        /// Makes a damaged database readable enough to import from: rebuilds its indexes and
        /// repacks it. A failure is logged and the file is left as it was.
        /// </summary>
        public static void CriticalDatabaseFixup(string databasePath)
        {
            try
            {
                using (var connection = new Assets.Scripts.Persistence.SQLiteConnection(databasePath))
                {
                    connection.Execute("REINDEX");
                    connection.Execute("VACUUM");
                }
            }
            catch (Exception ex)
            {
                LogManager.Trace($"AccountDataRecoveryTool.CriticalDatabaseFixup: {ex}", LogManager.LOGLEVEL.ERROR);
            }
        }

        /// <summary>
        /// Copies every dive of the database at fromPath into a new database at toPath without
        /// any dialog; a dive that fails is reported and skipped, and updateAction gets (done, total).
        /// </summary>
        public static async Task<DiveLogExternalDatabaseUtil.ImportDiveLogLogDataReport> DiscreetImportDatabase(string fromPath, string toPath, Action<int, int> updateAction)
        {
            var report = new DiveLogExternalDatabaseUtil.ImportDiveLogLogDataReport();
            var importedIds = new List<string>();
            var fromDataService = new DataService(fromPath);
            var toDataService = new DataService(toPath);
            try
            {
                toDataService.CreateDB();
                var ids = fromDataService.GetAllIds();
                for (int i = 0; i < ids.Length; i++)
                {
                    try
                    {
                        DiveLogExternalDatabaseUtil.CopyDive(fromDataService, toDataService, ids[i]);
                        importedIds.Add(ids[i]);
                    }
                    catch (Exception e)
                    {
                        report.Errors.Add(ids[i]);
                        report.Exceptions.Add(e);
                    }
                    updateAction?.Invoke(i + 1, ids.Length);
                    await Task.Yield();
                }
            }
            finally
            {
                fromDataService.CloseConnection();
                toDataService.CloseConnection();
            }
            report.IdsImported = importedIds.ToArray();
            return report;
        }

        /// <summary>
        /// A copy of the account, marked corrupt, that keeps the damaged database while the
        /// account itself is repaired.
        /// </summary>
        public static UserAccount CreateCorruptbackupAccount(UserAccount account)
        {
            var name = account.Username + UserAccountsPersistence.USER_ACCOUNT_FILE_CORRUPT_SUFFIX;
            var corrupt = UserAccounts.CreateNewUserAccount(name, account.Config.DisplayName + UserAccountsPersistence.USER_ACCOUNT_DISPLAYNAME_CORRUPT_SUFFIX, string.Empty);
            corrupt.Config.IsCorruptAccount = true;
            corrupt.Config.Save();
            if (File.Exists(account.Config.DatabaseFilePath))
            {
                File.Copy(account.Config.DatabaseFilePath, corrupt.Config.DatabaseFilePath, true);
            }
            return corrupt;
        }

        /// <summary>
        /// Code 0 when the account's database passes the integrity check, else 1 with the check's
        /// answer.
        /// </summary>
        public static void ValidateAccount(UserAccount account, Action<int, string> onValidated)
        {
            var check = SQLLiteUtil.CorruptionCheck(account.Config.DatabaseFilePath);
            onValidated?.Invoke(check.Info == "ok" ? 0 : 1, check.Info);
        }

        /// <summary>
        /// Zips the account folder (and the extra files) into the temporary folder; returns the
        /// zip's path.
        /// </summary>
        public static string CreateAccountBackupZipFileFromPath(string folderPath, List<string> extraFiles = null)
        {
            var zipPath = Path.Combine(Application.temporaryCachePath, $"{Path.GetFileName(folderPath.TrimEnd(Path.DirectorySeparatorChar))}_backup_{DateTime.Now:yyyyMMdd_HHmmss}.zip");
            using (var zip = ZipFile.Create(zipPath))
            {
                zip.BeginUpdate();
                foreach (var file in Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories))
                {
                    zip.Add(file, Path.GetRelativePath(folderPath, file));
                }
                foreach (var file in extraFiles ?? new List<string>())
                {
                    if (File.Exists(file)) zip.Add(file, Path.GetFileName(file));
                }
                zip.CommitUpdate();
            }
            return zipPath;
        }

        public static string CreateZipFileFromFolder(string folderPath, string zipFileName, string outputFolder)
        {
            Directory.CreateDirectory(outputFolder);
            var zipPath = Path.Combine(outputFolder, zipFileName);
            new FastZip().CreateZip(zipPath, folderPath, true, null);
            return zipPath;
        }

        /// <summary>
        /// Puts the file in the user's backup store, signed with the temporary credentials;
        /// onComplete runs when the upload has ended, whether it worked or not.
        /// </summary>
        public static async void UploadFileToS3(Credentials credentials, string filePath, string userName, Action onComplete)
        {
            try
            {
                var url = CloudEndpoints.Resolve(CloudEndpoints.BACKUP_URL) + "/" + Uri.EscapeDataString(userName) + "/" + Path.GetFileName(filePath);
                var bytes = File.ReadAllBytes(filePath);
                var headers = IAMV4Signer.ComputeYourWantedAuthorizationHeaders(new Dictionary<string, string> { { "X-Amz-Security-Token", credentials.SessionToken } },
                    credentials.AccessKeyId, credentials.SecretAccessKey, "PUT", url, string.Empty);
                using (var client = new HttpClient())
                using (var request = new HttpRequestMessage(HttpMethod.Put, url) { Content = new ByteArrayContent(bytes) })
                {
                    foreach (var header in headers) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    var answer = await client.SendAsync(request);
                    LogManager.Trace($"AccountDataRecoveryTool.UploadFileToS3: {(int)answer.StatusCode} {filePath}");
                }
            }
            catch (Exception ex)
            {
                LogManager.Trace($"AccountDataRecoveryTool.UploadFileToS3: {ex}", LogManager.LOGLEVEL.ERROR);
            }
            onComplete?.Invoke();
        }
    }
}
