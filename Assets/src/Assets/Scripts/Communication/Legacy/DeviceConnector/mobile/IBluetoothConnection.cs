/*
 * Declares the mobile Bluetooth link. Initialize optionally takes a dive computer, ConnectTo opens
 * a device by ID, and Send writes raw bytes. Incoming bytes arrive through DataReceived rather
 * than as a return value. Link status events, discovery, connect and disconnect notices and a
 * failed-initialisation event report the rest, and Disconnect accepts an optional success
 * callback.
 */
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using Assets.Scripts.Communication.Legacy.DeviceConnector.mobile;
using Assets.Scripts.DataModels.Variable_Classes;
using DiveComputer = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer;
using System;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.mobile
{
    public interface IBluetoothConnection
    {
        event EventHandler DeviceConnected;
        event EventHandler DeviceDisconnected;
        event EventHandler<DeviceDiscoveredEvent> DeviceDiscovered;

        event EventHandler<DataReceivedEventArgs> DataReceived;
        event EventHandler<LinkStatusInfoEventArgs> LinkStatusInfo;
        event EventHandler<LinkStatusErrorEventArgs> LinkStatusError;
        event EventHandler OnBluetoothFailedInitialization;
       
        void ConnectTo(string deviceid);
        void Initialize(DiveComputer dc = null);
        void Disconnect(Action OnSuccess = null);
        void Send(byte[] data);
    }
}
