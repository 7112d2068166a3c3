using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Bluetooth;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.Controllers.ConnectionUtility;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.Firmware;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.Bluetooth.Connection
{
    /// <summary>
    /// The connection helper of the dive computer module: connects as BluetoothConnectionHelper
    /// does, then stores the connected computer and hands the connection to its agent, whose queue
    /// configures it.
    /// </summary>
    public class DeviceConnectionController : BluetoothConnectionHelper
    {
        private readonly IDeviceConnector _deviceConnector;
        private readonly BluetoothPersistentDeviceDiscover _discoverer;
        private readonly StoredDiveComputerController _storedDiveComputerController;
        private readonly DCAgentController _agentController;

        /// <summary>
        /// Raised once a connected computer is stored and its agent holds the connection, so the
        /// panels find the agent of a computer connected for the first time.
        /// </summary>
        public new Action<ConnectToDiveComputerResult> onConnected;
        private Action<ConnectToDiveComputerResult> _resultCallbackStored;

        public bool IsAttemptingConnection { get; private set; }
        public ConnectedOneTimeDevice FirstConnectedDevice => _connectedDevices.FirstOrDefault();

        public DeviceConnectionController(IDeviceConnector deviceConnector, BluetoothPersistentDeviceDiscover discoverer,
            StoredDiveComputerController storedDiveComputerController,
            DiveComputerDownloadHandlerFactory downloadHandlerFactory, DCAgentController agentController,
            FirmwareCache firmwareCache) : base(deviceConnector)
        {
            _deviceConnector = deviceConnector;
            _discoverer = discoverer;
            _storedDiveComputerController = storedDiveComputerController;
            _agentController = agentController;

            onStartConnection += (id, type) => IsAttemptingConnection = true;
            onFailedConnection += result => IsAttemptingConnection = false;
            base.onConnected += OnDeviceConnected;
            onDisconnected += OnDeviceDisconnected;
        }

        public void Connect(string deviceId, string broadcastName, int connectionType,
            Action<ConnectToDiveComputerResult> resultCallbackSuccess, Action<ConnectToDiveComputerResult> resultCallbackFail)
        {
            // The success callback too waits for the computer to be stored (OnDeviceConnected).
            _resultCallbackStored = resultCallbackSuccess;
            Connect(deviceId, connectionType, null, resultCallbackFail, broadcastName);
        }

        /// <summary>
        /// Connects to the agent's device when a scan sees its id; otherwise tries the devices in
        /// range of the same model, since the computer may now advertise under another id.
        /// </summary>
        public void ConnectByDeviceFallbackWithModel(DCDeviceAgent agent)
        {
            var cached = agent.CachedLinkedDevice;
            if (_discoverer.GetDevice(cached.DeviceID) != null || _discoverer.DiscoveredDeviceArray.Length == 0)
            {
                Connect(cached.DeviceID, cached.BroadcastName, cached.ConnectionType, null, null);
                return;
            }

            onStartConnection?.Invoke(cached.DeviceID, cached.ConnectionType);
            var candidates = new ConnectByListForChangedID(_deviceConnector).Connect(_discoverer.DiscoveredDeviceArray, cached);
            if (candidates.Length == 0)
            {
                IsAttemptingConnection = false;
            }
        }

        /// <summary>
        /// Reads the serial number and firmware id, stores the computer (a first connection makes
        /// its agent), then gives the agent the connection and queues its configuration.
        /// </summary>
        private async void OnDeviceConnected(ConnectToDiveComputerResult result)
        {
            var device = (ConnectedOneTimeDevice)result.ConnectedDevice;
            try
            {
                var serialResult = await device.Communicator.GetSerialNumberAsync();
                var fwidResult = await device.Communicator.GetFWIDCodeAsync();
                if (!serialResult.Success || !fwidResult.Success)
                {
                    Logger?.Invoke($"Could not identify [{device.DeviceId}]: {serialResult.ErrorMessage} {fwidResult.ErrorMessage}");
                    return;
                }

                uint serialNumber = uint.Parse(serialResult.Data, NumberStyles.AllowHexSpecifier);
                var storeResult = await _storedDiveComputerController.StoreDiveComputer(device, serialNumber, fwidResult.Data);
                if (!storeResult.Success)
                {
                    Logger?.Invoke($"Could not store [{device.DeviceId}]: {storeResult.ErrorMessage}");
                    return;
                }

                _agentController.PreloadDCAgents();
                var agent = _agentController.GetModelByDeviceId(device.DeviceId);
                if (agent == null) return;

                agent.ConnectedDevice = device;
                agent.BluetoothObserver.SetDetectionState(AgentBluetoothDetectionObserver.DiveComputerState.Connected);
                agent.DCCommandQ.AddToQueue(CommandEvent.DC_CONFIG, async () =>
                {
                    await ConnectionUtil.ConfigureDiveComputerAsync(device, agent);
                });
                var stored = _resultCallbackStored;
                _resultCallbackStored = null;
                stored?.Invoke(result);
                onConnected?.Invoke(result);
            }
            catch (Exception e)
            {
                LogManager.Trace($"DeviceConnectionController: connecting [{device.DeviceId}] failed: {e}", LogManager.LOGLEVEL.ERROR);
            }
            finally
            {
                IsAttemptingConnection = false;
            }
        }

        private void OnDeviceDisconnected(ConnectedOneTimeDevice device, DisconnectResult disconnectResult)
        {
            var agent = _agentController.GetModelByDeviceId(device.DeviceId);
            if (agent?.ConnectedDevice == device)
            {
                agent.Reset();
            }
        }
    }
}
