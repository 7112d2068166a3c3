/*
 * Declares device connection. ConnectToDevice returns nothing, so its outcome arrives later
 * through the DiveComputerConnectResult event; a device's available protocols can also be queried
 * asynchronously.
 */
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using System;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection;

namespace Assets.Scripts.Communication.DeviceCommunication.Connection
{
    public interface IDeviceConnector
    {
        event EventHandler<ConnectToDiveComputerResult> DiveComputerConnectResult;
        void ConnectToDevice(string deviceId, int connectionType, string broadcastName = null);
        Task<ConnectionProtocolResult> GetAvailableConnectionProtocols(string deviceId, int connectionType);
    }
}
