/*
 * Result shapes for fetching dive logs, dive log details and deletes by Id. Each one carries an
 * ErrorCode and a FailureMessage next to its payload, and the log and detail results also list
 * UnprocessedIds.
 */
using System.Collections.Generic;
using DiveLogModels;

namespace Assets.Scripts.Sync.SyncV3
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class GetDiveLogDetailsByIdsResult
    {
        public int ErrorCode { get; set; }
        public string FailureMessage { get; set; }
        public List<DiveLogDetails> DiveLogDetails { get; set; }
        public List<string> UnprocessedIds { get; set; }
    }
    
    public class GetDiveLogsByIdsResult
    {
        public int ErrorCode { get; set; }
        public string FailureMessage { get; set; }
        public List<string> UnprocessedIds { get; set; }
        /// <summary>
        /// DiveLog here means DiveLog.DataModel.DiveLog, because of the alias declared inside the
        /// namespace block.
        /// </summary>
        public List<DiveLog> DiveLogs { get; set; }
    }
    
    public class GetDeletesByIdsResult
    {
        public int ErrorCode { get; set; }
        public string FailureMessage { get; set; }
        public List<Persistence.LocalCache.Schema.DeletedLogs> Deletes { get; set; }
    }
}
