/*
 * Identity, connection type number and protocol number describing one connected device.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Application
{
    public interface IConnectedDevice
    {
        string DeviceId { get; set; }
        int ConnectionType { get; set; }

        int ConnectionProtocol { get; set; }
    }
}
