/*
 * Keeps the active database's dives in memory and in step with writes, so list views need not
 * query SQLite. A full load goes through LoadAllDivesAsync, which swaps in the new list, raises
 * the loading events and then an InvalidateAll. Targeted changes go through ReloadDives or
 * RemoveFromCache, which raise Invalidated with the affected ids. Every dive placed in the list
 * gets a SaveDiveLogDetails callback that writes details back through this cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Persistence.LocalCache.LogData;

namespace Assets.Scripts.Persistence.LocalCache
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The active user's dives held in memory over their DataService: the dive list (DiveListCache)
    /// and the most recently read samples (DiveLogRecordsCache). Changes go to the database first
    /// and are then announced through Invalidated.
    /// </summary>
    public class LocalCache : ILocalCache
    {
        /// <summary>
        /// UseThisDataService replaces this field, and every read and write goes to whichever
        /// service is set at that moment.
        /// </summary>
        private IDataService _dataService;
        private readonly DiveListCache _diveListCache = new DiveListCache();
        private readonly DiveLogRecordsCache _diveLogRecordsCache = new DiveLogRecordsCache();
        /// <summary>
        /// True only while LoadAllDivesAsync is reading the database.
        /// </summary>
        private bool _isLoading;

        public event EventHandler<InvalidateEvent<string>> Invalidated;
        public event Action<int, int> OnLoadingProgressUpdate;
        public event Action<LoadDivesReport> OnLoadingProgressFinished;
        public event Action<LoadDivesReport> OnLoadingProgressError;
        public event Action<string> OnAddedDiveLogIds;

        public LocalCache(IDataService dataService)
        {
            _dataService = dataService;
        }

        /// <summary>
        /// Requires the active service to be a DataService; otherwise the cast throws.
        /// </summary>
        public CustomDiveComputerService CustomDCService => ((DataService)_dataService).CustomDiveComputerService;

        /// <summary>
        /// The clock the active data service stamps changes with.
        /// </summary>
        public void SetDateTimeCallback(Func<DateTime> utcNow)
        {
            _dataService.SetDateTimeCallback(utcNow);
        }

        public IDataService GetActiveDataService()
        {
            return _dataService;
        }

        public void UseThisDataService(IDataService dataService)
        {
            _dataService = dataService;
            DataServiceUpdated();
        }

        /// <summary>
        /// Drops what was read from the previous database and reads the dives of the current one.
        /// </summary>
        public void DataServiceUpdated()
        {
            // Both caches are emptied before the reload, so nothing read from the previous
            // database is served while loading.
            _diveListCache.Clear();
            _diveLogRecordsCache.Clear();
            ReloadDivesForCurrentUser();
        }

        public bool IsLoading()
        {
            return _isLoading;
        }

        /// <summary>
        /// Fire-and-forget: the call returns at the first await. Completion is signalled only by
        /// OnLoadingProgressFinished and Invalidated.
        /// </summary>
        public async void ReloadDivesForCurrentUser()
        {
            await LoadAllDivesAsync();
        }

        public async Task LoadAllDivesAsync()
        {
            _isLoading = true;
            LoadDivesReport report;
            try
            {
                var (diveLogs, loadReport) = await _dataService.GetDiveLogsAsync(_dataService.GetAllIds(),
                    (current, total) => OnLoadingProgressUpdate?.Invoke(current, total));
                report = loadReport ?? new LoadDivesReport();
                // The caches are cleared only after the read succeeds, so a failed load leaves the
                // previous list in place.
                _diveListCache.Clear();
                _diveLogRecordsCache.Clear();
                _diveListCache.AddDiveLogsToCache(diveLogs, _dataService);
                // Each loaded dive gets its details save callback.
                diveLogs.ForEach(HandOnSave);
            }
            catch (Exception e)
            {
                // Any exception becomes a report with Code 1, so the events below still fire.
                report = new LoadDivesReport { Exception = e, Code = 1 };
            }
            finally
            {
                // The flag is cleared before any event is raised, so handlers already see
                // IsLoading as false.
                _isLoading = false;
            }

            // The error event fires in addition to Finished, not instead of it. For example, a
            // report with FailedCount 2 raises both events.
            if (report.Exception != null || report.FailedCount > 0)
            {
                OnLoadingProgressError?.Invoke(report);
            }
            OnLoadingProgressFinished?.Invoke(report);
            // Raised even after a failure, telling every view to redraw from the cache.
            Invalidated?.Invoke(this, new InvalidateEvent<string> { InvalidateAll = true, ChangeSource = InvalidateEvent<string>.ChangeSources.Local });
        }

        /// <summary>
        /// Reads the given dives again from the database; ids no longer stored leave the list.
        /// </summary>
        public void ReloadDives(string[] diveIds, InvalidateEvent<string>.ChangeSources changeSource = InvalidateEvent<string>.ChangeSources.Local)
        {
            // The stored ids are read once, so each requested id is checked without a query per
            // dive.
            var storedIds = new HashSet<string>(_dataService.GetAllIds());
            int addedOrDeleted = 0;
            foreach (var diveId in diveIds)
            {
                bool wasCached = _diveListCache.ContainsKey(diveId);
                // Cached samples may belong to any changed dive, so the records cache is emptied.
                // An empty diveIds leaves it untouched and still raises an event with no ids.
                _diveLogRecordsCache.Clear();
                // A stored id is re-read and counted only if it was not already listed. An id gone
                // from the database leaves the list and counts as removed, and an id neither
                // stored nor cached is ignored. For example, if a is cached and still stored and b
                // is newly stored, NumAddedOrDeleted is 1.
                if (storedIds.Contains(diveId))
                {
                    _diveListCache.SetDiveLog(_dataService, diveId);
                    HandOnSave(_diveListCache.GetDiveLog(diveId));
                    addedOrDeleted += wasCached ? 0 : 1;
                }
                else if (wasCached)
                {
                    _diveListCache.Remove(diveId);
                    addedOrDeleted++;
                }
            }

            // Ids holds every requested id, including ones that were ignored.
            Invalidated?.Invoke(this, new InvalidateEvent<string> { Ids = diveIds, NumAddedOrDeleted = addedOrDeleted, ChangeSource = changeSource });
        }

        public void InvalidateDiveIds(IEnumerable<string> diveIds, InvalidateEvent<string>.ChangeSources changeSource)
        {
            ReloadDives(diveIds.ToArray(), changeSource);
        }

        public void BroadcastDiveIdAdded(string diveId)
        {
            OnAddedDiveLogIds?.Invoke(diveId);
        }

        /// <summary>
        /// The cached dives that pass the filter (all of them for a null filter).
        /// </summary>
        public void ClearCache()
        {
            // Empties both caches without reloading and without raising Invalidated, unlike
            // DataServiceUpdated.
            _diveListCache.Clear();
            _diveLogRecordsCache.Clear();
        }

        public List<DiveLog> GetDiveLogList(Func<DiveLog, bool> filter = null)
        {
            // A null filter returns every cached dive. The result is a new list, so callers may
            // change it without touching the cache.
            return _diveListCache.Values.Where(diveLog => filter == null || filter(diveLog)).ToList();
        }

        public DiveLog GetDiveLog(string diveId)
        {
            return _diveListCache.GetDiveLog(diveId);
        }

        public List<DiveLog> GetDiveLogsByIds(List<string> diveIds)
        {
            // Ids not in the list are dropped, so the result can be shorter than diveIds.
            return diveIds.Select(GetDiveLog).Where(diveLog => diveLog != null).ToList();
        }

        public List<DiveLogSample> GetRawDiveLogRecords(string diveId)
        {
            return _diveLogRecordsCache.GetRawDiveLogRecords(_dataService, diveId);
        }

        public List<DiveLogSample> GetDisplayableDiveLogRecords(string diveId)
        {
            var diveLog = GetDiveLog(diveId);
            // A dive not in the list gives an empty list without reading any samples.
            return diveLog == null ? new List<DiveLogSample>() : _diveLogRecordsCache.GetDisplayableDiveLogRecords(_dataService, diveLog);
        }

        public StoredDiveComputer[] GetStoredDiveComputers()
        {
            // CreateTable runs first so the read also works on a database that has never stored a
            // dive computer.
            _dataService.Connection.CreateTable<StoredDiveComputer>();
            return _dataService.Connection.Table<StoredDiveComputer>().ToArray();
        }

        /// <summary>
        /// Stores the dive with its details as log data, as the imports do, and shows it in the list.
        /// </summary>
        public void AddOrUpdate(DiveLog diveLog)
        {
            // The dive is written first and then read back, so the list holds what was stored
            // rather than the object passed in.
            ImportDiveUtil.ImportDiveLog(_dataService, diveLog);
            ReloadDives(new[] { diveLog.GetDiveID() });
        }

        /// <summary>
        /// The details panels edit a cached dive's details in place and then call their save.
        /// </summary>
        private void HandOnSave(DiveLog diveLog)
        {
            var details = diveLog?.DiveLogDetails;
            // Null dives and dives without details are skipped. The callback captures this details
            // object, so saving writes that object even after a later reload replaced the list
            // entry.
            if (details != null) details.SaveDiveLogDetails = () => UpdateDiveLogDetails(details);
        }

        public void UpdateDiveLogDetails(DiveLogDetails details)
        {
            // The database is written first, then the list, then the event, so listeners that read
            // the cache see the saved details.
            _dataService.AddOrUpdateDiveLogDetails(details);
            _diveListCache.UpdateDetails(details);
            Invalidated?.Invoke(this, new InvalidateEvent<string> { Ids = new[] { details.DiveID }, ChangeSource = InvalidateEvent<string>.ChangeSources.Local });
        }

        public void Delete(List<string> diveIds)
        {
            // The dives are removed from the database before they are removed from memory.
            _dataService.RemoveDiveLogsByIds(diveIds.ToArray());
            RemoveFromCache(diveIds);
        }

        public void RemoveFromCache(List<string> diveIds, InvalidateEvent<string>.ChangeSources changeSource = InvalidateEvent<string>.ChangeSources.Local)
        {
            foreach (var diveId in diveIds)
            {
                _diveListCache.Remove(diveId);
            }
            _diveLogRecordsCache.Clear();
            // NumAddedOrDeleted counts every given id, including ids that were not cached.
            Invalidated?.Invoke(this, new InvalidateEvent<string> { Ids = diveIds, NumAddedOrDeleted = diveIds.Count, ChangeSource = changeSource });
        }
    }
}
