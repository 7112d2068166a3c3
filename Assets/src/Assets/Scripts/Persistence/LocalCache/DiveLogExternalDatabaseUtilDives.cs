/*
 * Moves dives between DataService databases and picks up raw log files from a folder. CopyDive is
 * the shared step: whole-database import and export of chosen dives both go through it, so both
 * write the same shape of data. Import copies one dive per loop pass and awaits after each one,
 * reports progress, and stops early on cancellation. Folder import only fills in log data for
 * dives the database already knows, then reloads them in the cache with a single call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Newtonsoft.Json;

namespace Assets.Scripts.Persistence.LocalCache
{
    public static partial class DiveLogExternalDatabaseUtil
    {
        /// <summary>
        /// Copies every dive of the database file into the active data service; a dive that fails is reported and skipped.
        /// </summary>
        public static async Task<ImportDiveLogLogDataReport> ImportSwcDatabaseAsync(string databasePath, ILocalCache localCache,
            CancellationToken cancelToken, SWCDBImportDiveLogType importType, Action<string, int, int> progress)
        {
            var report = new ImportDiveLogLogDataReport();
            var importedIds = new List<string>();
            var fromDataService = new DataService(databasePath);
            // The active data service must be a DataService; otherwise the cast throws before
            // anything is copied.
            var toDataService = (DataService)localCache.GetActiveDataService();
            try
            {
                var ids = fromDataService.GetAllIds();
                // Cancellation is checked before each dive, so a cancelled import still returns a
                // report listing the dives copied so far.
                for (int i = 0; i < ids.Length && !cancelToken.IsCancellationRequested; i++)
                {
                    // A failing dive does not end the import. Its id goes into Errors and its
                    // exception into Exceptions, added together so their indexes match.
                    try
                    {
                        CopyDive(fromDataService, toDataService, ids[i]);
                        importedIds.Add(ids[i]);
                    }
                    catch (Exception e)
                    {
                        report.Errors.Add(ids[i]);
                        report.Exceptions.Add(e);
                    }
                    // progress gets the id, the zero-based index and the total. For example, ("a",
                    // 0, 3) follows the first of three dives, whether that dive succeeded or
                    // failed.
                    progress?.Invoke(ids[i], i, ids.Length);
                    await new WaitForUpdate();
                }
            }
            finally
            {
                // The source connection is closed whether the loop finishes, is cancelled or
                // throws. IdsImported is set only when no exception escapes.
                fromDataService.CloseConnection();
            }
            report.IdsImported = importedIds.ToArray();
            return report;
        }

        /// <summary>
        /// Stores the raw log files in the folder whose dive is in the local cache but has no log data yet, then calls completeAction.
        /// </summary>
        public static void SearchForAccountPNFFilesOfIdsAndImportIfAvailable(string folderPath, ILocalCache localCache, Action completeAction)
        {
            var dataService = (DataService)localCache.GetActiveDataService();
            // Only ids returned by GetAllHydratedLogIds are accepted, and only when they have no
            // log_data row yet, so existing log data is never replaced here.
            var diveIds = new HashSet<string>(dataService.GetAllHydratedLogIds());
            var importedIds = new List<string>();
            // A missing folder yields no files, yet the reload and completeAction still run.
            foreach (var filePath in Directory.Exists(folderPath) ? Directory.GetFiles(folderPath, "*." + DiveLogUtil.SELECTIVE_LOG_EXTENSION) : new string[0])
            {
                try
                {
                    // The decompressed bytes are stored together with the file name. The log_id of
                    // the resulting row decides whether the file is kept.
                    var logData = LogDataUtil.CreateLogData("sw-pnf", DiveLogUtil.DecompressLogBasedOnFileName(filePath), Path.GetFileName(filePath));
                    if (diveIds.Contains(logData.log_id) && dataService.LogDataTablePersistence.GetLogData(logData.log_id) == null)
                    {
                        dataService.UpsertLogData(logData);
                        importedIds.Add(logData.log_id);
                    }
                }
                catch (Exception e)
                {
                    // A file that cannot be read or parsed is traced and skipped, and the
                    // remaining files still run.
                    LogManager.Trace($"SearchForAccountPNFFilesOfIdsAndImportIfAvailable: {filePath}\n{e}");
                }
            }
            // One reload after the loop covers every stored id, so the cache is refreshed once
            // however many files matched.
            localCache.ReloadDives(importedIds.ToArray(), InvalidateEvent<string>.ChangeSources.Local);
            completeAction?.Invoke();
        }

        internal static void CopyDive(DataService fromDataService, DataService toDataService, string diveId)
        {
            var logData = fromDataService.LogDataTablePersistence.GetLogData(diveId);
            if (logData == null)
            {
                // A dive kept in the older dive log tables comes in as log data holding the whole dive.
                var diveLog = fromDataService.GetDiveLogByIdWithRaw(diveId);
                diveLog.DiveLogSamples = diveLog.DiveLogSamples.ToList();
                // The whole dive is stored as UTF-8 JSON in the sw-clouddb format. It is named
                // after its file name, or after the dive id when the file name is null.
                toDataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diveLog)), diveLog.FileName ?? diveId);
                return;
            }
            // A dive that already has log data keeps its bytes unchanged. Its details are copied
            // separately, and First throws when the source has no details for the id; during
            // import that is caught and counted as a failed dive.
            toDataService.UpsertLogData(logData);
            toDataService.AddOrUpdateDiveLogDetails(fromDataService.GetDiveLogDetailsByIds(new List<string> { diveId }).First());
        }

        /// <summary>
        /// Writes the given dives of the data service into a new database file at databasePath.
        /// </summary>
        public static void ExportDivesAsDatabase(string databasePath, IDataService fromDataService, string[] diveIds)
        {
            // Deleting an existing file first makes every export start from a new, empty database.
            if (File.Exists(databasePath))
                File.Delete(databasePath);

            var toDataService = new DataService(databasePath);
            try
            {
                toDataService.CreateDB();
                // Unlike the import, one failing dive aborts the whole export, although the
                // connection is still closed. The source must be a DataService for the cast to
                // succeed.
                foreach (var diveId in diveIds)
                    CopyDive((DataService)fromDataService, toDataService, diveId);
            }
            finally
            {
                toDataService.CloseConnection();
            }
        }
    }
}
