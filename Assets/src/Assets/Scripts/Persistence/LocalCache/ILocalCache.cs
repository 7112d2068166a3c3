/*
 * Declares how the UI reads and changes dives without knowing which data service is active. Views
 * subscribe to Invalidated to refresh after any change, and to the loading events during a full
 * reload.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache.Schema;

namespace Assets.Scripts.Persistence.LocalCache
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The app's in-memory view of the active user's dive database: the dive list, samples and
    /// details, with events when dives change or finish loading.
    /// </summary>
    public interface ILocalCache
    {
        /// <summary>
        /// In LocalCache the event carries either InvalidateAll or a list of ids, together with how
        /// many dives were added or removed and where the change came from.
        /// </summary>
        event EventHandler<InvalidateEvent<string>> Invalidated;
        event Action<int, int> OnLoadingProgressUpdate;
        event Action<LoadDivesReport> OnLoadingProgressFinished;
        event Action<LoadDivesReport> OnLoadingProgressError;
        event Action<string> OnAddedDiveLogIds;

        CustomDiveComputerService CustomDCService { get; }

        IDataService GetActiveDataService();
        /// <summary>
        /// In LocalCache, swapping the data service clears both caches and reloads every dive.
        /// </summary>
        void UseThisDataService(IDataService dataService);
        void DataServiceUpdated();
        bool IsLoading();
        void ReloadDivesForCurrentUser();
        /// <summary>
        /// In LocalCache, requested ids no longer in the database leave the list, and the source
        /// defaults to Local.
        /// </summary>
        void ReloadDives(string[] diveIds, InvalidateEvent<string>.ChangeSources changeSource = InvalidateEvent<string>.ChangeSources.Local);
        void InvalidateDiveIds(IEnumerable<string> diveIds, InvalidateEvent<string>.ChangeSources changeSource);
        void BroadcastDiveIdAdded(string diveId);

        List<DiveLog> GetDiveLogList(Func<DiveLog, bool> filter = null);
        DiveLog GetDiveLog(string diveId);
        List<DiveLog> GetDiveLogsByIds(List<string> diveIds);
        List<DiveLogSample> GetRawDiveLogRecords(string diveId);
        List<DiveLogSample> GetDisplayableDiveLogRecords(string diveId);
        StoredDiveComputer[] GetStoredDiveComputers();

        void AddOrUpdate(DiveLog diveLog);
        void UpdateDiveLogDetails(DiveLogDetails details);
        void Delete(List<string> diveIds);
        void RemoveFromCache(List<string> diveIds, InvalidateEvent<string>.ChangeSources changeSource = InvalidateEvent<string>.ChangeSources.Local);
    }
}
