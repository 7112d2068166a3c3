// Stand-in for the Windows Bluetooth stack: the outcome of a connect, with the data link on success.
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace SWC_NET.DeviceCommunication.Connection.Windows10
{
    public class DeviceConnectionResult : IResponseDTO
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        [Newtonsoft.Json.JsonIgnore] public IDiveComputerDataLink DeviceConnection { get; set; }
    }
}
