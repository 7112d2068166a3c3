#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Utility;
using CalraTo;

namespace Assets.Scripts.Profile
{
    public static class DatabaseBackupUtil
    {
        public static List<int> DefaultBackupIntervalsInDays = new List<int> {5,15,30};
        //dive_data_{interval}days.db 
        private const string BACKUP_NAME_FORMAT = "{0}_{1}days{2}";
        private const string BACKUP_LIST_FORMAT = "FILE {0}    DATE[{1}]    STATUS[{2}]";

        /// <summary>
        /// Creates rolling database backups at specified intervals.
        /// </summary>
        /// <returns> A boolean indicating if the backup has been created</returns>
        public static bool PerformRollingBackup(string pathToDatabase, List<int> backupIntervalsInDays)
        {
            // Any legacy "_backup.db" copy is moved into the shortest-interval slot first, so the
            // age check below sees it and the rotation can push it onward.
            MigrateV1AutoBackup(pathToDatabase, backupIntervalsInDays);
            // Sorts the caller's list in place, so the caller's list comes back sorted. Index 0
            // must be the shortest interval; an empty list throws here.
            backupIntervalsInDays.Sort();
            var shortestInterval = backupIntervalsInDays[0];
            var shortestIntervalBackupPath = GetBackupFilePath(pathToDatabase, shortestInterval);
            // A corrupt database is never copied, so a bad file cannot push the healthy backups
            // down the rotation.
            if (IsCorrupt(pathToDatabase))
            {
                LogManager.Trace("RollingBackup: Database is not healthy; skipping backup.");
                return false;
            }

            // Rotation runs at most once per shortest interval. With {5,15,30}, a 3-day-old 5-day
            // backup means nothing moves.
            if (IsToYoungToBackup(shortestIntervalBackupPath, shortestInterval))
            {
                LogManager.Trace($"RollingBackup: Existing backup for {shortestInterval} days is not old enough.");
                return false;
            }

            // Reaching here means the database passed the check and no recent shortest-interval
            // backup exists.
            DoRollingBackup(pathToDatabase, shortestIntervalBackupPath, backupIntervalsInDays, shortestInterval);
            return true;
        }
        
