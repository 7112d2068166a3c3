/*
 * Holds the outcome of a connect command: success, error code and message, and the device id with
 * its connection type and protocol as integers.
 */
namespace SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection
{
    /// <summary>
    /// Reply to a connect command.
    /// </summary>
    public class ConnectionResult
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string DeviceId { get; set; }
        public int ConnectionType { get; set; }
        public int ConnectionProtocol { get; set; }
    }
}
