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
    }
}
