/*
 * Wraps a device connector's connection-result event so callers can either pass one-shot callbacks
 * or await a task, and keeps a list of the one-time devices that are currently connected. Connect
 * and ConnectAsync only start a request on the connector. The result arrives later in
 * ConnectorOnDiveComputerConnectResult, which resumes on the next update, stores the result for
 * any awaiting task, and then raises either the failure callbacks or, for a
 * ConnectedOneTimeDevice, records the device and raises the success callbacks. Each recorded
 * device is removed again when its communicator reports a disconnect. Dispose unhooks the
 * connector event and disposes DiveCAN communicators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN;
using QuabeRix.Modules.DiveComputer.Bluetooth;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace Assets.QuabeRix.Modules.Bluetooth
{
    public class BluetoothConnectionHelper : IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every instance; the default no-op lambda means callers can
        /// invoke it without assigning a sink first.
        /// </summary>
        public static Action<string> Logger = txt => { };

        private readonly IDeviceConnector _connector;
        /// <summary>
        /// Reset to null when ConnectAsync starts and filled by the result handler; ConnectAsync
        /// polls this field until it is non-null.
        /// </summary>
        private ConnectToDiveComputerResult _asyncResultWait;
        /// <summary>
        /// Only the callback that fires is cleared afterwards; the other one stays set until the
        /// next Connect call overwrites it.
        /// </summary>
        private Action<ConnectToDiveComputerResult> _resultCallbackSuccess;
        private Action<ConnectToDiveComputerResult> _resultCallbackFail;
        public Action<ConnectToDiveComputerResult> onConnected;
        public Action<ConnectToDiveComputerResult> onFailedConnection;
        public Action<ConnectedOneTimeDevice, DisconnectResult> onDisconnected;
        public Action<string, int> onStartConnection;

        /// <summary>
        /// True while at least one device added on a successful result has not yet reported its
        /// disconnect.
        /// </summary>
        public bool IsADeviceConnected => _connectedDevices.Any();
        protected readonly List<ConnectedOneTimeDevice> _connectedDevices = new();

        public BluetoothConnectionHelper(IDeviceConnector connector)
        {
            Logger?.Invoke("Constructed");
            _connector = connector;
            // Dispose removes this subscription, so results that arrive after disposal no longer
            // reach this helper.
            _connector.DiveComputerConnectResult += ConnectorOnDiveComputerConnectResult;
        }

        /// <summary>
        /// There are assumptions here - Connecting over Bluetooth (Le)
        /// </summary>
        /// <param name="deviceId"></param>
        public void Connect(string deviceId, int connectionType, Action<ConnectToDiveComputerResult> resultCallbackSuccess, Action<ConnectToDiveComputerResult> resultCallbackFail, string broadcastName = null)
        {
            Logger?.Invoke($"Connect deviceId[{deviceId}] connectionType[{connectionType}]");
            onStartConnection?.Invoke(deviceId, connectionType);
            _resultCallbackSuccess = resultCallbackSuccess;
            _resultCallbackFail = resultCallbackFail;
            // No result is returned here; it arrives through the DiveComputerConnectResult event.
            _connector.ConnectToDevice(deviceId, (int)connectionType, broadcastName);
        }

        /// <summary>
        /// Unlike Connect, this sets no callbacks and raises no onStartConnection, but callbacks
        /// still stored from an earlier Connect call will fire on this result.
        /// </summary>
        public async Task<ConnectToDiveComputerResult> ConnectAsync(string deviceId, int connectionType)
        {
            Logger?.Invoke($"Connect deviceId[{deviceId}] connectionType[{connectionType}]");
            _asyncResultWait = null;
            _connector.ConnectToDevice(deviceId, (int)connectionType);
            // Completes once the result handler has stored a result, whether it succeeded or
            // failed.
            await TaskEx.WaitWhile(() => _asyncResultWait == null);
            var asyncResult = _asyncResultWait;
            // Cleared so a later request cannot return this stale result.
            _asyncResultWait = null;
            return asyncResult;
        }

        private async void ConnectorOnDiveComputerConnectResult(object sender, ConnectToDiveComputerResult result)
        {
            // Make it similar to android back in this process.
            await new WaitForUpdate();

            Logger?.Invoke($"ConnectResult Success[{result.Success}]");

            // Stored before the success check, so an awaiting ConnectAsync also finishes on
            // failure.
            _asyncResultWait = result;
            if (!result.Success)
            {
                _resultCallbackFail?.Invoke(result);
                onFailedConnection?.Invoke(result);
                _resultCallbackFail = null;
                return;
            }

            IConnectedDevice connectedDevice = result.ConnectedDevice;
            var oneTimeDevice = connectedDevice as ConnectedOneTimeDevice;
            // A successful result whose device is not a ConnectedOneTimeDevice is reported as a
            // failure and is not tracked.
            if (oneTimeDevice == null)
            {
                _resultCallbackFail?.Invoke(result);
                onFailedConnection?.Invoke(result);
                _resultCallbackFail = null;
                return;
            }

            AddConnectedDevice(oneTimeDevice);
            oneTimeDevice.Communicator.OnDisconnected += async (o, disconnectResult) =>
            {
                // Make it similar to android back in this process.
                await new WaitForUpdate();

                // The device is removed before onDisconnected runs, so listeners already see the
                // updated IsADeviceConnected.
                RemoveConnectedDevice(oneTimeDevice);
                onDisconnected(oneTimeDevice, disconnectResult);
            };

            Logger?.Invoke("ConnectResult Connected deviceId[" + oneTimeDevice.DeviceId + "]");

            // The per-request callback runs before the public onConnected event.
            _resultCallbackSuccess?.Invoke(result);
            onConnected?.Invoke(result);
            _resultCallbackSuccess = null;
        }

        private void RemoveConnectedDevice(ConnectedOneTimeDevice connectedOneTimeDevice)
        {
            _connectedDevices.Remove(connectedOneTimeDevice);
        }

        private void AddConnectedDevice(ConnectedOneTimeDevice connectedOneTimeDevice)
        {
            _connectedDevices.Add(connectedOneTimeDevice);
        }

        /// <summary>
        /// Fire-and-forget form that returns at once; devices leave the list through their
        /// OnDisconnected handlers, not here.
        /// </summary>
        public void DisconnectAllKnownDevices()
        {
            _ = Task.Run(async () =>
            {
                // Make it similar to android back in this process.
                await new WaitForUpdate();

                _connectedDevices.ForEach(async x =>
                {
                    await x.Communicator.SendGracefulDisconnectAsync();
                });
            });
        }

        /// <summary>
        /// Completes once the graceful-disconnect requests have started; it does not wait for them
        /// to finish.
        /// </summary>
        public async Task DisconnectAllKnownDevicesAsync()
        {
            // Make it similar to android back in this process.
            await new WaitForUpdate();

            _connectedDevices.ForEach(async x =>
            {
                await x.Communicator.SendGracefulDisconnectAsync();
            });
        }

        public void Dispose()
        {
            _connector.DiveComputerConnectResult -= ConnectorOnDiveComputerConnectResult;
            // Only communicators that are DiveCANCommunicator are disposed, and that happens on
            // the thread pool after this method returns.
            Task.Run(() =>
            {
                _connectedDevices.ForEach(device =>
                {
                    (device.Communicator as DiveCANCommunicator)?.Dispose();
                });
            });
        }
    }
}
