/*
 * Resolves where an account's database file lives by loading the account's profile through
 * UserAccountsPersistence and combining its data directory with a database file name. When the
 * profile cannot be loaded, the helpers fall back to the shared users root and the default
 * database file name. Each helper reloads the profile file on its own, so one path lookup can read
 * the same JSON file more than once.
 */
using System.IO;
using UnityEngine;

namespace RalbeVia
{
    public static class ProfileDirectory
    {
        public const string DATABASE_FILE_NAME = "dive_data.db";
        public const string DATABASE_NAME = "dive_data";
        public const string DATABASE_NAME_LEGACY = "TordefenDesktop";
        public const string DATABASE_BACKUP_SUFFIX = "_backup.db";
        public const string DATABASE_CORRUPT_SUFFIX = "_corrupt.db";
        public const string DB_EXT = ".db";
        public const string DB_EXT_NAME = "db";
        public const string DB_JOURNAL_EXT = ".db-journal";
        /// <summary>
        /// String.Replace swaps every ".db" in the name, so "dive_data.db" becomes
        /// "dive_data_backup.db".
        /// </summary>
        public static string BackupDatabaseName => DATABASE_FILE_NAME.Replace(DB_EXT, DATABASE_BACKUP_SUFFIX);
        /// <summary>
        /// Takes in a filename.db and gets bak file path
        /// </summary>
        /// <param name="fileNamePath"></param>
        /// <returns></returns>
        public static string GetDatabaseBackupName(string fileNamePath) => fileNamePath.Replace(DB_EXT, DATABASE_BACKUP_SUFFIX);

        /// <summary>
        /// Joins the profile's data directory with the profile's own DatabaseFileName. Each of the
        /// two helpers loads the profile separately, so the JSON file is read twice per call.
        /// </summary>
        public static string GetDataServicePathAndCreatePath(string accountName)
        {
            var path = GetDataServicePathDirectory(accountName);
            var dbName = GetActiveDatabaseFileName(accountName);
            return Path.Combine(path, dbName);
        }
        /// <summary>
        /// Unlike GetDataServicePathAndCreatePath, this ignores the profile's DatabaseFileName and
        /// always ends in "dive_data.db".
        /// </summary>
        public static string GetDataServicePath(string accountName)
        {
            var path = GetDataServicePathDirectory(accountName);
            var dbName = DATABASE_FILE_NAME;
            return Path.Combine(path, dbName);
        }
        public static string GetDataServicePathDirectory(string accountName) => GetDataPath(accountName);
        public static void CreateDirectoryIfDoesNotExist(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        internal static string GetActiveDatabaseFileName(string accountName)
        {
            // LoadUserProfile returns null when the file cannot be parsed, and then the default
            // database file name is used.
            var userInfo = UserAccountsPersistence.LoadUserProfile(accountName);
            if (userInfo == null)
            {
                return DATABASE_FILE_NAME;
            }
            // The value comes from the profile's JSON, which CreateNewUser seeds with
            // DATABASE_FILE_NAME.
            return userInfo.DatabaseFileName;
        }

        /// <summary>
        /// On a failed load this returns the users root itself, not an account subfolder. A loaded
        /// profile's DataPath is always the users root joined with its AccountName.
        /// </summary>
        public static string GetDataPath(string accountName)
        {
            var profile = UserAccountsPersistence.LoadUserProfile(accountName);
            if (profile == null)
            {
               return UserAccountsPersistence.DefaultUsersPath;
            }
            return profile.DataPath;
        }
    }
}
