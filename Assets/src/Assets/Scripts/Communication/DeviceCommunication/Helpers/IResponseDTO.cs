/*
 * Common result shape: a success flag plus an error code and message.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Helpers
{
    public interface IResponseDTO
    {
        bool Success { get; set; }
        int ErrorCode { get; set; }
        string ErrorMessage { get; set; }
    }
}
