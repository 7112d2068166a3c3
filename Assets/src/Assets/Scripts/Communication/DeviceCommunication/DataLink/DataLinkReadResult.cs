/*
 * Generic result of a data-link read: a payload of type T plus a success flag, error code and
 * error message.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink
{
    public class DataLinkReadResult<T> : IResponseDTO
    {
        public T Data { get; set; }


        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
