/*
 * Defines the scan result and the empty event args raised when a scan finishes.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    /// <summary>
    /// Carries no data; the event itself is the signal.
    /// </summary>
    public class ScanFinishedEventArgs
    {
        public ScanFinishedEventArgs()
        {
        }
    }

    public class ScanForDevicesResult : IResponseDTO
    {
        //error codes
        public const int ERROR_SCAN_MODE_UNSUPPORTED = 1;
        public const int ERROR_HARDWARE_UNAVAILABLE = 2;
        public const int ERROR_UNKNOWN_ERROR = 3;
        public const int ERROR_BLUETOOTH_NOT_ENABLED = 4;

        public bool Success { get; set; }
        /// <summary>
        /// The ConnectionType code that was actually started, which can differ from the one
        /// requested: the iOS adaptor reports LE for any request.
        /// </summary>
        public int InitiatedScanType { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
