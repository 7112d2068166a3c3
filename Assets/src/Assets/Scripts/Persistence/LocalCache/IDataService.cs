/*
 * Declares the per-user dive database that the cache, imports and sync share. It covers connection
 * handling, schema versioning, reading dives with or without raw samples, writing dives and
 * details, and recording sync metadata and deletions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Sync.SyncV3;

namespace Assets.Scripts.Persistence.LocalCache
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The dive database of one user (DataService): dives, samples, details and their sync
    /// metadata in SQLite.
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// Exposes the SQLite connection itself. LocalCache uses it directly to create and read the
        /// StoredDiveComputer table.
        /// </summary>
        SQLiteConnection Connection { get; }
        /// <summary>
        /// Gives access to the log_data rows, which hold each dive's source bytes and format.
        /// </summary>
        LogDataTablePersistence LogDataTablePersistence { get; }

        void CloseConnection();
        void SetDateTimeCallback(Func<DateTime> dateTimeCallback);
        DataServicePatcher.PatchReport UpdateDbToMinVersion();
        void BatchAndUpdateDiveLogsToMinVersion(string[] diveIds, uint timeStamp = 0);
        bool DatabaseNeedsUpdating();
        void DropDB();
        int GetDBVersion();

        /// <summary>
        /// Loads many dives in one call, reporting progress as (current, total) and returning a
        /// report alongside the list. LocalCache treats a null report as empty.
        /// </summary>
        Task<(List<DiveLog>, LoadDivesReport)> GetDiveLogsAsync(string[] ids, Action<int, int> progressCallback = null);
        string[] GetAllIds();
        DiveLog GetDiveLog(string diveId);
        List<DiveLog> GetDiveLogsByIds(List<string> diveIds);
        /// <summary>
        /// The WithRaw reads include the dive's raw samples. Database export serialises these when
        /// a dive has no log_data row.
        /// </summary>
        DiveLog GetDiveLogByIdWithRaw(string diveId);
        List<DiveLogSample> GetDiveLogRecordsWithRaw(string diveId);
        IEnumerable<CircuitModeCacheItem> GetCircuitModeByDiveId(string diveId);
        IEnumerable<CircuitModeCacheItem> GetCircuitModesByDiveId();

        void AddOrUpdateDiveLogAndDetailsWithUTCNow(DiveLog log);
        void AddOrUpdateDiveLogDetails(DiveLogDetails details);
        void AddOrUpdateDiveLogDetails(IEnumerable<DiveLogDetails> details, IEnumerable<DateTime> lmsts);
        List<DiveLog> RemoveDiveLogsByIds(string[] diveIds);
        void SetDeletes(List<SyncV3Metadata> diveDeletesSyncMetadatas);
        LogDataSyncItem[] GetLogDataSyncInfo(string[] ids = null);
        List<DiveLog> GetDiveLogsWithRaw();
        IEnumerable<Schema.DeletedLogs> GetDeletedLogs();
        void AddOrUpdateDiveLogSyncMetadata(SyncV3Metadata data);
        void AddOrUpdateDiveLogDetailsSyncMetadata(SyncV3Metadata data);
        void AddOrUpdateDeleteSyncMetadata(SyncV3Metadata data);
    }
}
