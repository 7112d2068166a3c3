/*
 * Result of asking which scan types the hardware supports: the available ConnectionType codes,
 * plus success and error details.
 */
using System.Collections.Generic;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public class RequestAvailableScanTypesResult : IResponseDTO
    {
        //error codes
        public const int ERROR_HARDWARE_UNAVAILABLE = 2;

        public bool Success { get; set; }
        public List<int> AvailableScanTypes;

        //the additional error info
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
