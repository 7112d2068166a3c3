/*
 * Exports the dive database to a user-chosen .db file in two ways. ExportDataBaseSpike copies a
 * whole database file, while ExportSelectedDivesAsDB builds a new database holding only the
 * selected dives. Both ask for a path with the async save dialog and run DiveSiteTableMigrator on
 * the written file, using the active profile's data path. Both report through caller callbacks.
 * The static path remembers its last save folder under its own key, and the instance path reads
 * the cache, selection and user accounts passed to the constructor.
 */
using System;
using System.Linq;
using System.IO;
using ExtendedCoreParserUtilities;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.TelveTo.TELBETEC.FileBrowser;
using DiveLogModels;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI;
using Assets.Scripts.UI.ViewState;
using CalraTo;
using RalbeVia;
using UnityEngine;

namespace Assets.Scripts.ImportExport
{
    public class DiveDBExporter
    {
        /// <summary>
        /// Key under which FileExportUtil stores the folder of the last database export; it is read
        /// to seed the dialog and updated after each accepted path.
        /// </summary>
        private const string DB_EXPORT_LAST_SAVED_KEY = "DBExportLastSavedPath";
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        private UserAccounts _userProfiles;

        public DiveDBExporter(ILocalCache localCache, SelectionState selectionState, UserAccounts userProfiles)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            _userProfiles = userProfiles;
        }

        /// <summary>
        /// The suggested name is the user name, an underscore and a file-safe form of the current
        /// time. A failed copy or migration calls failedAction inside ProcessDataBaseExport, and
        /// its rethrow lands in the catch below, so cancelledAction also runs.
        /// </summary>
        public static async void ExportDataBaseSpike(string userName, string sourceFilePath, Action<string> completionAction, Action cancelledAction, Action<string> failedAction = null)
        {
            FileChooseResult result = await SWCFileBrowser.SaveFilePanelAsync(
                Path.Combine(FileExportUtil.GetStartingFileExportDirectory(DB_EXPORT_LAST_SAVED_KEY), userName + "_" + DateTime.Now.ToFileSafeDate()),
                new[] { "db" });
            if (result.IsCanceled)
            {
                cancelledAction?.Invoke();
                return;
            }

            try
            {
                FileExportUtil.UpdateStartingFileExportDirectory(DB_EXPORT_LAST_SAVED_KEY, result.Path);
                ProcessDataBaseExport(sourceFilePath, result.Path, completionAction, failedAction);
            }
            catch (Exception e)
            {
                Debug.LogError("Cancelling operation due to " + e.Message);
                cancelledAction?.Invoke();
            }
        }

        /// <summary>
        /// Copies over any existing file at the destination, then migrates the dive site table
        /// inside the copy; completionAction gets the destination path only when both steps
        /// succeed.
        /// </summary>
        private static void ProcessDataBaseExport(string sourceFilePath, string destFilePath, Action<string> completionAction, Action<string> failedAction)
        {
            try
            {
                File.Copy(sourceFilePath, destFilePath, true);
                var siteMigrator = new DiveSiteTableMigrator(ProfileDirectory.GetDataPath(UserAccounts.ActiveProfileName), destFilePath);
                siteMigrator.MigrateDiveSiteTable();
            }
            catch (Exception e)
            {
                Debug.LogError("Error exporting database: " + e.Message);
                failedAction?.Invoke("Error exporting database: " + e.Message); 
                throw e;
            }

            completionAction?.Invoke(destFilePath);
        }

        public async void ExportSelectedDivesAsDB(Action<string> completionAction, Action<string, string> failedAction)
        {
            string directoryPath = PlayerPrefs.GetString(Environment.GetFolderPath(
                Environment.SpecialFolder.Desktop));
            
            // Keeps cached logs whose dive ID is selected; with three matches the suffix becomes
            // "Dives[3]".
            var diveLogs =
                _localCache.GetDiveLogList().Where(log => _selectionState.SelectedDives.Contains(DiveLogSerialNumberUtil.GetDiveID(log))).ToList();
            string fileSuffix = $"Dives[{diveLogs.Count}]";
            var fileName = "QuabeRix (" + _userProfiles.GetLastActiveUser().Username + ") " +
                           fileSuffix + " " +
                           DateTime.Now.ToFileSafeDate();

            try
            {
                var result = await SWCFileBrowser.SaveFilePanelAsync(I2.Loc.ScriptLocalization.file.save,
                    Path.Combine(directoryPath, fileName), new[] { "db" });
                if (result.IsCanceled)
                {
                    return;
                }

                try
                {
                    // The new database is first built as temp.db beside the active database,
                    // migrated, then moved into place; the existing target is deleted first
                    // because File.Move does not overwrite.
                    var tempFilePath = Path.Combine(Path.GetDirectoryName(_localCache.GetActiveDataService().Connection.DatabasePath), "temp.db");
                    DiveLogExternalDatabaseUtil.ExportDivesAsDatabase(tempFilePath, _localCache.GetActiveDataService(), _selectionState.SelectedDives.ToArray());
                    var siteMigrator = new DiveSiteTableMigrator(ProfileDirectory.GetDataPath(UserAccounts.ActiveProfileName), tempFilePath);
                    siteMigrator.MigrateDiveSitesForLogs(diveLogs);

                    if (File.Exists(result.Path))
                    {
                        File.Delete(result.Path);
                    }
                    File.Move(tempFilePath, result.Path);
                }
                catch (Exception e)
                {
                    failedAction?.Invoke(I2.Loc.ScriptLocalization.file.export_unsuccessful, I2.Loc.ScriptLocalization.common.error);
                    LogManager.Trace($"DesktopFileMenuController.ExportSelectedDivesAsDB: Path[{result.Path}]\n{e}", LogManager.LOGLEVEL.Medium);
                    return;
                }
                // Runs only when the inner try succeeds, so callers get either failedAction
                // or completionAction.
                completionAction?.Invoke(result.Path);
            }
            catch (Exception e)
            {
                // Reached by failures outside the inner try, such as the save dialog or the
                // callbacks themselves; these are only logged and no callback fires.
                Debug.LogError("DB Export type 2 failed. Exception:" + e.Message);
                Debug.LogError("Stack trace: " + e.StackTrace);
            }
        }
    }
}
