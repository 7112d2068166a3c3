/*
 * Keeps dive logs in memory keyed by dive ID, beside a per-dive list of circuit mode items fetched
 * from IDataService. Each time logs are added or reloaded, the header's DisplayMode is recomputed.
 * It starts from the header Mode and may be replaced by the record modes in the circuit mode list.
 * Remove and Clear act on both dictionaries together.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache.Schema;
using DiveLogModels;
using ExtendedCoreParserUtilities;

namespace Assets.Scripts.Persistence.LocalCache
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class DiveListCache
    {
        /// <summary>
        /// Keyed by the ID that DiveLogSerialNumberUtil.GetDiveID derives from each log.
        /// </summary>
        private Dictionary<string, DiveLog?> _cache = new Dictionary<string, DiveLog?>();
        private Dictionary<string, List<CircuitModeCacheItem>> _circuitModeCache = new Dictionary<string, List<CircuitModeCacheItem>>();

        public Dictionary<string, DiveLog?>.ValueCollection Values => _cache.Values;

        /// <summary>
        /// A log whose ID is already cached overwrites the old entry. The circuit mode dictionary
        /// is then replaced wholesale, and DisplayMode is recomputed for every cached log, not only
        /// the new ones.
        /// </summary>
        public void AddDiveLogsToCache(List<DiveLog> listWithRaw, IDataService dataService)
        {
            foreach (var diveLog in listWithRaw)
            {
                _cache[DiveLogSerialNumberUtil.GetDiveID(diveLog)] = diveLog;
            }

            _circuitModeCache = CircuitModeCacheItem.GetCircuitModeCacheDictionary(dataService);
            foreach (var item in _cache)
            {
                SetupDisplayModeFor(item.Value, _circuitModeCache);
            }
        }

        /// <summary>
        /// An ID that is not present is ignored by both Remove calls.
        /// </summary>
        public void Remove(string diveId)
        {
            _cache.Remove(diveId);
            _circuitModeCache.Remove(diveId);
        }
        
        public void Clear()
        {
            _cache = new();
            _circuitModeCache = new();
        }

        public bool ContainsKey(string diveId)
        {
            return _cache.ContainsKey(diveId);
        }

        /// <summary>
        /// Returns null for a null or empty ID, or for a dive that is not cached.
        /// </summary>
        public DiveLog GetDiveLog(string diveId)
        {
            if (string.IsNullOrEmpty(diveId))
                return null;

            if (!_cache.TryGetValue(diveId, out var log))
                return null;
            return log;
        }

        /// <summary>
        /// Reloads one dive and its circuit modes from the data service. Both entries are keyed by
        /// the ID derived from the loaded log rather than by the passed diveId.
        /// </summary>
        public void SetDiveLog(IDataService dataService, string diveId)
        {
            var log = dataService.GetDiveLogByIdWithRaw(diveId);
            var displayModes = dataService.GetCircuitModeByDiveId(DiveLogSerialNumberUtil.GetDiveID(log));
            _cache[DiveLogSerialNumberUtil.GetDiveID(log)] = log;
            _circuitModeCache[DiveLogSerialNumberUtil.GetDiveID(log)] = displayModes.ToList();

            SetupDisplayModeFor(log, _circuitModeCache);
        }

        /// <summary>
        /// Details for a dive that is not cached are dropped.
        /// </summary>
        public void UpdateDetails(DiveLogDetails details)
        {
            if (!_cache.ContainsKey(details.DiveID))
                return;

            _cache[details.DiveID].DiveLogDetails = details;
        }

        public void UpdateDetails(List<DiveLogDetails> details)
        {
            foreach (var detail in details)
            {
                UpdateDetails(detail);
            }
        }

        private static void SetupDisplayModeFor(DiveLog log, IReadOnlyDictionary<string, List<CircuitModeCacheItem>> circuitModeCache)
        {
            // Defaults to the header Mode, so a dive with no circuit mode entry keeps it.
            log.DiveLogHeader.DisplayMode = log.DiveLogHeader.Mode;
            
            if (circuitModeCache.TryGetValue(DiveLogSerialNumberUtil.GetDiveID(log), out var circuittModeCacheItems))
                log.DiveLogHeader.DisplayMode = GetDisplayModeForDiveLog(log, circuittModeCacheItems);
        }

        private static int GetDisplayModeForDiveLog(DiveLog diveLog, List<CircuitModeCacheItem> circuitModeCacheItems)
        {
            var diveLogHeaderMode = diveLog.DiveLogHeader.Mode;
            var diveLogRecords = CircuitModeCacheItem.GetHeaderModes(circuitModeCacheItems).ToArray();

            return GetDisplayModeForDiveLogFromHeaderRecordModes(diveLogHeaderMode, diveLogRecords);
        }

        /// <summary>
        /// Only header modes -1, 0, 1, 4 and 5 look at the record modes. For example, header 0 with
        /// records [1, 1, 3] gives 3, [1, -1, 3] gives 0, and [1, 1] gives 1, while header 2 gives
        /// 2 whatever the records are.
        /// </summary>
        private static int GetDisplayModeForDiveLogFromHeaderRecordModes(int diveLogHeaderMode, int[] diveLogRecordHeaderModes)
        {
            if (diveLogHeaderMode is -1 or 0 or 1 or 4 or 5)
            {
                if (diveLogRecordHeaderModes.Length == 0)
                    return diveLogHeaderMode;
                
                foreach (var mode in diveLogRecordHeaderModes)
                {
                    if (mode == -1)
                        return diveLogHeaderMode;
                    if (mode != 1)
                        return mode;
                }
                // Reached only when every record mode is 1.
                return 1;
            }

            return diveLogHeaderMode;
        }
    }
}
