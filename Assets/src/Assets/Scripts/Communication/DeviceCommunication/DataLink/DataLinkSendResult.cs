/*
 * Result of a data-link send: a success flag, error code and error message, with no payload.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink
{
    public class DataLinkSendResult : IResponseDTO
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
