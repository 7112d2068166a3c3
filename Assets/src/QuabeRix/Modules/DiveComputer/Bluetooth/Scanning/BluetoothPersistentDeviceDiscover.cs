/*
 * The constructor routes the wrapped IDeviceDiscoverer's events into OnDevice. OnDevice keeps
 * _devices keyed by id, turns a repeat report of a known device into Updated, and raises this
 * class's events. It then calls the id subscribers, the model-name subscribers and the
 * auto-connect action, in that order. StartBackgroundScan numbers each request so that only the
 * newest timed request can stop the scan. StopScan and the discoverer's ScanFinished both clear
 * IsScanning. The background-scanning flag only feeds CurrentlyBackgroundScanning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;

namespace QuabeRix.Modules.DiveComputer.Bluetooth.Scanning
{
    /// <summary>
    /// Keeps the devices a scan has found for as long as they stay in range, and tells the parts
    /// that watch a device id or a model name when such a device is found, changes or goes away.
    /// Devices whose id is marked for auto-connect are also handed to the auto-connect action.
    /// </summary>
    public class BluetoothPersistentDeviceDiscover
    {
        public enum DeviceAlertType { Discovered, Updated, Removed }

        /// <summary>
        /// Static and shared by every instance; all calls use ?.Invoke, so assigning null silences
        /// logging.
        /// </summary>
        public static Action<string> Logger = txt => { };

        public event EventHandler<DiscoveredDevice> DeviceDiscovered;
        public event EventHandler<DiscoveredDevice> DeviceUpdated;
        public event EventHandler<DiscoveredDevice> DeviceRemoved;

        private readonly IDeviceDiscoverer _discoverer;
        private readonly Dictionary<string, DiscoveredDevice> _devices = new Dictionary<string, DiscoveredDevice>();
        /// <summary>
        /// Each key holds one multicast delegate combining every subscriber for that device id.
        /// </summary>
        private readonly Dictionary<string, Action<DeviceAlertType, DiscoveredDevice>> _idSubscriptions = new Dictionary<string, Action<DeviceAlertType, DiscoveredDevice>>();
        /// <summary>
        /// Keys are compared with device.Name, the advertised name.
        /// </summary>
        private readonly Dictionary<string, Action<DeviceAlertType, DiscoveredDevice>> _modelSubscriptions = new Dictionary<string, Action<DeviceAlertType, DiscoveredDevice>>();
        private readonly HashSet<string> _autoConnectIds = new HashSet<string>();
        private Action<DeviceAlertType, DiscoveredDevice> _autoConnectAction;
        private bool _backgroundScanningEnabled;
        /// <summary>
        /// Incremented by every StartBackgroundScan; a delayed stop acts only if no newer request
        /// has been made since.
        /// </summary>
        private int _scanRequests;

        public bool IsScanning { get; private set; }
        /// <summary>
        /// Enabling background scanning starts nothing; it only makes a running scan report as
        /// background.
        /// </summary>
        public bool CurrentlyBackgroundScanning => IsScanning && _backgroundScanningEnabled;

        /// <summary>
        /// Both properties return a copy, so callers can enumerate while events keep changing
        /// _devices.
        /// </summary>
        public List<DiscoveredDevice> DiscoveredDeviceList => _devices.Values.ToList();
        public DiscoveredDevice[] DiscoveredDeviceArray => _devices.Values.ToArray();

        public BluetoothPersistentDeviceDiscover(IDeviceDiscoverer discoverer)
        {
            _discoverer = discoverer;
            // Subscribers of this class receive this instance as sender, not the underlying
            // discoverer.
            _discoverer.DeviceDiscovered += (sender, device) => OnDevice(DeviceAlertType.Discovered, device);
            _discoverer.DeviceUpdated += (sender, device) => OnDevice(DeviceAlertType.Updated, device);
            _discoverer.DeviceRemoved += (sender, device) => OnDevice(DeviceAlertType.Removed, device);
            _discoverer.ScanFinished += (sender, args) =>
            {
                Logger?.Invoke("Scan finished");
                // _scanRequests is left as it is, so a pending timed stop later finds IsScanning
                // false and StopScan returns early.
                IsScanning = false;
            };
        }

        public void EnableBackgroundScanning()
        {
            _backgroundScanningEnabled = true;
        }

        public void DisableBackgroundScanning()
        {
            _backgroundScanningEnabled = false;
        }

        /// <summary>
        /// Scans for any kind of Bluetooth device for the given number of seconds, then stops.
        /// </summary>
        public async Task<ScanForDevicesResult> StartBackgroundScan(int seconds)
        {
            Logger?.Invoke($"StartBackgroundScan({seconds})");
            // Example: StartBackgroundScan(10) takes request 1, then StartBackgroundScan(0) takes
            // request 2. When the first delay ends, 1 differs from 2, so nothing stops. The second
            // request sets no timer, so the scan runs until StopScan or ScanFinished.
            int request = ++_scanRequests;
            // Scanning from the request on: the devices found can arrive before the scan's reply.
            IsScanning = true;
            var result = await _discoverer.ScanForDevicesAsync(ScanType.DONT_CARE);
            // A failed reply clears IsScanning and sets no stop timer.
            IsScanning = result.Success;
            if (result.Success && seconds > 0)
            {
                // A scan asked for later goes on: only the latest request's time stops it.
                _ = Task.Delay(seconds * 1000).ContinueWith(t => { if (request == _scanRequests) StopScan(); });
            }
            return result;
        }

        /// <summary>
        /// async void: the caller cannot await the stop, and IsScanning is already false before the
        /// platform stop finishes.
        /// </summary>
        public async void StopScan()
        {
            // Guards against repeated stops, including the timed one after a manual stop.
            if (!IsScanning) return;
            Logger?.Invoke("StopScan");
            IsScanning = false;
            await _discoverer.StopScanForDevicesAsync();
        }

        public DiscoveredDevice GetDevice(string deviceId)
        {
            // Returns null for an unknown id.
            return _devices.TryGetValue(deviceId, out var device) ? device : null;
        }

        /// <summary>
        /// Forgets a device, so that it counts as newly discovered when a scan finds it again.
        /// </summary>
        public void RemoveDevice(string deviceId)
        {
            // No event is raised and subscribers are not told.
            _devices.Remove(deviceId);
        }

        public void SubscribeForDeviceId(string deviceId, Action<DeviceAlertType, DiscoveredDevice> action)
        {
            Subscribe(_idSubscriptions, deviceId, action);
        }

        public void UnsubscribeForOnDeviceId(string deviceId, Action<DeviceAlertType, DiscoveredDevice> action)
        {
            Unsubscribe(_idSubscriptions, deviceId, action);
        }

        public void SubscribeForModel(string modelName, Action<DeviceAlertType, DiscoveredDevice> action)
        {
            Subscribe(_modelSubscriptions, modelName, action);
        }

        public void UnsubscribeForModel(string modelName, Action<DeviceAlertType, DiscoveredDevice> action)
        {
            Unsubscribe(_modelSubscriptions, modelName, action);
        }

        public void SetAutoConnectAction(Action<DeviceAlertType, DiscoveredDevice> action)
        {
            _autoConnectAction = action;
        }

        public void SubscribeAutoConnectForDeviceId(string deviceId)
        {
            // A HashSet, so adding an id twice keeps one entry; nothing is invoked until
            // SetAutoConnectAction has supplied an action.
            _autoConnectIds.Add(deviceId);
        }

        public void UnsubscribeAutoConnectForDeviceId(string deviceId)
        {
            _autoConnectIds.Remove(deviceId);
        }

        private void OnDevice(DeviceAlertType alertType, DiscoveredDevice device)
        {
            Logger?.Invoke($"{alertType}: {device}");
            // A removal of an id not held in _devices still raises DeviceRemoved and notifies
            // subscribers.
            if (alertType == DeviceAlertType.Removed)
            {
                _devices.Remove(device.Id);
                DeviceRemoved?.Invoke(this, device);
            }
            else
            {
                // Example: the first Discovered report for id X raises DeviceDiscovered, and the
                // same report again raises DeviceUpdated. An Updated report for an unknown id
                // raises DeviceDiscovered.
                bool known = _devices.ContainsKey(device.Id);
                // Stored before the events fire, so handlers already see the device in
                // DiscoveredDeviceList.
                _devices[device.Id] = device;
                if (known)
                    DeviceUpdated?.Invoke(this, device);
                else
                    DeviceDiscovered?.Invoke(this, device);
            }

            // Subscribers get the discoverer's original alert type, not the Discovered or Updated
            // decision made above.
            if (device.Id != null && _idSubscriptions.TryGetValue(device.Id, out var byId))
                byId?.Invoke(alertType, device);
            if (device.Name != null && _modelSubscriptions.TryGetValue(device.Name, out var byModel))
                byModel?.Invoke(alertType, device);
            if (device.Id != null && _autoConnectIds.Contains(device.Id))
                _autoConnectAction?.Invoke(alertType, device);
        }

        private static void Subscribe(Dictionary<string, Action<DeviceAlertType, DiscoveredDevice>> subscriptions, string key,
            Action<DeviceAlertType, DiscoveredDevice> action)
        {
            if (key == null) return;
            subscriptions.TryGetValue(key, out var existing);
            // With no existing entry, the combination is the action alone; subscribing the same
            // action twice makes it run twice per alert.
            subscriptions[key] = existing + action;
        }

        private static void Unsubscribe(Dictionary<string, Action<DeviceAlertType, DiscoveredDevice>> subscriptions, string key,
            Action<DeviceAlertType, DiscoveredDevice> action)
        {
            if (key == null || !subscriptions.TryGetValue(key, out var existing)) return;
            // Delegate subtraction removes the last matching occurrence; when none remain the key
            // is dropped.
            var remaining = existing - action;
            if (remaining == null)
                subscriptions.Remove(key);
            else
                subscriptions[key] = remaining;
        }
    }
}
