using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware
{
    /// <summary>
    /// A fetched firmware image, or why it could not be fetched.
    /// </summary>
    public class FirmwareResponse : IResponseDTO
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public byte[] FirmwareBytes { get; set; }
    }
}
