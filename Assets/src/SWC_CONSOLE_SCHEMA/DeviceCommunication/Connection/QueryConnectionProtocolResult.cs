using System.Collections.Generic;

namespace SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection
{
    /// <summary>
    /// Reply to a protocols command: the ConnectionProtocol values the device offers.
    /// </summary>
    public class QueryConnectionProtocolResult
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public List<int> ConnectionProtocols { get; set; }
    }
}
