/*
 * Keeps dive logs in a local SQLite database and keeps their sync metadata in step with every
 * write. A dive lives either as a log_data row, read through LogDataTablePersistence and
 * LogDataDiveLogRetrieval, or as dive_logs and dive_log_records rows, and in both cases it has a
 * dive_details row; reads merge the two sources and look in log_data first. Writing a dive or its
 * details also writes SyncV3 metadata rows (per dive, per details, and delete tombstones) stamped
 * with UtcNow and the device identifier; the ...SyncMetadataSince methods read them back for sync.
 * Schema and record patching go through DataServicePatcher, LogDataRecordPatcher and
 * DiveLogDetailsPatcher, both at startup and while dives load. The connection comes either from a
 * file path or from a shared reference whose reopen event rebuilds the log_data helpers.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.DiveLogs.Utils;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.Extensions;
using Assets.Scripts.Persistence.LocalCache.Extensions;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Sync.SyncV3;
using Assets.Scripts.UI.Helpers;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Neptune.NSQLLite;
using CalraTo;
using UnityEngine;
using Svelto.Tasks;
using SQLiteException = SQLite.SQLiteException;
using StoredDiveComputer = Assets.Scripts.Persistence.LocalCache.Schema.StoredDiveComputer;
using CustomDiveComputer = Assets.Scripts.Persistence.LocalCache.Schema.CustomDiveComputer;

namespace Assets.Scripts.Persistence.LocalCache
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Serves the data, sync and progress interfaces from one connection, so reads, writes and
    /// metadata updates made through any of them land in the same database.
    /// </summary>
    public class DataService : IDataService, ISyncDataService, IProgressProvider
    {
        /// <summary>
        /// DatabaseNeedsUpdating compares the highest stored DbVersion with this value. A stored
        /// version that differs from it and is above zero counts as outdated.
        /// </summary>
        public static uint CURRENT_DB_VERSION = 12;
        /// <summary>
        /// Passed to CustomDiveComputerService when that service is first created.
        /// </summary>
        public static uint CURRENT_CUSTOM_COMPUTER_VERSION = 1;

        public const string PRAGMA_TEMP_STORE_STATEMENT = "temp_store";
        public const int PRAGMA_TEMP_STORE_OPTION_ANY = 0;
        public const int PRAGMA_TEMP_STORE_OPTION_DISK = 1;
        public const int PRAGMA_TEMP_STORE_OPTION_MEMORY = 2;

        /// <summary>
        /// When true, OnProgress raises Progress at once instead of first awaiting WaitForUpdate.
        /// </summary>
        public bool SkipWaitForUpdate = false;
        private readonly DataServicePatcher _dataServicePatcher = new DataServicePatcher();

        /// <summary>
        /// Set only by the path constructor. Connection uses it only when no connection reference
        /// is present, or when the reference holds no connection.
        /// </summary>
        private SQLiteConnection _connection;
        private string _dbPath;

        /// <summary>
        /// Runs the AddOrUpdateDiveLogsTask coroutine that AddOrUpdateDiveLogs starts.
        /// </summary>
        private readonly TaskRunner _taskRunner = TaskRunner.Instance;
        /// <summary>
        /// Batch size for id lists sent to SQLite, matching SQLite's usual cap on bound variables
        /// in one statement. For example, 2500 ids become batches of 999, 999 and 502.
        /// </summary>
        private readonly int SQLITE_LIMIT_VARIABLE_NUMBER = 999;

        /// <summary>
        /// Holds only the source of the most recent GetDiveLogsAsync call, because each call
        /// overwrites it; CloseConnection cancels it so that load stops at its next check.
        /// </summary>
        private CancellationTokenSource _loadAllDivesCancellationTokenSource;
        private LogDataTablePersistence _logDataTablePersistence;
        private LogDataDiveLogRetrieval _logDataDiveLogs;
        private global::QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference _activeConnectionReference;

        /// <summary>
        /// BatchAndUpdateDiveLogsToMinVersion splits dives into groups of this size. For example,
        /// 250 dives become batches of 100, 100 and 50, and each batch is patched on its own
        /// parallel worker.
        /// </summary>
        private const int BATCH_DIVE_LOG_SIZE = 100;

        /// <summary>
        /// Prefers the shared reference's connection, so a reopened connection is picked up without
        /// rebuilding this service. It falls back to the connection made by the path constructor.
        /// </summary>
        public SQLiteConnection Connection => _activeConnectionReference?.Connection ?? _connection;
        public LogDataTablePersistence LogDataTablePersistence => _logDataTablePersistence;
        public LogDataDiveLogRetrieval LogDataDiveLogRetrieval => _logDataDiveLogs;
        private CustomDiveComputerService _customDiveComputerService;
        /// <summary>
        /// Created on first access with whatever Connection is current at that moment. Later
        /// reopenings of the connection do not replace this instance.
        /// </summary>
        public CustomDiveComputerService CustomDiveComputerService => _customDiveComputerService ??= new CustomDiveComputerService(Connection, CURRENT_CUSTOM_COMPUTER_VERSION);

        /// <summary>
        /// Static, so any listener hears about every instance. UpsertLogData calls it with the log
        /// id after the dive's details have been saved.
        /// </summary>
        public static Action<string> OnUpsertDiveDetailsSiteUpdate;

        /// <summary>
        /// Every timestamp this service writes (delete times, metadata times, patch times) comes
        /// from this clock, so SetDateTimeCallback can fix time for a run.
        /// </summary>
        public Func<DateTime> UtcNow = () => { return DateTime.UtcNow; };

        public event EventHandler<ProgressEvent> Progress;

        /// <summary>
        /// Columns read by GetLogDataSyncInfo. The stored log payload is left out, so listing sync
        /// info does not load dive data.
        /// </summary>
        private static readonly string[] LogDataSyncInfoFieldSelection = new string[]
        {
            "log_id", "format", "created_unixtime", "modified_unixtime"
        };

        /// <summary>
        /// A one-element list that GetDiveLog reuses. Each call overwrites slot 0 before the
        /// lookup, so the initial value is never queried.
        /// </summary>
        private List<string> SingleDiveId = new List<string>() { "FIRST_EMPTY" };

        /// <summary>
        /// Builds the log_data helpers on the reference's current connection. The
        /// OnConnectionOpened handler rebuilds them whenever the reference opens a new connection,
        /// so they never keep using a closed one.
        /// </summary>
        public DataService(SQLiteConnectionReference connection)
        {
            _activeConnectionReference = connection;

            _logDataTablePersistence = new LogDataTablePersistence(connection.Connection);
            _logDataDiveLogs = new LogDataDiveLogRetrieval(_logDataTablePersistence);
            _activeConnectionReference.OnConnectionOpened += c => { OpenConnection(c); };
        }

        /// <summary>
        /// Opens its own connection from the path. The helpers are built on Connection, which with
        /// no reference set resolves to this new connection.
        /// </summary>
        public DataService(string pathToDatabase)
        {
            _dbPath = pathToDatabase;
            _connection = new SQLiteConnection(pathToDatabase, false);
            _logDataTablePersistence = new LogDataTablePersistence(Connection);
            _logDataDiveLogs = new LogDataDiveLogRetrieval(_logDataTablePersistence);
        }

        /// <summary>
        /// Rolls back any transaction still open before the connection closes, so a half-done write
        /// is dropped instead of being left pending at shutdown.
        /// </summary>
        public void AppTerminationDispose()
        {
            Connection.Rollback();
            CloseConnection();
        }

        /// <summary>
        /// Replaces both helpers so the retrieval wraps the persistence that uses the new
        /// connection. The two must always be created as a pair.
        /// </summary>
        public void OpenConnection(SQLiteConnection connection)
        {
            _logDataTablePersistence = new LogDataTablePersistence(connection);
            _logDataDiveLogs = new LogDataDiveLogRetrieval(_logDataTablePersistence);
            _logDataTablePersistence?.SetConnection(connection);
        }

        /// <summary>
        /// Cancels an in-flight dive load before closing, so that load stops at its next
        /// cancellation check. Errors from closing are swallowed so shutdown can carry on.
        /// </summary>
        public void CloseConnection()
        {
            _loadAllDivesCancellationTokenSource?.Cancel();
            try
            {
                _connection?.Close();
                _activeConnectionReference?.Close();
            }
            catch (Exception)
            {
            }
        }

        public void SetDateTimeCallback(Func<DateTime> dateTimeCallback)
        {
            UtcNow = dateTimeCallback;
        }

        public DateTime GetDateTime()
        {
            return UtcNow();
        }

        ///<summary>
        ///Call this to create the DB, tables and indexes from scratch.
        ///</summary>
        public void CreateDB()
        {
            // Creating and upgrading follow one path, so a fresh database goes through the same
            // patch steps as an old one.
            UpdateDbToMinVersion();
        }
        
        /// <summary>
        /// Runs the patcher first, then removes dive_details and metadata rows whose dive is gone,
        /// and returns the patcher's report.
        /// </summary>
        public DataServicePatcher.PatchReport UpdateDbToMinVersion()
        {
            var report = _dataServicePatcher.UpdateDbToMinVersion(Connection, this);
            TableOrphanCleaner.CullOrphanedDiveDetails(Connection);
            TableOrphanCleaner.CullOrphanedMetadata(Connection);
            return report;
        }
        
        /// <summary>
        /// Loads the log_data rows and the details for the ids, lines the details up with the
        /// log_data order, patches the aligned batches in parallel, and writes back only the
        /// changed rows in one pass on the calling thread. An empty id array returns before any
        /// database read.
        /// </summary>
        public void BatchAndUpdateDiveLogsToMinVersion(string[] diveIds, uint timeStamp = 0)
        {
            if(diveIds.Length == 0)
            {
                return;
            }

            var logDatas = _logDataTablePersistence.GetLogData(diveIds);
            var details = GetDiveLogDetailsByIds(diveIds.ToList());
            var logDataIdList = logDatas.Select(x => x.log_id).ToList();
            // Sorts the details by the position of their DiveID in the log_data id list. For
            // example, log_data [B, A] and details [A, B] give [B, A]. A detail with no log_data
            // match gets index -1 and sorts first.
            var sortedDetails = details.OrderBy(x => logDataIdList.IndexOf(x.DiveID)).ToArray();

            // The check compares only the lengths and the first and last ids. Any mismatch throws
            // before any patching starts.
            if(!ArraysAreSuitableForBatching(logDatas, sortedDetails))
            {
                throw new Exception("DiveIds are not in the same order in the logDatas and detailsList");
            }

            // Both arrays are cut with the same size, so batch i of each covers the same dives in
            // the same order.
            var logDataBatches = logDatas.Batch(BATCH_DIVE_LOG_SIZE).ToArray();
            var detailsBatches = sortedDetails.Batch(BATCH_DIVE_LOG_SIZE).ToArray();

            // ConcurrentBag is used because the Parallel.For workers add at the same time. The
            // bags do not keep batch order, so the final writes are not in input order.
            ConcurrentBag<log_data> updatedLogDatas = new ConcurrentBag<log_data>();
            ConcurrentBag<DiveLogDetails> updatedDetails = new ConcurrentBag<DiveLogDetails>();

            Parallel.For(0, logDataBatches.Length, i =>
            {
                var result = UpdateDiveLogsToMinVersion(logDataBatches[i], detailsBatches[i], timeStamp);
                var updatedLogData = result.Item1;
                var updatedDetail = result.Item2;

                foreach (var log in updatedLogData)
                {
                    updatedLogDatas.Add(log);
                }

                foreach (var detail in updatedDetail)
                {
                    updatedDetails.Add(detail);
                }
            });

            // Writes happen only after Parallel.For has returned, that is, after every batch has
            // finished.
            if (updatedLogDatas.Count > 0)
            {
                _logDataTablePersistence.WriteLogData(updatedLogDatas.ToArray());
            }

            if (updatedDetails.Count > 0)
            {
                // All changed details in this run share one UtcNow value as their server time.
                AddOrUpdateDiveLogDetails(updatedDetails.ToArray(), UtcNow());
            }
        }

        /// <summary>
        /// Requires equal lengths and matching first ids, plus matching last ids when there is more
        /// than one element. For example, [A, B, C] against [A, X, C] passes, because only the ends
        /// are compared.
        /// </summary>
        private bool ArraysAreSuitableForBatching(log_data[] logDatas, DiveLogDetails[] sortedDetails)
        {
            if (logDatas.Length != sortedDetails.Length)
            {
                return false;
            }

            if (logDatas[0].log_id == sortedDetails[0].DiveID)
            {
                if (logDatas.Length == 1 || logDatas[logDatas.Length - 1].log_id == sortedDetails[sortedDetails.Length - 1].DiveID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Patches each log_data row and its details at the same index. A pair is returned when
        /// either side changed, and both sides are added together, so index i of the two result
        /// arrays always names the same dive. Nothing is written here; callers persist the result.
        /// </summary>
        public (log_data[],DiveLogDetails[]) UpdateDiveLogsToMinVersion(log_data[] logDatas, DiveLogDetails[] diveDetails, uint timeStamp = 0)
        {
            var recordPatcher = new LogDataRecordPatcher(_logDataDiveLogs);
            var dd_patcher = new DiveLogDetailsPatcher(_logDataDiveLogs);

            var updatedLogDatas = new List<log_data>();
            var updatedDetails = new List<DiveLogDetails>();

            for (int i = 0; i < logDatas.Length; i++)
            {
                var logData = logDatas[i];
                var diveDetail = diveDetails[i];

                bool LogDataUpdated = recordPatcher.UpdateLogDataToMinVersion(logData, timeStamp);
                // When the detail is null, the && skips the details patcher, so only the log_data
                // row is patched for that dive.
                bool DiveDetailsUpdated = diveDetail != null && dd_patcher.UpdateDiveDetailsToMinVersion(logData, diveDetail);

                if (LogDataUpdated || DiveDetailsUpdated)
                {
                    updatedLogDatas.Add(logData);
                    updatedDetails.Add(diveDetail);
                }

                if (diveDetail == null)
                {
                    Debug.LogError("Details is null for " + logData.log_id);
                }
            }

            return (updatedLogDatas.ToArray(), updatedDetails.ToArray());
        }

        /// <summary>
        /// A version of 0 means the table is missing or empty; that counts as a new database, not
        /// an outdated one. For example, stored 11 gives true, 12 gives false and 0 gives false.
        /// </summary>
        public bool DatabaseNeedsUpdating()
        {
            return GetDBVersion() != CURRENT_DB_VERSION && GetDBVersion() > 0;
        }

        /// <summary>
        /// Drops every table this service uses, including sync metadata, tombstones and the dive
        /// computer tables, so all local dive and sync state is lost.
        /// </summary>
        public void DropDB()
        {
            Debug.Log("DataService.DropDB");
            Connection.DropTable<dive_details>();
            Connection.DropTable<dive_log_records>();
            Connection.DropTable<dive_logs>();
            Connection.DropTable<DeletedLogs>();
            Connection.DropTable<SWC_TableVersion>();
            Connection.DropTable<SyncV3MetadataDiveLog>();
            Connection.DropTable<SyncV3MetadataDiveDetail>();
            Connection.DropTable<SyncV3MetadataDelete>();
            Connection.DropTable<StoredDiveComputer>();
            Connection.DropTable<IdToDiveComputer>();
            Connection.DropTable<CustomDiveComputer>();
            Connection.DropTable<log_data>();
        }

        public void SetOption(string key, int value)
        {
            if (key == PRAGMA_TEMP_STORE_STATEMENT)
            {
                Connection.Execute($"PRAGMA temp_store ={value}");
            }
        }

        /// <summary>
        /// Collects ids from both dive_logs and log_data, then loads them through GetDiveLogsByIds,
        /// which looks in log_data first.
        /// </summary>
        public List<DiveLog> GetDiveLogsWithRaw()
        {
            var ids = GetAllIds();
            return GetDiveLogsByIds(ids.ToList());
        }

        /// <summary>
        /// Loads log_data rows and details, patches whichever of them are outdated on a worker
        /// thread, saves the patched rows, decompresses the dives in parallel, repairs broken
        /// details, and reports which ids failed. Progress is reported at 0, 10% and 25% of the id
        /// count, then per dive. For example, 200 ids report 0, 20 and 50 first. Every cancellation
        /// check returns an empty list and an empty report.
        /// </summary>
        public async Task<(List<DiveLog>, LoadDivesReport)> GetDiveLogsAsync(string[] ids, Action<int, int> progressCallback = null)
        {
            var report = new LoadDivesReport();
            // Stored in the field so CloseConnection can cancel this particular load.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            _loadAllDivesCancellationTokenSource = cancellationTokenSource;

            progressCallback?.Invoke(0, ids.Length);

            if (cancellationTokenSource.IsCancellationRequested)
            {
                return (new List<DiveLog>(), report);
            }

            //fetch log_data rows
            var logDatas = _logDataTablePersistence.GetLogData(ids);
            // Batches of 50 rows are what ComputeDiveLogsAsync decompresses in parallel.
            var logDataBatches = logDatas.Batch(50);
            
            if (cancellationTokenSource.IsCancellationRequested)
            {
                return (new List<DiveLog>(), report);
            }

            //fetch dive_details rows
            var diveDetailsDict = new Dictionary<string, DiveLogDetails>();
            var patchedDetails = new List<DiveLogDetails>();
            var failedLogPatchIds = new List<string>();
            var failedDetailsPatchIds = new List<string>();

            progressCallback?.Invoke((int)(ids.Length * 0.1f), ids.Length);
            var detailsExceptions = new List<(string id, Exception ex)>();

            // Task.Run with the token only skips starting the work if cancellation has already
            // been requested; once started, the patch loop runs to the end.
            await Task.Run(() =>
            {
                var detailsPatcher = new DiveLogDetailsPatcher(_logDataDiveLogs);
                var diveDetails = GetDiveLogDetailsByIds(ids.ToList());
                foreach (var detail in diveDetails)
                {
                    //Update Details
                    if (detailsPatcher.DetailsRequireUpdating(detail))
                    {
                        // Details are matched to log_data by DiveID. A details row with no
                        // log_data row in this load is left unpatched.
                        var logdataSearch = logDatas.Where(ld => ld.log_id == detail.DiveID).ToList();
                        if (logdataSearch.Count > 0)
                        {
                            // A failing dive is logged and recorded while the loop goes on, so one
                            // bad record does not stop the rest from loading.
                            try
                            {
                                detailsPatcher.UpdateDiveDetailsToMinVersion(logdataSearch.First(), detail);
                                patchedDetails.Add(detail);
                            }
                            catch (Exception ex)
                            {
                                LogManager.Trace($"Record patch exception in dataservice GetDiveLogAsync: {ex.Message}", LogManager.LOGLEVEL.ERROR);
                                detailsExceptions.Add((detail.DiveID, ex));
                                failedDetailsPatchIds.Add(detail.DiveID);
                            }
                        }
                    }
                }

                // ToDictionary throws on a repeated key, so the details list must hold each DiveID
                // once.
                diveDetailsDict = diveDetails.ToDictionary(x => x.DiveID);

                //Update log records
                var recordPatcher = new LogDataRecordPatcher(_logDataDiveLogs);
                // Only rows the patcher flags are patched, each stamped with the current Unix
                // time.
                var logDatasToPatch = logDatas.Where(ld => recordPatcher.LogDataRequiresUpdating(ld)).ToArray();
                foreach (var logDataRow in logDatasToPatch)
                {
                    try
                    {
                        recordPatcher.UpdateLogDataToMinVersion(logDataRow, UtcNow().ToUnixTimeStamp());
                    }
                    catch (Exception ex)
                    {
                        LogManager.Trace($"Record patch exception in dataservice GetDiveLogAsync: {ex.Message}", LogManager.LOGLEVEL.ERROR);
                        failedLogPatchIds.Add(logDataRow.log_id);
                    }
                }

                // Rows whose patch threw are left out of the write, so only rows patched without
                // error are stored.
                logDatasToPatch = logDatasToPatch.Where(ld => !failedLogPatchIds.Contains(ld.log_id)).ToArray();
                _logDataTablePersistence.WriteLogData(logDatasToPatch);
            }, cancellationTokenSource.Token);

            if (cancellationTokenSource.IsCancellationRequested)
            {
                return (new List<DiveLog>(), report);
            }

            // Details are saved only for dives whose log_data row either patched cleanly or needed
            // no patch.
            patchedDetails = patchedDetails.Where(x => !failedLogPatchIds.Contains(x.DiveID)).ToList();
            if (patchedDetails.Count > 0)
            {
                AddOrUpdateDiveLogDetails(patchedDetails, UtcNow());
            }

            //Convert DB to Data Models with parallelism
            progressCallback?.Invoke((int)(ids.Length * 0.25f), ids.Length);
            // The callback maps each decompressed-dive count onto the same total as the earlier
            // progress steps.
            var (hydratedLogs, failedLogs) = await Helpers.DiveLogDecompressParallel.ComputeDiveLogsAsync(logDataBatches, diveDetailsDict, _logDataDiveLogs, cancellationTokenSource.Token, (diveCount) => { progressCallback?.Invoke(diveCount, ids.Length); });

            if (cancellationTokenSource.IsCancellationRequested)
            {
                return (new List<DiveLog>(), report);
            }

            //fixup loaded dive logs
            try
            {
                // Details returned by DetailsFixer are saved. Any exception here is logged and not
                // rethrown, so a repair failure does not lose the dives already loaded.
                var details = Helpers.DetailsFixer.FixBrokenDetails(hydratedLogs, 1970).Select(x => x.DiveLogDetails).ToArray();
                if (details.Any())
                {
                    AddOrUpdateDiveLogDetails(details, UtcNow());
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            // FailedIds comes from the dives that failed to decompress, not from the patch-failure
            // lists above.
            report.DiveLogCount = hydratedLogs.Count;
            report.DiveLogIds = hydratedLogs.Select(x => x.DiveID).ToArray();
            report.FailedIds = failedLogs.Select(x => x.log_id).ToArray();
            report.FailedCount = report.FailedIds.Length;

            return (hydratedLogs, report);
        }

        /// <summary>
        /// dive_logs ids come first and log_data ids after them. Distinct keeps the first
        /// occurrence, so an id present in both appears once.
        /// </summary>
        public string[] GetAllIds()
        {
            var ids = new List<string>();
            ids.AddRange(GetAllHydratedLogIds());
            ids.AddRange(_logDataTablePersistence.GetAllLogIds());
            return ids.Distinct().ToArray();
        }

        public string[] GetAllHydratedLogIds()
        {
            var query = "SELECT diveId FROM dive_logs";
            return Connection.Query<dive_logs>(query).Select(x => x.diveId).ToArray();
        }

        /// <summary>
        /// Samples are wrapped in a DeferredRecordsCall with getRaw set, so dive_log_records rows
        /// are read later on demand rather than during this call.
        /// </summary>
        private DiveLog PopulateWithDetailsAndRecordsWithRaw(dive_logs log)
        {
            if (log == null)
            {
                return null;
            }

            var result = PopulateWithDetails(log);
            result.DiveID = log.diveId;
            result.DiveLogSamples = new DeferredRecordsCall(log.diveId, Connection, getRaw: true);

            return result;
        }

        /// <summary>
        /// Builds the dive from its dive_logs row and takes the first matching dive_details row,
        /// injecting log info and sync timestamps into it. A SQLiteException while reading details
        /// is swallowed, and the fallback below then supplies details.
        /// </summary>
        private DiveLog PopulateWithDetails(dive_logs log)
        {
            if (log == null)
            {
                return null;
            }

            var result = log.ToDiveLog();
            try
            { 
                var data = Connection.Query<dive_details>("select * from dive_details where diveId=?", log.diveId);
                result.DiveLogDetails = data.FirstOrDefault().ToDiveLogDetails(log, log.diveId).InjectWithDiveLogInfo(log);
                // Runs once per details row found, and each pass fills the same
                // result.DiveLogDetails.
                data.ForEach((detail) => { PopulateTimeStampsFromMeta(result.DiveLogDetails); });
            }
            catch (SQLiteException)
            {
            }

            // Guarantees every dive returned here carries details, even when no dive_details row
            // exists. The new details use the id worked out by DiveLogSerialNumberUtil.
            if (result.DiveLogDetails == null)
            {
                result.DiveLogDetails = (new DiveLogDetails(DiveLogSerialNumberUtil.GetDiveID(result))).InjectWithDiveLogInfo(log); 
            }

            // A file name held in the details overrides the one on the dive; a null file name
            // leaves the dive's own.
            if (result.DiveLogDetails.FileName != null)
            {
                result.FileName = result.DiveLogDetails.FileName;
            }

            return DiveLogMetaDataResolver.EnsureDiveTimeIsInSeconds(result);
        }

        /// <summary>
        /// First throws when no dive comes back for the id. GetDiveLog returns null in that case
        /// instead.
        /// </summary>
        public DiveLog GetDiveLogByIdWithRaw(string diveId)
        {
            return GetDiveLogsByIds(new List<string> {diveId}).First();
        }

        /// <summary>
        /// Samples come only from log_data. A dive stored only in dive_log_records gives an empty
        /// list here.
        /// </summary>
        public List<DiveLogSample> GetDiveLogRecordsWithRaw(string diveId)
        {
            var list = _logDataDiveLogs.GetDiveLogSamples(diveId).ToList();
            if (list.Count > 0)
            {
                return list;
            }
            return new List<DiveLogSample>();
        }

        /// <summary>
        /// The time offset advances only after a sample without raw bytes, so a raw-byte sample
        /// takes the time of the next decoded sample. For example, with a 10 s rate, rows [decoded,
        /// raw, decoded] get times 0, 10 and 10.
        /// </summary>
        public static DiveLogSample[] ConvertDBToDiveLogRecords(dive_log_records[] samples, float sampleRateSeconds)
        {
            float timeOffSet = 0;
            var diveLogRecordSamples = new DiveLogSample[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                var data = samples[i];
                var sample = data.ToDiveLogRecord();
                sample.TimeSinceStartInSeconds = timeOffSet;
                diveLogRecordSamples[i] = sample;
                if (sample.RawBytes == null)
                {
                    timeOffSet += sampleRateSeconds;
                }
            }

            return diveLogRecordSamples;
        }

        public DiveLog GetDiveLog(string diveId)
        {
            SingleDiveId[0] = diveId;
            return GetDiveLogsByIds(SingleDiveId).FirstOrDefault(); 
        }

        /// <summary>
        /// Only decoded records (RawBytes NULL) are read, and DISTINCT gives one row for each dive,
        /// circuit mode and switch type combination.
        /// </summary>
        public IEnumerable<CircuitModeCacheItem> GetCircuitModesByDiveId()
        {
            return Connection.Query<CircuitModeCacheItem>("select distinct diveLogId as DiveId, currentcircuitsetting as CircuitMode, circuitswitchtype as CircuitSwitchType from dive_log_records where RawBytes is NULL");
        }

        /// <summary>
        /// Reachable only through IDataService, since it is an explicit interface implementation.
        /// </summary>
        IEnumerable<CircuitModeCacheItem> IDataService.GetCircuitModeByDiveId(string diveId)
        {
            return Connection.Query<CircuitModeCacheItem>("select distinct diveLogId as DiveId, currentcircuitsetting as CircuitMode, circuitswitchtype as CircuitSwitchType from dive_log_records where diveLogId = ? AND RawBytes is NULL", diveId);
        }

        /// <summary>
        /// Removes one dive and then writes its tombstone and delete metadata through
        /// UpdateDeleteSyncMeta.
        /// </summary>
        public DiveLog RemoveDiveLog(string diveId)
        {
            var diveLog = RemoveDiveLogs(new[] { diveId }).First();
            if (diveLog == null)
            {
                return null;
            }

            UpdateDeleteSyncMeta(new List<DiveLog>() { diveLog });

            return diveLog;
        }

        /// <summary>
        /// Removes the dives and writes their delete sync metadata. It returns only the dives found
        /// in log_data before deletion.
        /// </summary>
        public List<DiveLog> RemoveDiveLogsByIds(string[] diveIds)
        {
            var diveLogs = RemoveDiveLogs(diveIds);
            UpdateDeleteSyncMeta(diveLogs);
            return diveLogs;
        }
        
        /// <summary>
        /// The dives are read from log_data before their rows are deleted, so the caller still gets
        /// their headers, which UpdateDeleteSyncMeta needs for the mode check. Only the log_data
        /// and dive_details tables are changed here.
        /// </summary>
        private List<DiveLog> RemoveDiveLogs(string[] diveIds)
        {
            var logs = _logDataDiveLogs.GetDiveLogs(diveIds.ToArray()).ToList();
            _logDataTablePersistence.DeleteLogs(diveIds);
            // Existing detail ids are fetched first; when none exist the delete statement is
            // skipped.
            var details = Connection.Query<dive_details>("SELECT DiveId FROM dive_details WHERE DiveId IN (" + SQLLiteUtil.GetINConditionValues(diveIds) + ")");
            if (details.Any())
            {
                var detailIds = details.Select(x => x.DiveId).ToArray();
                var deleteDetailsQuery = "DELETE FROM dive_details WHERE DiveId IN (" + SQLLiteUtil.GetINConditionValues(detailIds) + ")";
                Connection.Query<dive_details>(deleteDetailsQuery);
            }

            return logs;
        }

        /// <summary>
        /// Writes a DeletedLogs row and delete sync metadata for dives whose mode counts as
        /// syncable. It then removes detail and dive sync metadata for every id given, syncable or
        /// not. The deletion time defaults to UtcNow passed through RemoveMs.
        /// </summary>
        private void UpdateDeleteSyncMeta(List<DiveLog> logs, DateTime? asOf = null)
        {
            var timeDeleted = asOf ?? UtcNow().RemoveMs();
            var logsToHandle = logs.Where(x => LogDataUtil.IsLogSyncable(x.DiveLogHeader.Mode)).ToList();
            var diveLogsIds = logs.Select(x => x.DiveID).ToArray();
            // The tombstone and the delete metadata share timeDeleted, so both record the same
            // moment.
            var deleteLogsList = logsToHandle.Select(x => new DeletedLogs { DiveID = x.DiveID, DeletedAsOf = timeDeleted}).ToList();
            Connection.InsertOrReplaceAll(deleteLogsList);

            var syncMetaDeleteList = logsToHandle.Select(x => new SyncV3Metadata()
            {
                Id = x.DiveID,
                LastModifiedServerTime = timeDeleted,
                CreatedDevice = Settings.DeviceUniqueIdentifier,
                CreatedTime = UtcNow(),
                LastModifiedDevice = Settings.DeviceUniqueIdentifier
            }).ToList();
            AddOrUpdateDeleteSyncMetadatas(syncMetaDeleteList);

            //Remove Dive Details Sync Metadatas
            var diveLogIdsStr = SQLLiteUtil.GetINConditionValues(diveLogsIds);
            var delCommand = $"DELETE FROM SyncV3MetadataDiveDetail WHERE Id IN ({diveLogIdsStr})";
            Connection.Query<SyncV3MetadataDiveDetail>(delCommand);
            // and the dives' own, which the next sync would look up among the dives left
            foreach (var id in diveLogsIds) Connection.Delete<SyncV3MetadataDiveLog>(id);
        }

        public void AddOrUpdateDiveLogAndDetailsWithUTCNow(DiveLog log)
        {
            AddOrUpdateDiveLogAndDetails(log, UtcNow());
        }
        
        /// <summary>
        /// Writes the dive_logs row in its own transaction, replaces the dive's records, clears any
        /// tombstone, updates dive and details sync metadata, then writes the details row. Every
        /// failure is logged and rethrown. With null details the method returns after the metadata
        /// step, so no dive_details row is written.
        /// </summary>
        public void AddOrUpdateDiveLogAndDetails(DiveLog log, DateTime lastModifiedDateTime)
        {
            var dive = log.ToDBLogs();
            try
            {
                Connection.BeginTransaction();
                Connection.InsertOrReplace(dive);
                Connection.Commit();

                try
                {
                    // Records are converted before the old ones are deleted, so a conversion
                    // failure leaves the stored records as they were.
                    var records = log.ToDBRecords().ToList();
                    //There are merged dives from a device where the same id holds multiple records. This is due to a sequence number mixup of sorts. We need to only hold the latest version
                    Connection.BeginTransaction();
                    Connection.RunInTransaction(() =>
                    {
                        Connection.Query<dive_log_records>("delete from dive_log_records where diveLogID =?", dive.diveId);
                    });
                    Connection.Commit();
                    while (Connection.IsInTransaction) { }
                    Connection.InsertAll(records);
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception when adding dive_records: " + e.StackTrace);
                    throw;
                }

                // Removing the tombstone makes a dive that is added again stop counting as
                // deleted.
                Connection.Delete<DeletedLogs>(DiveLogSerialNumberUtil.GetDiveID(log));

                var diveDetails = log?.DiveLogDetails;
                var tsMeta = new Dictionary<string, long>();
                if (diveDetails != null)
                {
                    tsMeta = DiveLogDetailsTimeStampUtil.GetTimeStamps(diveDetails);
                }

                RetrieveOrCreateSyncV3MetadataDiveDetail(
                            DiveLogSerialNumberUtil.GetDiveID(log),
                            default(DateTime).FromUnixTimeStamp(log.DiveLogHeader.Timestamp));

                // The dive's creation time is the header Timestamp read as Unix time. It is used
                // only when the metadata row is new.
                UpdateSyncV3MetadataForLogAndDetails(
                            DiveLogSerialNumberUtil.GetDiveID(log),
                            default(DateTime).FromUnixTimeStamp(log.DiveLogHeader.Timestamp),
                            lastModifiedDateTime,
                            tsMeta);
            }
            catch (Exception e)
            {
                Debug.LogError("Exception when adding dive_logs: " + e.Message + e.StackTrace);
                throw;
            }

            if (log.DiveLogDetails == null)
            {
                return;
            }

            try
            {
                var diveLogDetails = log.ToDBDetails();
                Connection.InsertOrReplace(diveLogDetails);
            }
            catch (Exception e)
            {
                Debug.LogError("Exception when adding dive_details: " + e.StackTrace);
                throw;
            }           
        }

        /// <summary>
        /// Both the dive row and the details row get this device as last modifier and the server
        /// time through RemoveMs. The details row also gets the per-field timestamps. Each is
        /// written with InsertOrReplace.
        /// </summary>
        private void UpdateSyncV3MetadataForLogAndDetails(string diveId, DateTime diveLogCreationTime,
                                                        DateTime lastModifiedServerTime,
                                                        Dictionary<string, long> timeStampsMeta)
        {
            //Update meta for dive log
            var metaDiveLog = RetrieveOrCreateSyncV3MetadataDiveLog(diveId, diveLogCreationTime);
            metaDiveLog.LastModifiedDevice = Settings.DeviceUniqueIdentifier;
            metaDiveLog.LastModifiedServerTime = lastModifiedServerTime.RemoveMs();
            Connection.InsertOrReplace(metaDiveLog);

            //Update meta for dive details
            var metaDiveDetails = RetrieveOrCreateSyncV3MetadataDiveDetail(diveId, diveLogCreationTime);
            metaDiveDetails.LastModifiedDevice = Settings.DeviceUniqueIdentifier;
            metaDiveDetails.LastModifiedServerTime = lastModifiedServerTime.RemoveMs();
            metaDiveDetails.FieldTimeStamps = timeStampsMeta;
            Connection.InsertOrReplace(metaDiveDetails);
        }

        /// <summary>
        /// Looks the row up by primary key. Creator fields are filled only for a new object, so an
        /// existing row keeps its original creating device and time. The new object is not saved
        /// here.
        /// </summary>
        private SyncV3MetadataDiveLog RetrieveOrCreateSyncV3MetadataDiveLog(string diveId, DateTime CreatedTime)
        {
            var metadata = Connection.Find<SyncV3MetadataDiveLog>(diveId);
            if (metadata == null)
            {
                metadata = new SyncV3MetadataDiveLog();
                metadata.Id = diveId;
                metadata.CreatedDevice = Settings.DeviceUniqueIdentifier;
                metadata.CreatedTime = CreatedTime;
            }

            return metadata;
        }

        private SyncV3MetadataDiveDetail RetrieveOrCreateSyncV3MetadataDiveDetail(string diveId, DateTime createdTime)
        {
            return RetrieveOrCreateSyncV3MetadataDiveDetail(new[] { diveId }, createdTime).FirstOrDefault();
        }

        /// <summary>
        /// Reads existing rows in batches of 999 ids, then adds unsaved new objects for the ids not
        /// found. The order is found rows first, then new ones in input order. For example, ids [A,
        /// B, C] with only B stored give [B, A, C].
        /// </summary>
        private IEnumerable<SyncV3MetadataDiveDetail> RetrieveOrCreateSyncV3MetadataDiveDetail(IEnumerable<string> diveIds, DateTime createdTime)
        {
            // New metadata starts with DateTime.MinValue as server time. The update methods that
            // save metadata overwrite it first.
            var lastModifiedServerTime = DateTime.MinValue;
            var metasAvailable = new List<SyncV3MetadataDiveDetail>();
            var batches = diveIds.ToList().Batch(SQLITE_LIMIT_VARIABLE_NUMBER).ToList();
            foreach(var batch in batches)
            {
                try
                {
                    var metaAvailable = Connection.Table<SyncV3MetadataDiveDetail>()
                                            .Where(x => batch.Contains(x.Id)).ToList();
                    metasAvailable.AddRange(metaAvailable);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }

            var missingIds = diveIds.Except(metasAvailable.Select(x => x.Id)).ToList();
            var metasCreated = CreateSyncV3MetadataDiveDetails(missingIds, createdTime, lastModifiedServerTime);
            if (missingIds.Any())
            {
                LogManager.Trace($"Missing SyncV3MetadataDiveDetail ids[{missingIds.Count}]: {String.Join(",", missingIds)}");
            }

            metasAvailable.AddRange(metasCreated);
            return metasAvailable;
        }

        /// <summary>
        /// Version is 1 when the id parses as a long and 2 otherwise. For example, "123456" gets 1
        /// and "A-12" gets 2. AddOrUpdateDeleteSyncMetadatas applies the same rule.
        /// </summary>
        private List<SyncV3MetadataDiveDetail> CreateSyncV3MetadataDiveDetails(List<string> ids, DateTime createdTime, DateTime lastModifiedServerTime)
        {
            if (!ids.Any())
            {
                return new List<SyncV3MetadataDiveDetail>();
            }

            var createdMetas = new List<SyncV3MetadataDiveDetail>();
            foreach (var id in ids)
            {
                bool isLong = long.TryParse(id, out var parsedLong);
                var createdMeta = new SyncV3MetadataDiveDetail
                {
                    Id = id,
                    CreatedDevice = Settings.DeviceUniqueIdentifier,
                    CreatedTime = createdTime,
                    LastModifiedServerTime = lastModifiedServerTime,
                    Version = isLong ? 1 : 2
                };
                createdMetas.Add(createdMeta);
            }
            return createdMetas;
        }

        /// <summary>
        /// Writes only the dive_logs row and its records and clears the tombstone. It touches
        /// neither details nor sync metadata, which is why HydrateMissing_dive_logs_From_log_data
        /// uses it.
        /// </summary>
        public void AddOrUpdateDiveLog(DiveLog log)
        {
            try
            {
                var dive = log.ToDBLogs();
                Connection.InsertOrReplace(dive);

                if (log.DiveLogSamples != null)
                {
                    // Null samples leave the stored records untouched; an empty list deletes them.
                    UpsertDiveLogRecordSamples(Connection, dive.diveId, log.DiveLogSamples.ToArray());
                }

                Connection.Delete<DeletedLogs>(DiveLogSerialNumberUtil.GetDiveID(log));
            }
            catch (Exception e)
            {
                Debug.LogError("Exception when adding dive_logs: " + e.Message + e.StackTrace);
                throw;
            }
        }

        public static void UpsertDiveLogRecordSamples(SQLiteConnection connection, string diveId, DiveLogSample[] samplesRecords)
        {
            var dbSamples = samplesRecords.Select(sampleRecord => sampleRecord.ToDBRecord(diveId)).ToArray();
            UpsertDiveLogRecordSamples(connection, diveId, dbSamples);
        }

        /// <summary>
        /// Deletes the dive's records first, so records from an earlier write of the dive do not
        /// remain next to the new ones.
        /// </summary>
        private static void UpsertDiveLogRecordSamples(SQLiteConnection connection, string diveId, dive_log_records[] samplesRecords)
        {
            try
            { 
                connection.Query<dive_log_records>("DELETE FROM dive_log_records WHERE diveLogId =?", diveId);
                connection.InsertAll(samplesRecords);
            }
            catch (Exception e)
            {
                Debug.LogError("Exception when adding dive_records: " + e.StackTrace);
                throw;
            }
        }

        public void AddOrUpdateDiveLogs(IEnumerable<DiveLog> diveLogs, Action onSuccess, Action onFailure)
        {
            _taskRunner.Run(AddOrUpdateDiveLogsTask(diveLogs, onSuccess, onFailure), true);
        }

        /// <summary>
        /// Saves one dive per frame, yielding WaitForEndOfFrame between dives, and emits progress
        /// after each. For example, 4 dives give 1/4, 2/4, 3/4 and 4/4. Each dive's server time is
        /// UtcNow at the moment it is written, not the start timestamp.
        /// </summary>
        private IEnumerator AddOrUpdateDiveLogsTask(IEnumerable<DiveLog> diveLogs, Action onSuccess, Action onFailure)
        {
            var diveLogList = diveLogs.ToList();
            var timestamp = UtcNow().RemoveMs();
            int count = 0;
            foreach (var diveLog in diveLogs)
            {
                count++;
                AddOrUpdateDiveLogAndDetailsWithUTCNow(diveLog);
                
                //Emit Progress
                EmitOnProgress(count, diveLogList.Count);
                yield return new WaitForEndOfFrame();
            }

            var endTimeTick = UtcNow().RemoveMs();
            if (count > 0)
            {
                // Logs the total time and the average per dive, that is, total ticks divided by
                // count. The count > 0 check keeps the division from running on an empty list.
                Debug.Log("UpdateDiveLogsTask: total: " + TimeSpan.FromTicks(endTimeTick.Ticks - timestamp.Ticks)
                        .ToString() + "for " + count + "  or " + TimeSpan.FromTicks((endTimeTick.Ticks - timestamp.Ticks) / count) + "per");
            }
            
            onSuccess();
        }

        /// <summary>
        /// When reading fails with a SQLiteException, the table is created and an empty list is
        /// returned.
        /// </summary>
        public IEnumerable<DeletedLogs> GetDeletedLogs()
        {
            IEnumerable<DeletedLogs> tables = new DeletedLogs[0];
            try
            {
                tables = Connection.Table<DeletedLogs>().ToList();
            }
            catch (SQLiteException e)
            {
                Debug.Log("Deleted Logs table does not exist. Creating " + e.Message);
                Connection.CreateTable<DeletedLogs>();
            }

            return tables;
        }

        private void EmitOnProgress(float numerator, float denominator)
        {
            Progress?.Invoke(this, new ProgressEvent()
            {
                numerator = numerator,
                denominator = denominator,
                ProgressText = "DataService"
            });
        }

        /// <summary>
        /// Returns the highest DbVersion row, or 0 when the table is empty or cannot be read.
        /// </summary>
        public int GetDBVersion()
        {
            int db_version;
            try
            {
                db_version = Connection.Table<SWC_TableVersion>().OrderByDescending(x => x.DbVersion).FirstOrDefault()?.DbVersion ?? 0;
            }
            catch (SQLiteException)
            {
                db_version = 0;
            }

            return db_version;
        }

        /// <summary>
        /// The comparison is inclusive, so a row modified exactly at dateTime is returned.
        /// </summary>
        public List<SyncV3Metadata> GetDiveLogSyncMetadataSince(DateTime dateTime)
        {
            try
            {
                return Connection.Table<SyncV3MetadataDiveLog>()
                        .Where(diveLogToServerTimestamp => diveLogToServerTimestamp.LastModifiedServerTime >= dateTime)
                        .ToList().Select(x => x.ToSyncV3Metadata()).ToList();
            }
            catch (SQLiteException e)
            {
                Debug.LogError($"SQLite Exception " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Looks in log_data first and then in dive_logs for the ids not found there. The result
        /// lists dive_logs dives first and log_data dives after them, not in request order. Ids
        /// found in neither source are left out.
        /// </summary>
        public List<DiveLog> GetDiveLogsByIds(List<string> diveIds)
        {
            var logDataDiveLogs = GetLogDataDiveLogs(diveIds);

            //get all other ids
            var idsRemaining = diveIds.Except(logDataDiveLogs.Select(log => DiveLogSerialNumberUtil.GetDiveID(log))).ToArray();
            var dbDiveLogs = GetHydratedDiveLogs(idsRemaining);

            dbDiveLogs.AddRange(logDataDiveLogs);

            return dbDiveLogs;
        }

        /// <summary>
        /// Attaches details to each log_data dive. A dive with no details goes through
        /// PotentialReverseSerialFix, and it is dropped from the result if that returns false.
        /// </summary>
        private List<DiveLog> GetLogDataDiveLogs(List<string> diveIds)
        {
            var list = new List<DiveLog>();
            list.AddRange(_logDataDiveLogs.GetDiveLogs(diveIds.ToArray()));

            var diveDetails = GetDiveLogDetailsByIds(list.Select(x => DiveLogSerialNumberUtil.GetDiveID(x)).ToList());
            var detailDict = diveDetails.ToDictionary(x => x.DiveID, x => x);

            List<DiveLog> removeList = new List<DiveLog>();
            list.ForEach(diveLog => {
                if (detailDict.TryGetValue(DiveLogSerialNumberUtil.GetDiveID(diveLog), out var detail))
                {
                    diveLog.DiveLogDetails = detail;
                }
                else if (!PotentialReverseSerialFix(diveLog))
                {
                    removeList.Add(diveLog);
                }
            });
            
            foreach(var r in removeList)
            {
                list.Remove(r);
            }

            return list;
        }
        
        /// <summary>
        /// Works out the dive id the log would have with a reversed serial. If details exist under
        /// that id, they are moved to the real id and the dive under the reversed id is removed.
        /// Otherwise details are built from the log's own log_data row. It returns true when the
        /// dive ends up with details.
        /// </summary>
        private bool PotentialReverseSerialFix(DiveLog diveLog)
        {
            var diveId = DiveLogSerialNumberUtil.GetDiveID(diveLog);
            var diveLogSerial = diveLog.DiveLogHeader.ComputerSerialNumber;
            var finalLogSerial = diveLog.FinalLog.ComputerSerialNum;
            var serial = DiveLogSerialNumberUtil.GetSerialNumber(diveLog);
            var rSerial = DiveLogSerialNumberUtil.ReverseSerial(serial);
            
            diveLog.DiveLogHeader.ComputerSerialNumber = rSerial;
            diveLog.DiveID = null;
            var rDiveId = DiveLogSerialNumberUtil.GetDiveID(diveLog);

            // The original serial goes back before any lookup, so the dive object keeps its own
            // serial, with DiveID left cleared.
            diveLog.DiveLogHeader.ComputerSerialNumber = serial;
            diveLog.DiveID = null;
            var rDetails = GetDiveLogDetailsByIds(new List<string>() { rDiveId });
            
            if (rDetails.Any())
            {
                //Found Details with reversed serial fix id and remove
                var rDetail = rDetails.First();
                rDetail.DiveID = diveId;
                AddOrUpdateDiveLogDetails(rDetail);
                // Removing the reversed-id dive also writes a tombstone and delete metadata for
                // that id when its mode is syncable.
                RemoveDiveLog(rDiveId);
                return true; //Fixed
            }

            try
            {
                var hydratedDetails = Hydrate_dive_details_From_log_data(new[] { diveId }, false);
                var detail = hydratedDetails.First();
                // DateTime.MinValue as server time marks these rebuilt details as older than any
                // server copy.
                AddOrUpdateDiveLogDetails(detail, DateTime.MinValue);
                diveLog.DiveLogDetails = detail;
                return true; //Fixed
            }
            catch (Exception e)
            {
                // Logs the id and the database path. Returning false makes GetLogDataDiveLogs drop
                // the dive.
                Debug.LogError($"MISSING_DIVEDETAILS:Error missing DiveDetails for Id[{DiveLogSerialNumberUtil.GetDiveID(diveLog)}] in file[{Connection.DatabasePath}].\n{e}");
            }
            return false;
        }

        /// <summary>
        /// A null or empty array loads every dive_logs row.
        /// </summary>
        public List<DiveLog> GetHydratedDiveLogs(string[] diveIds)
        {
            var query = "SELECT * FROM dive_logs";
            if (diveIds != null && diveIds.Length > 0)
            {
                var inString = SQLLiteUtil.GetINConditionValues(diveIds);
                query = "SELECT * FROM dive_logs WHERE diveId IN (" + inString + ")";
            }

            var diveLogRows = Connection.Query<dive_logs>(query);
            var hydratedDiveLogs = new List<DiveLog>();
            foreach (var diveLogRow in diveLogRows)
            {
                var diveLog = PopulateWithDetailsAndRecordsWithRaw(diveLogRow);
                hydratedDiveLogs.Add(diveLog);
            }

            return hydratedDiveLogs;
        }

        /// <summary>
        /// A null argument is ignored, so no row is written.
        /// </summary>
        public void AddOrUpdateDiveLogSyncMetadata(SyncV3Metadata data)
        {
            if (data == null)
                return;
            Connection.InsertOrReplace(SyncV3MetadataDiveLog.FromSyncV3Metadata(data));
        }

        public void AddOrUpdateDiveLogDetailsSyncMetadata(SyncV3Metadata data)
        {
            if (data == null)
                return;
            Connection.InsertOrReplace(SyncV3MetadataDiveDetail.FromSyncV3Metadata(data));
        }

        /// <summary>
        /// Returns null when no metadata row exists for the id.
        /// </summary>
        public SyncV3Metadata GetDiveLogDetailsSyncMetadata(String diveId)
        {
            return Connection.Table<SyncV3MetadataDiveDetail>().Where(x => x.Id == diveId).FirstOrDefault()?.ToSyncV3Metadata();
        }

        /// <summary>
        /// All ids go into a single IN list, with no batching as done elsewhere.
        /// </summary>
        public List<SyncV3Metadata> GetDiveLogDetailsSyncMetadata(List<string> ids)
        {
            var arrayStr = SQLLiteUtil.GetINConditionValues(ids.ToArray());
            var query = "SELECT * FROM SyncV3MetadataDiveDetail WHERE Id IN (" + arrayStr + ")";
            var detailMetadataRows = Connection.Query<SyncV3MetadataDiveDetail>(query);
            return detailMetadataRows.Select(x => x.ToSyncV3Metadata()).ToList();
        }

        public List<SyncV3Metadata> GetDiveLogDetailsSyncMetadataSince(DateTime sinceDateTime)
        {
            try
            {
                return Connection.Table<SyncV3MetadataDiveDetail>()
                        .Where(diveLogToServerTimestamp => diveLogToServerTimestamp.LastModifiedServerTime >= sinceDateTime)
                        .ToList().Select(x => x.ToSyncV3Metadata()).ToList();
            }
            catch (SQLiteException e)
            {
                Debug.LogError($"SQLite Exception " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Keeps only the requested ids known to dive_logs or log_data, reads their dive_details
        /// rows in batches, and creates and saves blank details for known dives that have none.
        /// Unknown ids are dropped, so the result can be shorter than the request and is not in
        /// request order.
        /// </summary>
        public List<DiveLogDetails> GetDiveLogDetailsByIds(List<string> requestIds)
        {
            var returnList = new List<DiveLogDetails>();
            if(requestIds.Count == 0)
            {
                return returnList;
            }

            var allIds = GetAllIds();
            var idsToRequest = requestIds.Intersect(allIds).ToList();

            // Runs count / 999 + 1 batches. For example, 1500 ids give 2 batches (999 and 501),
            // and exactly 999 ids also give 2, the second empty.
            for (int i = 0; i < ((idsToRequest.Count / SQLITE_LIMIT_VARIABLE_NUMBER) + 1); i++)
            {
                var diveLogIds = idsToRequest.Skip(i * SQLITE_LIMIT_VARIABLE_NUMBER).Take(SQLITE_LIMIT_VARIABLE_NUMBER);
                // AsEnumerable pulls every dive_details row and filters in memory, so the SQLite
                // variable limit does not apply to this filter.
                var diveLogs = Connection.Table<dive_details>().AsEnumerable().Where(x => diveLogIds.Contains(x.DiveId)).Select(x => x.ToDiveLogDetails(x.DiveId)).ToList();
                diveLogs.ForEach(PopulateTimeStampsFromMeta);
                returnList.AddRange(diveLogs);
            }

            var missingIds = idsToRequest.Except(returnList.Select(x => x.DiveID)).ToList();
            var additionalDetails = AddMissingRequestedDetails(missingIds);
            returnList.AddRange(additionalDetails);

            return returnList;
        }

        /// <summary>
        /// Blank details are created for the given ids, filled with timestamps from existing
        /// metadata, and saved at once, which also writes their metadata.
        /// </summary>
        private List<DiveLogDetails> AddMissingRequestedDetails(IEnumerable<string> expectedIds)
        {
            var returnList = new List<DiveLogDetails>();
            if (expectedIds.Count() == 0)
            {
                return returnList;
            }

            UnityEngine.Debug.Log($"MissingDetailIds: {expectedIds.Count()}\n{String.Join(",", expectedIds)}");
            foreach (var missingId in expectedIds)
            {
                //Create details
                var details = new DiveLogDetails(missingId);
                PopulateTimeStampsFromMeta(details);
                returnList.Add(details);
            }

            AddOrUpdateDiveLogDetails(returnList);
            return returnList;
        }

        /// <summary>
        /// Uses the stored details metadata or, when none exists, a new unsaved one with UtcNow as
        /// creation time, and copies its field timestamps into the details.
        /// </summary>
        public void PopulateTimeStampsFromMeta(DiveLogDetails detail)
        {
            var deets = RetrieveOrCreateSyncV3MetadataDiveDetail(detail.DiveID, UtcNow());
            DiveLogDetailsTimeStampUtil.PopulateTimeStamps(detail, deets?.FieldTimeStamps);
        }

        public void AddOrUpdateDeleteSyncMetadata(SyncV3Metadata data)
        {
            AddOrUpdateDeleteSyncMetadatas(new List<SyncV3Metadata>() { data });
        }

        /// <summary>
        /// Sets Version on the passed metadata objects themselves before converting, so callers see
        /// the change.
        /// </summary>
        private void AddOrUpdateDeleteSyncMetadatas(List<SyncV3Metadata> metas)
        {
            if (metas == null || metas.Count == 0)
                return;

            foreach (var m in metas)
            {
                bool isLong = long.TryParse(m.Id, out var parsedLong);
                m.Version = isLong ? 1 : 2;
            }

            var listModels = metas.Select(x => SyncV3MetadataDelete.FromSyncV3Metadata(x)).ToList();
            Connection.InsertOrReplaceAll(listModels);
        }

        public List<SyncV3Metadata> GetDeleteSyncMetadataSince(DateTime sinceDateTime)
        {
            try
            {
                return Connection.Table<SyncV3MetadataDelete>().Where(diveLogToServerTimestamp => diveLogToServerTimestamp.LastModifiedServerTime >= sinceDateTime)
                        .ToList().Select(x => x.ToSyncV3Metadata()).ToList();
            }
            catch (SQLiteException e)
            {
                Debug.LogError($"SQLite Exception " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Everything runs in one transaction. The tombstone metadata is written, and the dive is
        /// removed from dive_logs, its records, details, sync metadata and log_data. The commit
        /// happens only after every id has been handled.
        /// </summary>
        public void SetDeletes(List<SyncV3Metadata> diveDeletesSyncMetadatas)
        {
            Connection.BeginTransaction();
            foreach (var diveDeletesSyncMetadata in diveDeletesSyncMetadatas)
            {
                // Also sets Version on the incoming metadata object, by the numeric-id rule.
                AddOrUpdateDeleteSyncMetadata(diveDeletesSyncMetadata);

                Connection.Delete<dive_logs>(diveDeletesSyncMetadata.Id);

                Connection.Query<dive_log_records>("delete from dive_log_records where diveLogID =?", diveDeletesSyncMetadata.Id);

                Connection.Delete<dive_details>(diveDeletesSyncMetadata.Id);

                Connection.Delete<SyncV3MetadataDiveLog>(diveDeletesSyncMetadata.Id);
                Connection.Delete<SyncV3MetadataDiveDetail>(diveDeletesSyncMetadata.Id);
            }

            var ids = diveDeletesSyncMetadatas.Select(x => x.Id).ToArray();
            LogDataTablePersistence.DeleteLogs(ids);
            Connection.Commit();
        }

        public void AddOrUpdateDiveLogDetails(DiveLogDetails details)
        {
            AddOrUpdateDiveLogDetails(details, UtcNow());
        }

        public void AddOrUpdateDiveLogDetails(IEnumerable<DiveLogDetails> details)
        {
            AddOrUpdateDiveLogDetails(details, UtcNow());
        }

        public void AddOrUpdateDiveLogDetails(DiveLogDetails diveLogDetails, DateTime lastModifierServerDateTime)
        {
            AddOrUpdateDiveLogDetails(new DiveLogDetails[] { diveLogDetails }, new DateTime[] { lastModifierServerDateTime });
        }

        /// <summary>
        /// Repeats the single server time once per detail, so the lists line up for the final
        /// overload.
        /// </summary>
        public void AddOrUpdateDiveLogDetails(IEnumerable<DiveLogDetails> details, DateTime lastModifierServerDataTime)
        {
            AddOrUpdateDiveLogDetails(details, Enumerable.Repeat(lastModifierServerDataTime, details.Count()));
        }

        /// <summary>
        /// Every details overload ends here. Metadata is prepared from all the given details before
        /// anything is written, and the details rows are then written before the metadata rows.
        /// </summary>
        public void AddOrUpdateDiveLogDetails(IEnumerable<DiveLogDetails> details, IEnumerable<DateTime> lmsts)
        {
            var ddetails = MapDiveLogDetailsToDiveDetails(details);
            var metaWrites = PrepareDiveDetailsMeta(details, lmsts);
            WriteDiveDetails(ddetails);
            WriteDiveDetailsMeta(metaWrites);
        }

        private void WriteDiveDetails(IEnumerable<dive_details> details)
        {
            if (details.Count() == 0)
            {
                return;
            }

            try
            {
                Connection.InsertOrReplaceAll(details);
            }
            catch (SQLiteException e)
            {
                Debug.LogError($"SQLite Exception " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Throws when the counts differ, before any metadata is read or built.
        /// </summary>
        private IEnumerable<SyncV3MetadataDiveDetail> PrepareDiveDetailsMeta(IEnumerable<DiveLogDetails> details, IEnumerable<DateTime> lmsts)
        {
            if (details.Count() != lmsts.Count())
            {
                throw new ArgumentException("details and lmsts must be the same size");
            }

            // UtcNow becomes the creation time of any metadata row made new here.
            var metasToWrite = UpdateSyncV3MetadataForDetails(details, UtcNow(), lmsts,
                                                                Settings.DeviceUniqueIdentifier);
            return metasToWrite;
        }

        private void WriteDiveDetailsMeta(IEnumerable<SyncV3MetadataDiveDetail> metasToWrite)
        {
            if (metasToWrite.Count() == 0)
            {
                return;
            }

            try
            {
                Connection.InsertOrReplaceAll(metasToWrite);
            }
            catch (SQLiteException e)
            {
                Debug.LogError($"SQLite Exception " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Items whose ToDBDetails throws become null and are filtered out. The sequence is lazy,
        /// so the conversions run when WriteDiveDetails enumerates it.
        /// </summary>
        private IEnumerable<dive_details> MapDiveLogDetailsToDiveDetails(IEnumerable<DiveLogDetails> logDetails)
        {
            //convert to DB
            var listUpdateDetailsErrors = new List<string>();
            var ddetails = logDetails.Select(x =>
            {
                try
                {
                    return x.ToDBDetails();
                }
                catch (Exception e)
                {
                    listUpdateDetailsErrors.Add("Error: " + e.Message + " Stack: " + e.StackTrace);
                    return null;
                }
            }).Where(x => x != null);

            if (listUpdateDetailsErrors.Count > 0)
            {
                Debug.LogError("Failed to update details: " + string.Join("\n", listUpdateDetailsErrors));
            }

            return ddetails;
        }

        /// <summary>
        /// Pairs the i-th time with the i-th detail's DiveID, then stamps each metadata row with
        /// this device, that time through RemoveMs, and the detail's field timestamps. A DiveID
        /// repeated in the input makes ToDictionary throw.
        /// </summary>
        private IEnumerable<SyncV3MetadataDiveDetail> UpdateSyncV3MetadataForDetails(IEnumerable<DiveLogDetails> details, DateTime diveLogCreationTime,
                                                       IEnumerable<DateTime> lmsts,
                                                       string deviceUniqueIdentifier)
        {
            var diveIds = details.Select(x => x.DiveID).ToArray();
            var tsMeta = details.ToDictionary(x => x.DiveID, x => DiveLogDetailsTimeStampUtil.GetTimeStamps(x));
            var lmstMeta = lmsts.Select((dt, i) => new { DiveID = diveIds[i], LastModifiedServerTime = dt }).ToDictionary(x => x.DiveID, x => x.LastModifiedServerTime);
            var metaList = RetrieveOrCreateSyncV3MetadataDiveDetail(diveIds, diveLogCreationTime);
            foreach (var meta in metaList)
            {
                meta.LastModifiedDevice = deviceUniqueIdentifier;
                meta.LastModifiedServerTime = lmstMeta[meta.Id].RemoveMs();
                meta.FieldTimeStamps = tsMeta[meta.Id];
            }

            return metaList;
        }

        protected async void OnProgress(int numerator, int denominator, string flavourtext)
        {
            var progressEvent = new ProgressEvent()
            {
                numerator = numerator,
                denominator = denominator,
                ProgressText = flavourtext
            };

            // Awaiting WaitForUpdate delays the event to the next update tick; with
            // SkipWaitForUpdate it fires at once.
            if(!SkipWaitForUpdate)
                await new WaitForUpdate();

            Progress?.Invoke(this, progressEvent);
        }

        /// <summary>
        /// Builds a log_data row from the decompressed bytes and stores it like any other row.
        /// </summary>
        public string UpsertLogData(string formatName, byte[] decompressed, string fileName, object otherData = null, uint createdUnixTime = 0)
        {
            var logData = LogDataUtil.CreateLogData(formatName, decompressed, fileName, otherData, createdUnixTime);

            return UpsertLogData(logData);
        }

        /// <summary>
        /// Writes the row and makes sure details exist; if that step throws, the row is deleted and
        /// the error rethrown. It then patches row and details with the current time, writes both
        /// again, notifies listeners and returns the id.
        /// </summary>
        public string UpsertLogData(log_data logData)
        {
            _logDataTablePersistence.WriteLogData(logData);

            try
            {
                HydrateDiveDetailsAsNeeded(new []{logData.log_id});
            }
            catch (Exception ex)
            {
                _logDataTablePersistence.DeleteLog(logData.log_id);
                throw ex;
            }
            //Update Dive Log Meta
            var diveLogDetails = GetDiveLogDetailsByIds(new List<string> { logData.log_id });
            var firstDetails = diveLogDetails.First();
            UpdateDiveLogsToMinVersion(new log_data[]{ logData }, new DiveLogDetails[] { firstDetails }, UtcNow().ToUnixTimeStamp());
            // Lets later edits to these details save themselves through AddOrUpdateDiveLogDetails.
            firstDetails.SaveDiveLogDetails = () => AddOrUpdateDiveLogDetails(firstDetails);
            // Written again because UpdateDiveLogsToMinVersion only changes the row in memory.
            _logDataTablePersistence.WriteLogData(logData);
            AddOrUpdateDiveLogDetails(firstDetails);
            OnUpsertDiveDetailsSiteUpdate?.Invoke(logData.log_id);
            return logData.log_id;
        }

        /// <summary>
        /// A null or empty array means every log_data id. Ids that already have a dive_details row
        /// are skipped, and the rest get details built from their log_data.
        /// </summary>
        private void HydrateDiveDetailsAsNeeded(string[] diveIds)
        {
            var writeAll = diveIds == null || diveIds.Length == 0;
            var writeIds = writeAll ? _logDataTablePersistence.GetAllLogIds() : diveIds;
            var listString = SQLLiteUtil.GetINConditionValues(writeIds);
            var hydratedIdsQuery = "SELECT DiveId FROM dive_details WHERE DiveId IN (" + listString + ")";
            var hydratedIds = Connection.Query<dive_details>(hydratedIdsQuery).Select(x => x.DiveId).ToArray();
            var needHydrationIds = writeIds.Except(hydratedIds).ToArray();
            Hydrate_dive_details_From_log_data(needHydrationIds, true);
        }

        /// <summary>
        /// With createNewDetails, details are built from the log_data row; without it, they come
        /// from GetDiveLogDetailsByIds, which creates blank ones when missing. Each result is saved
        /// with its metadata before the next row.
        /// </summary>
        private List<DiveLogDetails> Hydrate_dive_details_From_log_data(string[] ids, bool createNewDetails)
        {
            var returnList = new List<DiveLogDetails>();
            var logDataArray = _logDataTablePersistence.GetLogData(ids);
            for (int i = 0; i < logDataArray.Length; i++)
            {
                var diveLog = _logDataDiveLogs.GetDiveLog(logDataArray[i]);

                if (createNewDetails)
                {
                    diveLog.DiveLogDetails = _logDataDiveLogs.GetDiveLogDetails(logDataArray[i]);
                }
                else
                {
                    var diveIds = new List<string>() { logDataArray[i].log_id };
                    var diveLogDetails = GetDiveLogDetailsByIds(diveIds);
                    diveLog.DiveLogDetails = diveLogDetails.First();
                }

                AddOrUpdateDiveLogDetails(diveLog.DiveLogDetails);
                returnList.Add(diveLog.DiveLogDetails);
            }

            return returnList;
        }

        /// <summary>
        /// A null or empty array selects every log_data row. Only the fields in
        /// LogDataSyncInfoFieldSelection are read and mapped into sync items.
        /// </summary>
        public LogDataSyncItem[] GetLogDataSyncInfo(string[] ids = null)
        {
            var idConditional = SQLLiteUtil.GetINConditionValues(ids);
            var queryFields = string.Join(", ", LogDataSyncInfoFieldSelection);
            var query = "SELECT " + queryFields + " FROM log_data";
            if (ids != null && ids.Length > 0)
            {
                query += " WHERE log_id IN (" + idConditional + ")";
            }

            var logData = Connection.Query<log_data>(query).ToArray();
            var syncItems = new LogDataSyncItem[logData.Length];
            for (int i = 0; i < logData.Length; i++)
            {
                CloudServiceLogDataLambda.MapLogData(ref syncItems[i], logData[i], true);
            }

            return syncItems;
        }

        /// <summary>
        /// Returns at once when log_data does not exist. Otherwise it finds log_data ids with no
        /// dive_logs row and writes those dives. Single quotes in ids are doubled, following SQL
        /// string literal rules, before they go into the IN list.
        /// </summary>
        private void HydrateDiveInfoAsNeeded(string[] diveIds)
        {
            if (!SQLLiteUtil.DoesTableExist<log_data>(Connection))
            {
                return;
            }

            var writeAll = diveIds == null || diveIds.Length == 0;
            var writeIds = writeAll ? _logDataTablePersistence.GetAllLogIds() : diveIds;
            var listString = string.Join("','", writeIds.Select(id => id?.Replace("'", "''")));
            var hydratedIdsQuery = "SELECT diveId FROM dive_logs WHERE diveId IN ('" + listString + "')";
            var hydratedIds = Connection.Query<dive_logs>(hydratedIdsQuery).Select(x => x.diveId);
            var needHydrationIds = writeIds.Except(hydratedIds).ToArray();
            HydrateMissing_dive_logs_From_log_data(needHydrationIds);
        }

        /// <summary>
        /// Dives without samples get them from log_data before AddOrUpdateDiveLog writes the
        /// dive_logs row and records.
        /// </summary>
        private void HydrateMissing_dive_logs_From_log_data(string[] diveIds)
        {
            if (!SQLLiteUtil.DoesTableExist<log_data>(Connection))
            {
                return;
            }

            var divelogs = _logDataDiveLogs.GetDiveLogs(diveIds);
            foreach (var diveLog in divelogs)
            {
                if (diveLog.DiveLogSamples == null)
                {
                    var diveLogSamples = _logDataDiveLogs.GetDiveLogSamples(DiveLogSerialNumberUtil.GetDiveID(diveLog)).ToList();
                    diveLog.DiveLogSamples = diveLogSamples;
                }

                AddOrUpdateDiveLog(diveLog);
            }
        }

        /// <summary>
        /// A LIMIT 1 query checks whether any records exist. If they do, nothing is written;
        /// otherwise samples from log_data are converted and inserted in one transaction.
        /// </summary>
        private void HydrateDiveRecordSamplesAsNeeded(string diveId)
        {
            var dive_recordsQuery = "SELECT diveLogId FROM dive_log_records WHERE diveLogId=? LIMIT 1";
            var hydratedRecords = Connection.Query<dive_log_records>(dive_recordsQuery, diveId);
            if (hydratedRecords.Any())
            {
                return;
            }

            var diveSamples = _logDataDiveLogs.GetDiveLogSamples(diveId).ToList();
            var diveLogRecords = diveSamples.Select(x => x.ToDBRecord(diveId)).ToList();
            Connection.BeginTransaction();
            Connection.InsertAll(diveLogRecords);
            Connection.Commit();
        }
    }
}
