/*
 * Result of an attempt to connect to a dive computer. It holds a success flag, a numeric error
 * code from the constants below, a message and any exception that was caught. On success it also
 * carries the device id and the connected-device handle.
 */
using System;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public class ConnectToDiveComputerResult : IResponseDTO
    {
        /// <summary>
        /// Callers compare ErrorCode against these values, so a new code must not reuse 1 to 5 or
        /// 133.
        /// </summary>
        public const int COULD_NOT_PARSE_ADDRESS = 1;
        public const int UNKNOWN_CONNECTION_TYPE = 2;
        public const int COULD_NOT_CONNECT = 3;
        public const int COULD_NOT_CONNECT_133 = 133;
        public const int BLUETOOTH_NOT_ENABLED = 4;
        public const int NO_SHEARWATER_SERVICE = 5;

        public string DeviceId;
        public IConnectedDevice ConnectedDevice;

        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public Exception Exception { get; set; }
    }
}
