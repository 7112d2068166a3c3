/*
 * Reply shapes for uploading dive logs, dive log details and deletes. The three classes are
 * identical, each pairing an ErrorCode and a FailureMessage with UnprocessedIds and the returned
 * ServerTime.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Sync.SyncV3
{
    public class SetDiveLogDetailsResult
    {
        public int ErrorCode { get; set; }
        public string FailureMessage { get; set; }
        public List<string> UnprocessedIds { get; set; }
        public DateTime ServerTime { get; set; }
    }

   
    public class SetDiveLogsResult
    {
        public int ErrorCode { get; set; }
        public string FailureMessage { get; set; }
        public List<string> UnprocessedIds { get; set; }
        public DateTime ServerTime { get; set; }
    }
    
    public class SetDeletesResult
    {
        public int ErrorCode { get; set; }
        public string FailureMessage { get; set; }
        public List<string> UnprocessedIds { get; set; }
        public DateTime ServerTime { get; set; }
    }
}
