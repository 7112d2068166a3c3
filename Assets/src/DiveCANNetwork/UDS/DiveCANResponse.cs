using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace DiveCANNetwork.UDS
{
    /// <summary>
    /// The outcome of one UDS exchange: the parsed reply, or the device's negative reply, or a link error.
    /// </summary>
    public class DiveCANResponse<T> : IResponseDTO
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public T Response { get; set; }
        public NegativeResponse NegativeResponse { get; set; }
    }

    public static class ResponseDTOExtensions
    {
        /// <summary>
        /// Copies the failure of an earlier step into this response and returns it.
        /// </summary>
        public static T PropagateErrorFrom<T>(this T response, IResponseDTO source) where T : IResponseDTO
        {
            response.Success = source.Success;
            response.ErrorCode = source.ErrorCode;
            response.ErrorMessage = source.ErrorMessage;
            return response;
        }
    }
}
