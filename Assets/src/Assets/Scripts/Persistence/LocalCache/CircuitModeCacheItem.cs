using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Persistence.LocalCache
{
    /// <summary>
    /// The circuit settings a dive's samples passed through (one row of DataService's distinct
    /// query over dive_log_records).
    /// </summary>
    public class CircuitModeCacheItem
    {
        public string DiveId { get; set; }
        public int CircuitMode { get; set; }
        public int CircuitSwitchType { get; set; }

        public static Dictionary<string, List<CircuitModeCacheItem>> GetCircuitModeCacheDictionary(IDataService dataService)
        {
            return dataService.GetCircuitModesByDiveId()
                .GroupBy(item => item.DiveId)
                .ToDictionary(group => group.Key, group => group.ToList());
        }

        /// <summary>
        /// The header mode each setting stands for: open circuit 1 (OC), closed circuit 0 (CC) or,
        /// with the semi-closed switch, 4 (SC); -1 for a value outside these.
        /// </summary>
        public static IEnumerable<int> GetHeaderModes(IEnumerable<CircuitModeCacheItem> items)
        {
            return items.Select(item =>
                item.CircuitMode == DiveLogSample.CIRCUITMODE_OPEN ? CoreParserUtilities.Enums.DiveMode.OC_Tec
                : item.CircuitMode != DiveLogSample.CIRCUITMODE_CLOSED ? -1
                : item.CircuitSwitchType == DiveLogSample.CIRCUITSWITCHTYPE_SC ? CoreParserUtilities.Enums.DiveMode.SC
                : CoreParserUtilities.Enums.DiveMode.CC);
        }
    }
}
