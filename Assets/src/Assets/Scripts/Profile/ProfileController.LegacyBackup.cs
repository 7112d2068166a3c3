using System;
using CalraTo;
using System.IO;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;

namespace Assets.Scripts.Profile
{
    /// <summary>
    /// Error codes run from -1 (server unreachable) to 4; 0 is the generic failure.
    /// </summary>
    public class ForgotPasswordResponse
    {
        public bool sent;
        //This indicates that there was a timeout when connecting to our server
        public const int SERVER_CANNOT_BE_CONTACTED_ERROR_CODE = -1;
        public const int GENERIC_ERROR_CODE = 0;
        //This indicates that the user has not created an account for the email specified
        public const int USER_DOES_NOT_EXIST_ERROR_CODE = 1;
        //This indicates that the user account exists but there was an fatal error when sync tried to send a verification email
        public const int VERIFICATION_EMAIL_COULD_NOT_BE_SENT_ERROR_CODE = 2;
        public const int EXCEPTION_PARSING_JSON = 3;
        public const int RESULT_NULL_AFTER_PARSING_JSON = 4;
    }

    public static class LegacyBackupUtil
    {
        /// <summary>
        /// The result is "dive_data_backup.db".
        /// </summary>
        public static string BackupDatabaseName =>
            "dive_data.db".Replace(".db", DATABASE_BACKUP_SUFFIX);
        private const int UserDatabaseAutoBackupDays = 7;
        public const string DATABASE_BACKUP_SUFFIX = "_backup.db";
        
        public static string GetDatabaseBackupName(string fileNamePath)
        {
            // Replaces every ".db" in the whole path, folders included, not just the extension.
            return fileNamePath.Replace(".db", DATABASE_BACKUP_SUFFIX);
        }
        
        public static void AutoBackUp(string pathToDatabase)
        {
            if (SQLLiteUtil.CorruptionCheck(pathToDatabase).Info != "ok")
            {
                LogManager.Trace($"ProfileController.AutoBackUp: There is an issue do not backup");
                return;
            }
            
            LogManager.Trace($"ProfileController.AutoBackUp: Backing up {pathToDatabase}");
            try
            {
                string fileName = GetDatabaseBackupName(pathToDatabase);
                
                // FileInfo works on a missing file too; the File.Exists check below guards the use
                // of its times and length.
                FileInfo backupFileInfo = new FileInfo(fileName);
                //If it is copied it's last write time might be a different time from when it was created. As such want to use the most recent time to determine when to auto backup.
                DateTime lastTouched = backupFileInfo.CreationTime > backupFileInfo.LastWriteTime ? backupFileInfo.CreationTime : backupFileInfo.LastWriteTime;
                // The backup is kept only if it is under 7 days old and over 100 bytes. A tiny
                // file is copied over even when recent.
                if (File.Exists(fileName) && (DateTime.Now - lastTouched).TotalDays < UserDatabaseAutoBackupDays && backupFileInfo.Length > 100)
                {
                    return;
                }
                
                // Overwrite is on; unlike the rolling backup, no timestamps are reset after the
                // copy.
                File.Copy(pathToDatabase, fileName, true); 
            }
            catch (Exception e)
            {
                LogManager.Trace($"ProfileController.AutoBackUp: Error [{e}]");
            }
        }
    }

    public partial class ProfileController
    {
        /// <summary>
        /// Activates the account with no one to tell: an empty name closes the active database.
        /// </summary>
        public void SetActiveAccount(string accountName)
        {
            SetActiveAccount(accountName, account => { }, (code, reason) => { });
        }
    }
}
