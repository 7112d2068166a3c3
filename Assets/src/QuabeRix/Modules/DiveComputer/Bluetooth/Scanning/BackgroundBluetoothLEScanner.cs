/*
 * Keeps a background Bluetooth LE scan running around connection and dive-computer panel events.
 * The constructor subscribes handlers to controller, panel, dialogue and settings events, and most
 * handlers call StartBackgroundScan. That method waits one update, then starts a scan only when
 * none is running, LE devices are reported available and the UI mode is not 1. Starting a
 * connection stops a running scan.
 */
using System;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace QuabeRix.Modules.DiveComputer.Bluetooth.Scanning
{
    public class BackgroundBluetoothLEScanner
    {
        private readonly BluetoothPersistentDeviceDiscover
            _bluetoothPersistentDeviceDiscover;
        /// <summary>
        /// Invoked on each scan attempt, so availability is read fresh every time.
        /// </summary>
        private readonly Func<bool> _areAnyBtleAvailable;

        public BackgroundBluetoothLEScanner(
            BluetoothPersistentDeviceDiscover bluetoothPersistentDeviceDiscover,
            DeviceConnectionController deviceConnectionController,
            DCPanels dcPanels,
            Func<bool> btleAvailableCheck
        )
        {
            _bluetoothPersistentDeviceDiscover = bluetoothPersistentDeviceDiscover;
            _areAnyBtleAvailable = btleAvailableCheck;

            // These subscriptions are not removed anywhere here, so the event sources keep this
            // instance and its handlers alive.
            deviceConnectionController.onConnected += OnDeviceConnected;
            deviceConnectionController.onDisconnected += OnDeviceDisconnected;
            deviceConnectionController.onFailedConnection += OnFailedConnection;
            deviceConnectionController.onStartConnection += OnStartConnection;
            dcPanels.OnPanelOpen += StartBackgroundScan;
            dcPanels.OnAddDiveComputerCancelled += OnAddDiveComputerCancelled;
            DiveComputerDialogues.onConnectionWindowDismissed += StartBackgroundScan;
            Settings.blueToothModeChange += OnBluetoothModeChanged;
        }

        public async void StartBackgroundScan()
        {
            // Yields until the next update, so IsScanning and the mode are read after the
            // triggering event returns.
            await new WaitForUpdate();
            // The IsScanning check stops repeated triggers from starting a second scan.
            if (!_bluetoothPersistentDeviceDiscover.IsScanning && _areAnyBtleAvailable() &&
                Settings.BluetoothUiMode != 1)
            {
                var scanFindings = await _bluetoothPersistentDeviceDiscover.StartBackgroundScan(5);
                // ResponseHandler may return null, in which case no popup is shown.
                if (!scanFindings.Success)
                    ResponseHandler.GetErrorPopup(scanFindings)?.Invoke();
            }
        }

        public async void OnDeviceDisconnected(ConnectedOneTimeDevice connectedOneTimeDevice,
            DisconnectResult disconnectResult)
        {
            // Together with the wait inside StartBackgroundScan, the check runs two updates after
            // the disconnect.
            await new WaitForUpdate();
            StartBackgroundScan();
        }

        public void OnFailedConnection(ConnectToDiveComputerResult result)
        {
            StartBackgroundScan();
        }

        public void OnAddDiveComputerCancelled()
        {
            // Stopping first clears IsScanning, so the call below starts a fresh scan.
            _bluetoothPersistentDeviceDiscover.StopScan();
            StartBackgroundScan();
        }

        public void OnDeviceConnected(ConnectToDiveComputerResult connectToDiveComputerResult)
        {
            StartBackgroundScan();
        }

        public void OnBluetoothModeChanged(int type)
        {
            // Other modes leave a running scan untouched.
            if (type == 1)
            {
                _bluetoothPersistentDeviceDiscover.StopScan();
            }

            StartBackgroundScan();
        }

        private void OnStartConnection(string deviceId, int connectionType)
        {
            // No restart happens here; the connected, failed or disconnected handlers restart
            // scanning later.
            if (_bluetoothPersistentDeviceDiscover.IsScanning)
                _bluetoothPersistentDeviceDiscover.StopScan();
        }
    }
}
