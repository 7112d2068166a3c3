/*
 * Imports an external dive database into the local cache behind a progress dialog, saves a file
 * through a save panel, and copies directory trees. ImportQuabeRixDb shows a locked progress
 * dialog whose cancel action cancels the import token and reloads the user's dives, then hands the
 * work to ImportSwcDatabaseAsync. That method checks the file type, sanitizes a temporary copy,
 * migrates its dive-site table, imports it while updating the progress text, then reloads the
 * imported dives and reports success or errors. HideLoadingBar closes the dialog on each of these
 * exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.ImportExport.Import;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.UI.Helpers;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.TelveTo.TELBETEC.FileBrowser;
using I2.Loc;
using ICSharpCode.SharpZipLib.Zip;
using MaterialUI;
using CalraTo;
using RalbeVia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Assets.Scripts.Persistence.LocalCache.DiveLogExternalDatabaseUtil;

namespace Assets.Scripts.UI {
	public class CommonFileController {
		/// <summary>
		/// With an empty path the dialog is hidden right after being shown and nothing is imported.
		/// </summary>
		public static void ImportQuabeRixDb(string filePath, ILocalCache localCache,
			SWCDBImportDiveLogType swcdbImportType, Action<ImportDiveLogLogDataReport> completeSuccess,
			Action<ImportDiveLogLogDataReport> errorAction, bool dismissable = true) {

			// The same source is cancelled by the dialog's cancel action and observed by the
			// import through its token.
			CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

			// Declared before assignment so the cancel lambda can refer to the dialog it belongs
			// to.
			DialogProgress loadingDialogProgress = null;
			loadingDialogProgress = DialogManager.ShowProgressLinear(ScriptLocalization.file.loading_cloud_dives,
				ScriptLocalization.common.loading, MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false,
				() => {
					cancelTokenSource.Cancel();
					HideLoadingBar(loadingDialogProgress);
					localCache.ReloadDivesForCurrentUser();
				});

			DialogManagerTool.LockDialog(loadingDialogProgress, true);
			if (String.IsNullOrEmpty(filePath)) {
				HideLoadingBar(loadingDialogProgress);
				return;
			}

			ImportSwcDatabaseAsync(
				filePath,
				localCache,
				loadingDialogProgress,
				cancelTokenSource.Token,
				swcdbImportType,
				completeSuccess,
				errorAction);
		}

		/// <summary>
		/// Declared async void, so callers cannot await it; failures inside the try reach
		/// errorAction rather than the caller.
		/// </summary>
		async private static void ImportSwcDatabaseAsync(
			string fromFilePath,
			ILocalCache localCache,
			DialogProgress loadingDialogProgress,
			CancellationToken cancelToken,
			SWCDBImportDiveLogType importDiveLogType,
			Action<ImportDiveLogLogDataReport> completeSuccess,
			Action<ImportDiveLogLogDataReport> errorAction) {

			// The connection is opened on the chosen file only for the type check and is closed on
			// both paths before copying.
			var dataService = new DataService(fromFilePath);
			SQLiteConnection connection = dataService.Connection;
			// The file is checked before copying so a non-Shearwater database hides the progress,
			// shows a dialog and nothing is sanitized or imported.
			if (!TordefenDatabaseDescriminator.IsShearwaterDatabase(connection)) {
				connection.Close();
				HideLoadingBar(loadingDialogProgress);
				CommonFileDialogues.ShowNotATordefenDatabase();
				return;
			}
			connection.Close();

			string tempPath = "";
			try {
				// All later steps work on this copy, so the chosen file itself is not modified.
				tempPath = FileImportSanitizer.CopyFileForSanitizing(fromFilePath);

				FileImportSanitizer.SanitizeQuabeRixDB(tempPath);

				// Cached databases dont have the dive sites migrated
				var profilesDir = ProfileDirectory.GetDataPath(UserAccounts.ActiveProfileName);
				var migrator = new DiveSiteTableMigrator(tempPath, profilesDir);
				migrator.MigrateDiveSiteTable();
				migrator.DestroyOldTable();



				ImportDiveLogLogDataReport report = await DiveLogExternalDatabaseUtil.ImportSwcDatabaseAsync(
					tempPath,
					localCache,
					cancelToken,
					importDiveLogType,
					(diveId, indexCount, totalCount) => {
						// indexCount is zero-based; for example, index 4 of 10 shows "5 of 10" and
						// sets progress to 0.5.
						string message = string.Format(ScriptLocalization.file.f_loading_dive_of_0_1, indexCount + 1,
							totalCount);
						loadingDialogProgress.bodyText.text = message;
						loadingDialogProgress.progressIndicator.SetProgress((indexCount + 1f) / totalCount);
					});
				// We need to wait for the post access actions to finish.
				await new WaitForUpdate();

				// Dives imported before an error are still reloaded so they appear in the cache.
				if (report.Exceptions.Any()) {
					HideLoadingBar(loadingDialogProgress);
					errorAction(report);
					localCache.ReloadDives(report.IdsImported, InvalidateEvent<string>.ChangeSources.Local);
					return;
				}

				localCache.ReloadDives(report.IdsImported, InvalidateEvent<string>.ChangeSources.Local);

				HideLoadingBar(loadingDialogProgress);
				// The temporary copy is deleted only after a fully successful import.
				FileImportSanitizer.RemoveFileIfExisting(tempPath);
				if (completeSuccess != null) completeSuccess(report);
			} catch (Exception e) {
				HideLoadingBar(loadingDialogProgress);
				// Any exception from copying, sanitizing, migrating or importing becomes a single
				// IMPORT_DB_ERROR report wrapping the original exception.
				ImportDiveLogLogDataReport importDiveLogLogDataReport = new ImportDiveLogLogDataReport() {
					Errors = new List<string>() { "IMPORT_DB_ERROR" },
					Exceptions = { new Exception("IMPORT_DB_ERROR", e) }
				};
				errorAction(importDiveLogLogDataReport);
			}
		}

		public static void HideLoadingBar(DialogProgress dialogProgress) {
			// A null or already hidden dialog makes this a no-op, so the cancel, error and success
			// paths can all call it.
			if (dialogProgress == null || !dialogProgress.isActiveAndEnabled) {
				return;
			}
			// The indicator is reset to zero and switched to indeterminate before the dialog
			// hides.
			dialogProgress.progressIndicator.SetProgress(0);
			dialogProgress.progressIndicator.StartIndeterminate();
			dialogProgress.Hide();
		}

		public static async void SaveFile(string fileToSharePath, string title, string extension,
			bool deleteFile = true) {


			title = LocalizeHelper.Get(title, null);

			LogManager.Trace("CommonFileController.SaveFile: Desktop" + "\n" + fileToSharePath);

			// The file name is placed under the last save folder with its extension removed; for
			// example, "dives.zip" becomes "dives" there.
			string defaultName = Path.Combine(global::QuabeRix.Util.FileUtil.LastSavedPath, Path.GetFileName(fileToSharePath));
			var last = defaultName.LastIndexOf('.');
			defaultName = defaultName.Remove(last);

			FileChooseResult result = await SWCFileBrowser.SaveFilePanelAsync(title, defaultName, new[] { extension });
			// Cancelling discards the prepared file when deleteFile is true.
			if (result.IsCanceled) {
				if (deleteFile) {
					File.Delete(fileToSharePath);
				}

				return;
			}

			if (string.IsNullOrEmpty(result.Path)) {
				return;
			}

			// File.Move will not overwrite, so an existing target chosen by the user is deleted
			// first.
			if (File.Exists(result.Path)) {
				File.Delete(result.Path);
			}

			File.Move(fileToSharePath, result.Path);
			DesktopFileMenuController.ShowExportComplete(Path.GetDirectoryName(result.Path));
			// Remembers the folder so the next save panel opens there.
			global::QuabeRix.Util.FileUtil.SetLastSavedPath(Path.GetDirectoryName(result.Path));
		}

		public static void ShowFailedAlert(string message, string title, DialogProgress loadingDialogProgress) {
			HideLoadingBar(loadingDialogProgress);
			DialogManager.ShowAlert(message, null, ScriptLocalization.common.ok, title,
				MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
		}

		/// <summary>
		/// renameFile receives the full target path and returns the path to use. Subdirectories are
		/// copied with default arguments, so renaming and the move fallback apply only to top-level
		/// files.
		/// </summary>
		public static void CopyDirectory(string sourceDirectory, string targetDirectory, Func<string, string> renameFile = null, bool fallbackToMoveFile = false) {
			if (!Directory.Exists(targetDirectory)) {
				Directory.CreateDirectory(targetDirectory);
			}

			// Copy files
			foreach (string file in Directory.GetFiles(sourceDirectory)) {
				string fileName = Path.GetFileName(file);
				string targetPath = Path.Combine(targetDirectory, fileName);
				if (renameFile != null) {
					targetPath = renameFile(targetPath);
				}
				try {
					// Existing target files are overwritten.
					File.Copy(file, targetPath, true);
				} catch (UnauthorizedAccessException shouldExistError) {
					LogManager.Trace($"Failed to copy file: {file}\nFalling back to move file\n{shouldExistError}");
					if (fallbackToMoveFile) {
						try {
							File.Move(file, targetPath);
						} catch (Exception moveError) {
							LogManager.Trace($"Failed to move file: {file}\n{moveError}");
						}
					}
				} catch (Exception ex) {
					LogManager.Trace($"Failed to copy file: {file}\n{ex}");
				}
			}

			// Recursively copy subdirectories
			foreach (string dir in Directory.GetDirectories(sourceDirectory)) {
				string dirName = Path.GetFileName(dir);
				string targetDir = Path.Combine(targetDirectory, dirName);
				CopyDirectory(dir, targetDir);
			}
		}
	}
}