        /// <summary>
        /// Checks if a database is corrupted
        /// </summary>
        /// <returns> Returns true if corrupted otherwise false</returns>
        private static bool IsCorrupt(string pathToDatabase)
        {
            var corruptionCheck = SQLLiteUtil.CorruptionCheck(pathToDatabase);
            // SQLite's integrity check reports the single word "ok" for a healthy file; any other
            // text counts as corrupt.
            if (corruptionCheck.Info != "ok")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if the backup is too recent.
        /// Ideally we want to do the backup only once in X days. This method determines if we have to make that backup.
        /// </summary>
        private static bool IsToYoungToBackup(string shortestIntervalBackupPath, int shortestInterval)
        {
            // With no backup yet, the backup is due right away.
            if (!File.Exists(shortestIntervalBackupPath)) return false;
            
            var fileInfo = new FileInfo(shortestIntervalBackupPath);
            //If it is copied it's last write time might be a different time from when it was created. Let's use the most recent time to determine intervals.
            var lastTouch = fileInfo.CreationTime > fileInfo.LastWriteTime ? fileInfo.CreationTime : fileInfo.LastWriteTime;
            
            // TotalDays is fractional, so 4.9 days against a 5-day interval is still too young.
            return (DateTime.Now - lastTouch).TotalDays < shortestInterval;
        }

        /// <summary>
        /// Deletes the oldest backup and copies each backup to the next superior long interval backup. Finally it writes our new backup.
        /// e.g. daily interval: you want to delete the oldest backup, then replace a weekly with a daily, a monthly with a weekly, then finally put the new daily backup in its place. 
        /// </summary>
        private static void DoRollingBackup(string pathToDatabase, string shortestIntervalBackupPath, List<int> backupIntervalsInDays, int shortestInterval)
        {
            try
            {
                // Walks from the longest slot down to the shortest, so each file moves up before
                // the slot below it is emptied. With {5,15,30}: 15→30, then 5→15, then a new 5.
                for (int i = backupIntervalsInDays.Count-1; i > 0; i--)
                {
                    var interval = backupIntervalsInDays[i-1];
                    var superiorInterval = backupIntervalsInDays[i];
                    var backupFilePath = GetBackupFilePath(pathToDatabase, interval);
                    var superiorBackupPath = GetBackupFilePath(pathToDatabase, superiorInterval);
                    
                    // File.Move will not overwrite, so the target is deleted first. This drops the
                    // oldest copy.
                    if (File.Exists(superiorBackupPath))
                    {
                        File.Delete(superiorBackupPath);
                    }

                    if (File.Exists(backupFilePath))
                    {
                        File.Move(backupFilePath, superiorBackupPath);
                    }
                }
                LogManager.Trace($"RollingBackup: Creating new backup for interval: {shortestInterval} days.");
                // The shortest slot is free after the moves, but overwrite stays on in case a move
                // failed.
                File.Copy(pathToDatabase, shortestIntervalBackupPath, true);                    
                // Both times are stamped so IsToYoungToBackup measures age from this copy, not
                // from the source file's times.
                File.SetCreationTime(shortestIntervalBackupPath, DateTime.Now);
                File.SetLastWriteTime(shortestIntervalBackupPath, DateTime.Now);
            }
            catch (Exception e)
            {
                // A failure part way through can leave a slot empty. It is only logged; the caller
                // already gets true.
                LogManager.Trace($"RollingBackup: Error occurred - {e}");
            }
        }
        
        private static string GetBackupFilePath(string pathToDatabase, int interval)
        {
            return GetBackupFilePathByFolderPath( Path.GetDirectoryName(pathToDatabase) ?? string.Empty, interval);
        }

        private static string GetBackupFilePathByFolderPath(string folderPath, int interval)
        {
            // Gives names like "dive_data_5days.db", whatever the live database file is called.
            var backupName = string.Format(BACKUP_NAME_FORMAT, "dive_data", interval, ".db");
            return Path.Combine(folderPath, backupName);
        }

        /// <summary>
        /// Lists only the backups that exist, each with its corruption status. Missing slots are
        /// left out, so the list may be shorter than the interval list.
        /// </summary>
        public static List<string> CreateBackupInfoList(string pathToDatabase, List<int> backupIntervalsInDays)
        {
            var backupInfos = new List<string>();

            for (int i = 0; i < backupIntervalsInDays.Count; i++)
            {
                var backupPath = GetBackupFilePath(pathToDatabase, backupIntervalsInDays[i]);
                if (File.Exists(backupPath))
                {
                    var corrupt = IsCorrupt(backupPath);
                    var backupInfo = string.Format(BACKUP_LIST_FORMAT, Path.GetFileName(backupPath),
                        UnitFormatter.FormatDateTimeString(File.GetCreationTime(backupPath), Settings.TimeFormat, Settings.DateFormat), corrupt ? "Corrupt" : "OK");
                    backupInfos.Add(backupInfo);
                }
            }

            return backupInfos;
        }

        /// <summary>
        /// Attempts to return healthy backups. It skips the shortest interval and starts with the next one. If that backup is corrupted, other backups will be tried.
        /// </summary>
        public static string GetUseableBackupPath(string pathToDatabase, List<int> backupIntervalsInDays)
        {
            return GetUseableBackupPathByFolderPath(Path.GetDirectoryName(pathToDatabase), backupIntervalsInDays);
        }

        /// <summary>
        /// Attempts to return healthy backups. It skips the shortest interval and starts with the next one. If that backup is corrupted, other backups will be tried.
        /// </summary>
        public static string GetUseableBackupPathByFolderPath(string folderPath, List<int> backupIntervalsInDays)
        {
            // Starts at index 1, so the shortest-interval backup is never offered. The order
            // follows the list as given; PerformRollingBackup sorts it in place.
            for (int i = 1; i < backupIntervalsInDays.Count; i++)
            {
                var backupPath = GetBackupFilePathByFolderPath(folderPath, backupIntervalsInDays[i]);
                if (File.Exists(backupPath) && !IsCorrupt(backupPath))
                {
                    return backupPath;
                }
            }

            // An empty string means no usable backup was found, not an error.
            return string.Empty;
        }

        /// <summary>
        /// This method is for backwards compatibility. In old versions the database was backed up with a specific prefix added.
        /// This migrates the v1 backup to today's backup standard, so it can be used in the recovery window. That way, users don't have to search for backups. 
        /// </summary>
        private static void MigrateV1AutoBackup(string pathToDatabase, List<int> backupIntervalsInDays)
        {
            var idealV2BackupLocation = LegacyBackupUtil.GetDatabaseBackupName(pathToDatabase);
            // Despite the name, this is the legacy "_backup.db" path from LegacyBackupUtil.
            if (!File.Exists(idealV2BackupLocation)) return;

            // The shortest slot is cleared, so the legacy copy takes precedence over an existing
            // shortest backup.
            var v1Backup = GetBackupFilePath(pathToDatabase, backupIntervalsInDays[0]);
            if (File.Exists(v1Backup))
            {
                File.Delete(v1Backup);
            }
            File.Move(idealV2BackupLocation, v1Backup);
        }
    }
}
