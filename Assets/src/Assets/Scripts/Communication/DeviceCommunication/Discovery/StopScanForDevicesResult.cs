/*
 * Result of a request to stop a scan.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public class StopScanForDevicesResult : IResponseDTO
    {
        public const int SCAN_NOT_IN_PROGRESS = 1;
        /// <summary>
        /// Error codes belong to each result type: 2 means an unknown error here, but hardware
        /// unavailable in ScanForDevicesResult.
        /// </summary>
        public const int ERROR_UNKNOWN_ERROR = 2;

        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
