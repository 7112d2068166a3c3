/*
 * Adapts a transport and a Bluetooth connection to IDiveComputerConnector and
 * ITransferStateMachine. Commands, the command queue, the device list and the transfer state go
 * straight to the transport, while scanning, connecting and disconnecting go to the connection.
 * The constructor subscribes lambdas that re-raise the transport's and the connection's events as
 * this class's own, passing the original sender through. Dispose drops this class's subscribers,
 * so events that keep arriving find no handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using DiveCANDeviceVO = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveCANDeviceVO;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.mobile
{    
    public class MobileConnector : IDiveComputerConnector, ITransferStateMachine
    {
        private readonly IDiveComputerTransport _transport;
        private readonly IBluetoothConnection _connection;
        
        public event EventHandler<CommandCompleteEventArgs> CommandComplete;
        public event EventHandler<LinkStatusInfoEventArgs> Info;
        public event EventHandler<LinkStatusErrorEventArgs> Error;
        public event EventHandler<TransferProgressEventArgs> TransferProgress;
        public event EventHandler DeviceConnecting;
        public event EventHandler DeviceConnected;
        public event EventHandler DeviceDisconnected;
        public event EventHandler<DeviceDiscoveredEvent> DeviceDiscovered;
        public event EventHandler<DeviceListEventArgs> OnDeviceListReceived;
        public event EventHandler OnBuildingManifest;
        public event EventHandler OnManifestDownloadComplete;
        public event EventHandler OnDiveLogsDownloadComplete;
        public event EventHandler OnBluetoothFailedInitialization;
        public event EventHandler OnFirmwareUploadComplete;

        public void QueueCommand(ConnectorCommand command)
        {
            // Appends to the list the transport exposes, where commands collect until
            // BeginUploadCommandQueue is called.
            _transport.CommandQueueCommands.Add(command);
        }

        public IEnumerable<ConnectorCommand> GetQueuedCommands()
        {
            // Returns the transport's list as IEnumerable with no copy made here.
            return _transport.CommandQueueCommands;
        }

        
        public event EventHandler<DiveLogDownloadedEventArgs> OnDiveLogDownloadComplete;

        public DiveCANDeviceVO[] DeviceList => 
            _transport.GetDeviceList;

        public List<ConnectorCommand> CommandQueueCommands
        {
            get => _transport.CommandQueueCommands;

            // Replaces the list the transport holds, so QueueCommand then adds to the new one.
            set => _transport.CommandQueueCommands = value;
        }

        public ConnectorTransferState State
        {
            // The transport holds the state; this property only forwards reads and writes.
            get => _transport.TransportStateState;

            set => _transport.TransportStateState = value;
        }

        public MobileConnector(IDiveComputerTransport transport, IBluetoothConnection connection)
        {
            _transport = transport;
            _connection = connection;
            
            // set transport event handlers
            _transport.CommandComplete += (sender, args) => CommandComplete?.Invoke(sender, args);
            _transport.LinkStatusInfo += (sender, args) => Info?.Invoke(sender, args);
            _transport.LinkStatusError += (sender, args) => Error?.Invoke(sender, args);
            _transport.TransferProgress += (sender, args) => TransferProgress?.Invoke(sender, args);            

            // set bluetooth event handlers (re-throw / raise events) to the mobile side where its used
            _connection.DeviceConnected += (sender, args) => DeviceConnected?.Invoke(sender, args);
            _connection.DeviceDisconnected += (sender, args) => DeviceDisconnected?.Invoke(sender, args);
            _connection.DeviceDiscovered += (sender, args) => DeviceDiscovered?.Invoke(sender, args);

            // from transport to mobiel
            _transport.OnBuildingManifest += (sender, args) => OnBuildingManifest?.Invoke(sender, args);
            _transport.OnManifestDownloadComplete += (sender, args) => OnManifestDownloadComplete?.Invoke(sender, args);
            _transport.OnDiveLogsDownloadComplete += (sender, args) => OnDiveLogsDownloadComplete?.Invoke(sender, args);
            _transport.OnDiveLogDownloadComplete += (sender, args) => OnDiveLogDownloadComplete?.Invoke(sender, args);
            _connection.OnBluetoothFailedInitialization += (sender, args) => OnBluetoothFailedInitialization?.Invoke(sender, args);
            // Connection link-status events feed the same Info and Error events as the
            // transport's, so only the sender tells them apart.
            _connection.LinkStatusInfo += (sender, args) => Info?.Invoke(sender, args);
            _connection.LinkStatusError += (sender, args) => Error?.Invoke(sender, args);
            _transport.DeviceListReceived += (sender, args) => OnDeviceListReceived?.Invoke(sender, args);
            
            _transport.OnFirmwareUploadComplete += (sender, args) =>
            {
                // Subscribers run first, then logging is turned back on through the shared
                // BluetoothConnection.instance rather than the injected connection.
                OnFirmwareUploadComplete?.Invoke(sender, args);
                
                BluetoothConnection.instance.EnableLogging(true);
            };
        }

        /// <summary>
        /// Clears only this class's events. The lambdas stay subscribed to the transport and the
        /// connection, and their null-conditional invokes then do nothing.
        /// </summary>
        public void Dispose()
        {
            CommandComplete = null;
            Info = null;
            Error = null;
            TransferProgress = null;
            DeviceDiscovered = null;
            DeviceConnected = null;
            DeviceDisconnected = null;
            OnBluetoothFailedInitialization = null;
            OnFirmwareUploadComplete = null;
            DeviceConnecting = null;
            OnBuildingManifest = null;
            OnManifestDownloadComplete = null;
            OnDiveLogsDownloadComplete = null;
            OnDiveLogDownloadComplete = null;
            OnDeviceListReceived = null;
        }
        
        #region API
        public void SendCommand(ConnectorCommand commandLine)
        {
            _transport.SendCommand(commandLine);
        }

        public void Disconnect()
        {
            _connection.Disconnect();
        }

        public void ScanAndConnect()
        {
            // Only calls Initialize on the connection; any scanning and connecting happen there.
            _connection.Initialize();
        }

        public void BeginUploadCommandQueue()
        {
            _transport.BeginUploadCommandQueue();
        }

        public void StopScan()
        {
            // Stopping a scan goes through the same connection Disconnect call that Disconnect
            // uses.
            _connection.Disconnect();
        }

        public void ConnectTo(string deviceID, CONNECTION_PROTOCOL protocol)
        {
            _connection.ConnectTo(deviceID);
        }
        #endregion
    }
}
