/*
 * Outcome of a disconnect request: a success flag and, on failure, a numeric error code and
 * message.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public class DisconnectFromDiveComputerResult: IResponseDTO
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
