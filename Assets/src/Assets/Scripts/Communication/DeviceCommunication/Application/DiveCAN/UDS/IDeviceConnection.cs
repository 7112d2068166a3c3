/*
 * Contract for a raw device link: it connects and disconnects, sends byte arrays, and raises
 * connection, disconnection and received-data events alongside the inherited link status events.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public interface IDeviceConnection : ILinkStatusDispatcher
    {
        event EventHandler DeviceConnected;
        event EventHandler DeviceDisconnected;
        event EventHandler<DataReceivedEventArgs> DataReceived;
        void Connect();
        void Disconnect();
        void Send(byte[] data);
        int DeviceTransportProtocol { get; }
    }
}
