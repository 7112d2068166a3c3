/*
 * Caches the sample lists for dives, keyed by dive ID, so repeated requests skip the data service.
 * A miss fetches the samples through IDataService and stores them with an access time. A hit
 * refreshes that time, and the eviction step uses it to drop the least recently accessed entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using DiveLogModels;
using ExtendedCoreParserUtilities;

namespace Assets.Scripts.Persistence.LocalCache
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class DiveLogRecordsCache
    {
        private Dictionary<string, DiveLogRecordsCacheItem> _cachedDiveLogRecords = new Dictionary<string, DiveLogRecordsCacheItem>();

        private int _maxCapacity;
        private const int DEFAULT_MAX_CAPACITY = 50;

        private class DiveLogRecordsCacheItem
        {
            public string DiveId;
            public DateTime LastAccessedTime;
            public List<DiveLogSample> RawDiveLogRecordsCache;
        }

        public DiveLogRecordsCache(int maxCapacity = DEFAULT_MAX_CAPACITY)
        {
            _maxCapacity = maxCapacity;
        }

        public List<DiveLogSample> GetDisplayableDiveLogRecords(IDataService dataService, DiveLog diveLog)
        {
            // Looks up the raw samples by the dive ID taken from the log, then passes them to the
            // trimmer.
            var diveLogs = GetRawDiveLogRecords(dataService, DiveLogSerialNumberUtil.GetDiveID(diveLog));
            return DiveLogSampleTrimmer.GetDisplayableSamples(diveLog, diveLogs);
        }

        public List<DiveLogSample> GetRawDiveLogRecords(IDataService dataService, string diveId)
        {
            if (_cachedDiveLogRecords.TryGetValue(diveId, out var cachedRecord))
            {
                // A hit returns the stored list itself, so every caller shares one instance.
                cachedRecord.LastAccessedTime = DateTime.Now;
                return cachedRecord.RawDiveLogRecordsCache;
            }

            // Eviction runs only when the count already exceeds the capacity. With the default of
            // 50, the count reaches 51, and each later miss removes one entry and adds one, so it
            // stays at 51.
            if (_cachedDiveLogRecords.Count > _maxCapacity)
            {
                // An entry with a null value sorts as tick zero, so it is removed first.
                var oldestItem = _cachedDiveLogRecords.OrderBy(keyValuePair => keyValuePair.Value?.LastAccessedTime.Ticks ?? 0L).First();
                if (_cachedDiveLogRecords.ContainsKey(oldestItem.Key))
                {
                    _cachedDiveLogRecords.Remove(oldestItem.Key);
                }
            }

            var diveLogRecords = dataService.GetDiveLogRecordsWithRaw(diveId);
            _cachedDiveLogRecords[diveId] = new DiveLogRecordsCacheItem(){ DiveId = diveId, LastAccessedTime = DateTime.Now, RawDiveLogRecordsCache = diveLogRecords };
            return diveLogRecords;
        }

        /// <summary>
        /// After this, the next request for any dive goes to the data service again.
        /// </summary>
        public void Clear()
        {
            _cachedDiveLogRecords.Clear();
        }
    }
}
