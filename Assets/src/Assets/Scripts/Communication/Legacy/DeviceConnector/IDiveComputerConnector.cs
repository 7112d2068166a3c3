/*
 * Declares the legacy dive computer connector. Its calls return nothing, so every outcome comes
 * back through events: command completion, status info and errors, transfer progress, discovered
 * devices, connecting, connected and disconnected notices, and Bluetooth initialisation failure.
 * Callers connect by scanning or by a known device ID and protocol, then send commands. DeviceList
 * exposes an array of DiveCAN devices.
 */
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using Assets.Scripts.Communication.Legacy.DeviceConnector.mobile;
using System;
using DiveCANDeviceVO = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveCANDeviceVO;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector {
    public interface IDiveComputerConnector {
        event EventHandler<CommandCompleteEventArgs> CommandComplete;
        event EventHandler<LinkStatusInfoEventArgs> Info;
        event EventHandler<LinkStatusErrorEventArgs> Error;
        event EventHandler<TransferProgressEventArgs> TransferProgress;
        event EventHandler<DeviceDiscoveredEvent> DeviceDiscovered;

        event EventHandler DeviceConnecting;
        event EventHandler DeviceConnected;
        event EventHandler DeviceDisconnected;
        event EventHandler OnBluetoothFailedInitialization;

        DiveCANDeviceVO[] DeviceList { get; }

        void SendCommand(ConnectorCommand commandLine);
        void Disconnect();
        void ScanAndConnect();
        void ConnectTo(string deviceID, CONNECTION_PROTOCOL protocol);
        void StopScan();
        void Dispose();
    }
}
