using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.UDDF.UDDFFormatting;
using Assets.Scripts.Extensions;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Newtonsoft.Json;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// Stores dives from files or from memory in the active user's database and gives their ids.
    /// </summary>
    public static class ImportDiveUtil
    {
        public class ImportReport
        {
            public List<string> ImportedIds { get; } = new List<string>();
        }

        public static void ImportMemoryDiveLog(ILocalCache localCache, DiveLog diveLog)
        {
            ImportDiveLog(localCache.GetActiveDataService(), diveLog);
        }

        /// <summary>
        /// Stores a whole dive (as from the cloud or a JSON file) as "sw-clouddb" log data and gives its id.
        /// </summary>
        public static string ImportDiveLog(IDataService dataService, DiveLog diveLog)
        {
            return ((DataService)dataService).UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diveLog)), diveLog.FileName ?? diveLog.GetDiveID());
        }

        public static string[] ImportSwLogFile(ILocalCache localCache, string filePath)
        {
            var dataService = (DataService)localCache.GetActiveDataService();
            var bytes = DiveLogUtil.DecompressLogBasedOnFileName(filePath);
            var fileName = Path.GetFileName(filePath);
            if (Path.GetExtension(filePath) == "." + DiveLogUtil.SELECTIVE_LOG_EXTENSION)
                return new[] { dataService.UpsertLogData("sw-pnf", bytes, fileName) };

            // A memory dump holds several dives: each is stored under its own id.
            return DiveLogUtil.ParseDiveLogFileBasedOnFilename(filePath).Select(diveLog =>
            {
                var logData = LogDataUtil.CreateLogData("sw-predator", bytes, fileName);
                logData.log_id = diveLog.GetDiveID();
                return dataService.UpsertLogData(logData);
            }).ToArray();
        }

        /// <summary>
        /// Stores whole dives (as from the cloud) as "sw-clouddb" log data and gives the ids written, reporting each one to progress.
        /// </summary>
        public static Task<string[]> ImportDiveLogsAsync(IDataService dataService, DiveLog[] diveLogs, Action<int, int, DiveLog> progress = null)
        {
            return Task.Run(() => diveLogs.Select((diveLog, i) =>
            {
                var id = ImportDiveLog(dataService, diveLog);
                progress?.Invoke(i + 1, diveLogs.Length, diveLog);
                return id;
            }).ToArray());
        }

        public static string[] ImportUDDF(ILocalCache localCache, string filePath, ImportReport report)
        {
            var dataService = (DataService)localCache.GetActiveDataService();
            // Each dive of the file is stored as its own log.
            var ids = UDDFFormatSplitter.Split(File.ReadAllText(filePath))
                .Select(dive => dataService.UpsertLogData(LogDataUddfFormatHandler.FORMAT_NAME, dive, Path.GetFileName(filePath))).ToArray();
            report.ImportedIds.AddRange(ids);
            return ids;
        }
    }
}
