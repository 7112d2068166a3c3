using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache.LogData;

namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// One batch of raw log data from the cloud; ErrorCode 0 means the batch came back whole.
    /// </summary>
    public class GetLogDataResponse
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public LogDataDTO[] Logs { get; set; } = new LogDataDTO[0];
        public List<string> UnprocessedIds { get; set; } = new List<string>();
    }

    /// <summary>
    /// The sync state of every raw log the cloud holds for the user, tombs included.
    /// </summary>
    public class GetLogDataSyncInfoResponse
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public List<LogDataSyncInfoDTO> Items { get; set; } = new List<LogDataSyncInfoDTO>();
    }

    public class LogDataSyncInfoDTO
    {
        public string log_id { get; set; }
        public uint created_unixtime { get; set; }
        public uint modified_unixtime { get; set; }
        public string format { get; set; }
        public int format_version { get; set; }
    }
}
