/*
 * Init subscribes to the discoverer's events, detaching from any earlier discoverer first.
 * StartHighPoweredScan clears the list, replays the devices already known, and starts an
 * open-ended scan. Found and updated devices refresh rows and removed devices drop them, with ids
 * in _existingDeviceIds skipped. Selecting a row stops the scan and connects, and the connection
 * result is forwarded to OnComputerAdded. Cancel and selection both stop the scan.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.DeviceList;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd
{
    /// <summary>
    /// Lists the devices a scan finds, leaving out the ones already linked; picking one connects to
    /// it, and the connection that succeeds is the computer added.
    /// </summary>
    public class DiveComputerAddWizard : MonoBehaviour
    {
        [SerializeField] private DiscoveredDevicesList _discoveredDevicesList;
        [SerializeField] private Button _cancelButton;

        public Action OnCancelled;
        public Action<ConnectToDiveComputerResult> OnComputerAdded;

        private DeviceConnectionController _deviceConnectionController;
        private BluetoothPersistentDeviceDiscover _deviceDiscover;
        /// <summary>
        /// Compared with DiscoveredDevice.Id to hide computers already linked.
        /// </summary>
        private List<string> _existingDeviceIds = new List<string>();

        public void Init(DeviceConnectionController deviceConnectionController, BluetoothPersistentDeviceDiscover deviceDiscover)
        {
            // A null _deviceDiscover marks the first Init, so the list callback and cancel button
            // are wired only once.
            if (_deviceDiscover == null)
            {
                _discoveredDevicesList.Initialize(OnDeviceSelected);
                _cancelButton.onClick.AddListener(Cancel);
            }
            // Detaching first keeps a repeated Init, even with the same discoverer, from attaching
            // handlers twice.
            Unsubscribe();
            _deviceConnectionController = deviceConnectionController;
            _deviceDiscover = deviceDiscover;
            _deviceDiscover.DeviceDiscovered += OnDeviceFound;
            _deviceDiscover.DeviceUpdated += OnDeviceFound;
            _deviceDiscover.DeviceRemoved += OnDeviceLost;
        }

        public void SetExistingDeviceIds(List<string> existingDeviceIds)
        {
            // Null counts as an empty list; the caller's list is kept by reference, so later
            // changes to it affect filtering.
            _existingDeviceIds = existingDeviceIds ?? new List<string>();
        }

        public async void StartHighPoweredScan()
        {
            _discoveredDevicesList.Clear();
            // Devices the discoverer already holds raise no new Discovered event, so they are
            // added here.
            _deviceDiscover.DiscoveredDeviceList.ForEach(device => OnDeviceFound(this, device));
            // Zero seconds sets no stop timer; the scan runs until a selection, Cancel or the
            // discoverer ends it.
            await _deviceDiscover.StartBackgroundScan(0);
        }

        private void OnDeviceFound(object sender, DiscoveredDevice device)
        {
            if (_existingDeviceIds.Contains(device.Id)) return;
            _discoveredDevicesList.UpdateDevice(ToModel(device));
        }

        private void OnDeviceLost(object sender, DiscoveredDevice device)
        {
            if (_existingDeviceIds.Contains(device.Id)) return;
            // A fresh model built from the lost device is passed; the list decides which row it
            // matches.
            _discoveredDevicesList.Remove(ToModel(device));
        }

        private static DiscoveredDeviceModel ToModel(DiscoveredDevice device)
        {
            return new DiscoveredDeviceModel
            {
                deviceId = device.Id,
                diveComputerText = device.Name,
                ConnectionType = device.ConnectionType,
                SignalStrength = device.SignalStrength,
                DeviceState = device.Bonded ? "Paired" : ""
            };
        }

        private void OnDeviceSelected(DiscoveredDeviceModel model)
        {
            // Stopping first means the scan does not keep running while the connection is made.
            _deviceDiscover.StopScan();
            _deviceConnectionController.Connect(model.deviceId, model.diveComputerText, model.ConnectionType,
                result => OnComputerAdded?.Invoke(result), null);
        }

        private void Cancel()
        {
            _deviceDiscover.StopScan();
            // Closes the enclosing frame if there is one, then tells listeners.
            GetComponentInParent<QuabeRix.TELBETEC.Frames.Frame>()?.Close();
            OnCancelled?.Invoke();
        }

        private void Unsubscribe()
        {
            if (_deviceDiscover == null) return;
            _deviceDiscover.DeviceDiscovered -= OnDeviceFound;
            _deviceDiscover.DeviceUpdated -= OnDeviceFound;
            _deviceDiscover.DeviceRemoved -= OnDeviceLost;
        }

        private void OnDestroy()
        {
            // Detaches so the discoverer, which outlives this panel, does not call a destroyed
            // component.
            Unsubscribe();
        }
    }
}
