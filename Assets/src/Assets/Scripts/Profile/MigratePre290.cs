/*
 * Converts a user's existing local database into log data after login. MigrateToLogDataAndPrompt
 * clears the cache, saves the auto-sync setting in PlayerPrefs and queues a high-priority update
 * prompt. Accepting the prompt runs StartMigrationUpdate, which stores a per-user ".orig" backup
 * path and calls MigrateImportDb. MigrateImportDb moves the live database file to that path, opens
 * a fresh database at the old path and imports the moved file into it. On success the backup is
 * compressed and deleted, PNF files from the same folder are imported, and the saved flags and
 * keys are cleared; import errors go to MigrationBadDatabaseProcess.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Sync;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Utility;
using I2.Loc;
using SQLite;
using UnityEngine;

namespace Assets.Scripts.Profile
{
    public static class MigratePre290
    {
		private const string TEMP_PREF_SYNC_SETTING = "TempAutoSyncSettings";

		public static void MigrateImportDb(IDataService dataService, ILocalCache localCache, string backupFromImportPath, Action completeAction, Action<DiveLogExternalDatabaseUtil.ImportDiveLogLogDataReport> errorAction)
		{
			string fromPath = backupFromImportPath;

			//backup existing database
			string databasePath = dataService.Connection.DatabasePath;
			// The destination is the caller's backup path, so the live file is renamed rather than
			// copied; the two-argument File.Move throws if that file already exists.
			string toPath = fromPath;

			// Both connections are closed first so the database file is not held open while it is
			// moved.
			localCache.GetActiveDataService().Connection.Close();
			dataService.CloseConnection();
			File.Move(databasePath, toPath);

			// A new DataService at the original path starts a database brought to the minimum
			// schema version, which the import then fills.
			dataService = new DataService(databasePath);
			dataService.UpdateDbToMinVersion();

			CommonFileController.ImportQuabeRixDb(
				fromPath,
				localCache,
				DiveLogExternalDatabaseUtil.SWCDBImportDiveLogType.LogData,
				ids =>
				{
					SQLLiteUtil.CreateCompressedBackup(
						backupFromImportPath);

					// Once the compressed backup exists, the uncompressed moved file is removed.
					if (File.Exists(backupFromImportPath))
					{
						File.Delete(backupFromImportPath);
					}

					//after the import is complete, attempt to import the pnf files similar to the user to preserve deco
					DiveLogExternalDatabaseUtil.SearchForAccountPNFFilesOfIdsAndImportIfAvailable(
						Path.GetFullPath(Path.GetDirectoryName(backupFromImportPath))
						, localCache
						, completeAction);

				},
				errorAction, false);
		}

		/// <summary>
		/// This method is called after a user logs in but before any syncing.
		/// Clears the cache, remembers the auto sync setting and queues the migration update prompt.
		/// </summary>
		internal static void MigrateToLogDataAndPrompt(ILocalCache localCache, RalbeVia.UserAccount profile, ProfileController profileController)
		{
			var userName = profile.Username;
			var dataService = (DataService)localCache.GetActiveDataService();

			//remove cache to prepare for the imported cache
			((LocalCache)localCache).ClearCache();

			var lastSyncMode = Settings.IsAutoSyncEnabled;
			UserSyncPersistentState.SetSyncChangeCount(profile, 0);

			// Only the first call saves the setting and sets IsMigrating, so repeated calls before
			// completion keep the value saved first.
			if (!PlayerPrefs.HasKey(TEMP_PREF_SYNC_SETTING))
			{
				PlayerPrefs.SetInt(TEMP_PREF_SYNC_SETTING, lastSyncMode ? 1 : 0);
				Settings.IsMigrating = true;
			}

			profileController.SetProfileSwitching(false);
			DialogManagerTool.Add(
				() =>
				{
					ShowMigrationUpdatePrompt(dataService, localCache, userName, profileController, lastSyncMode, TEMP_PREF_SYNC_SETTING);
				}, DialogManagerTool.QueuePriority.High);
		}

		internal static bool IsThereDataToMigrate(IDataService dataService)
		{
			// True when the dive_logs table has at least one row.
			return dataService.Connection.Table<dive_logs>().Count() > 0;
		}

		private static bool ShowMigrationUpdatePrompt(IDataService dataService, ILocalCache localCache, string userName, ProfileController profileController, bool lastSyncMode, string TEMP_PREF_SYNC_SETTING)
		{
			CommonFileDialogues.ShowUpdatePrompt(
				() =>
				{
					lastSyncMode = StartMigrationUpdate(dataService, localCache, userName, profileController, lastSyncMode, TEMP_PREF_SYNC_SETTING);
				});

			// The callback's assignment changes only the captured variable, so this returns the
			// passed value unless the callback runs before ShowUpdatePrompt returns.
			return lastSyncMode;
		}

		private static bool StartMigrationUpdate(IDataService dataService, ILocalCache localCache, string userName, ProfileController profileController, bool lastSyncMode, string TEMP_PREF_SYNC_SETTING)
		{
			var backupPathKey = UserAccountUtils.GetDBUpdateKey(userName);
			var databasePath = dataService.Connection.DatabasePath;
			var backupPath = dataService.Connection.DatabasePath + ".orig";
			PlayerPrefs.SetString(backupPathKey, backupPath);
			// Checked before the move so the catch block restores only a backup created by this
			// attempt.
			var backupExisted = File.Exists(backupPath);

			try
			{
				MigrateImportDb(dataService, localCache, backupPath,
					() =>
					{
						// On completion the saved sync setting is read back, then the temporary
						// key and the backup-path key are deleted; until then both keys stay set.
						lastSyncMode = PlayerPrefs.GetInt(TEMP_PREF_SYNC_SETTING) != 0;
						Settings.IsMigrating = false;
						PlayerPrefs.DeleteKey(TEMP_PREF_SYNC_SETTING);
						PlayerPrefs.DeleteKey(backupPathKey);
						profileController.SetProfileSwitching(true);
					},
					importReport =>
					{
						// Only the first exception in the report is forwarded; First throws if the
						// list is empty.
						MigrationBadDatabaseProcess(userName, Path.GetDirectoryName(dataService.Connection.DatabasePath), importReport.Exceptions.First(), profileController);
					});
			}
			catch (Exception ex)
			{
				profileController.SetProfileSwitching(true);

				// Rollback replaces the database at the original path with the backup file that
				// this attempt moved there.
				if (!backupExisted && File.Exists(backupPath))
				{
					localCache.GetActiveDataService().Connection.Close();
					File.Delete(databasePath);
					File.Move(backupPath, databasePath);
				}

				CommonFileDialogues.ShowErrorException(string.Empty, ex);
			}

			return lastSyncMode;
		}

		public static void MigrationBadDatabaseProcess(string userName, string folderPath, Exception exception, ProfileController profileController)
		{
			//AND FAILED PNF IMPORT RECOVER
			ProfileDialogues.ShowDataTroublePrompt(() =>
			{
				Task.Run(async () =>
				{
					await new WaitForUpdate();

					var additionalInfo = string.Empty;

					// After the prompt is accepted, the exception is emailed and the account is
					// then backed up under the localized export label.
					EmailUtil.SendExceptionEmail(exception,
						11, additionalInfo);

					await new WaitForUpdate();

					UserAccountUtils.BackupAccount(
						userName,
						ScriptLocalization.support.label_export_account);

					await new WaitForUpdate();
				});
			});
		}
    }
}
