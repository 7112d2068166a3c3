/*
 * Result of a bonded-device query: a success flag, the bonded devices as DiscoveredDevice entries,
 * and error details on failure.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public class GetBondedDevicesResult : IResponseDTO
    {
        //response
        public bool Success { get; set; }
        public DiscoveredDevice[] BondedDevices { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
