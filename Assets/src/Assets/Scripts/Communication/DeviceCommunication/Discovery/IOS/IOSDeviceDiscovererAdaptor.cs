/*
 * Adapts a native iOS BLE interface to the discoverer contract. Scanning hands two callbacks to
 * the native interface. Each peripheral report becomes a DeviceDiscovered event, and each
 * advertising report becomes a DeviceUpdated event that carries signal strength. Only LE is
 * offered and started, whatever scan type is requested, and stopping just forwards to the native
 * StopScan. Every call is logged through the supplied log action, which must be non-null because
 * it is invoked without a check.
 */
using System;
using System.Threading.Tasks;
using Assets.Plugins;
using Assets.Scripts.Extensions;
using UnityEngine;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery.IOS
{
    public class IOSDeviceDiscovererAdaptor : IDeviceDiscoverer
    {
        private Action<string> _logAction;
        private IOSBtleHardwareInterface _nativeInterface;
        
        public event EventHandler<DiscoveredDevice> DeviceDiscovered;
        public event EventHandler<DiscoveredDevice> DeviceRemoved;
        public event EventHandler<DiscoveredDevice> DeviceUpdated;
        public event EventHandler<ScanFinishedEventArgs> ScanFinished;
        
        public IOSDeviceDiscovererAdaptor(IOSBtleHardwareInterface iOSBtleHardwareInterface,Action<string> logAction)
        {
            _logAction = logAction;
            _logAction.Invoke("IOSDeviceDiscovererAdaptor(" + iOSBtleHardwareInterface.ToJson() + ", logAction)");
            _nativeInterface = iOSBtleHardwareInterface;
        }
        
        public async Task<RequestAvailableScanTypesResult> GetAvailableScanTypesAsync()
        {
            _logAction.Invoke("GetAvailableScanTypesAsync()");

            // Reports LE as the only scan type.
            return await Task.FromResult(new RequestAvailableScanTypesResult()
            {
                AvailableScanTypes = new System.Collections.Generic.List<int> {ConnectionType.BLUETOOTH_LOW_ENERGY},
                Success = true
            });
        }

        public async Task<ScanForDevicesResult> ScanForDevicesAsync(int preferredScanType)
        {
            _logAction.Invoke($"ScanForDevicesAsync({preferredScanType})");
            // Returns as soon as the native call is made, without waiting for any device; results
            // arrive later through the callbacks. preferredScanType is only logged, and an empty
            // service array is passed.
            _nativeInterface.ScanForPeripheralsWithServices(new string[]{}, OnPeripheralDiscovered, ActionAdvertisingInfo, true);
            return new ScanForDevicesResult()
            {
                Success = true, InitiatedScanType = ConnectionType.BLUETOOTH_LOW_ENERGY,
            };
        }

        /// <summary>
        /// Advertising callback: reports the device again, with its RSSI, as an update. The
        /// advertising bytes are not read.
        /// </summary>
        private void ActionAdvertisingInfo(string id, string name, int rssi, byte[] advertisingData)
        {
            DeviceUpdated?.Invoke(this, new DiscoveredDevice()
            {
                ConnectionType = ConnectionType.BLUETOOTH_LOW_ENERGY,
                Name = name,
                Bonded = false,
                Connected = false,
                Id =  id,
                SignalStrength = rssi
            });
        }

        /// <summary>
        /// Peripheral callback: SignalStrength is not set, so this event carries the int default 0.
        /// Strength arrives only through DeviceUpdated.
        /// </summary>
        private void OnPeripheralDiscovered(string id, string name, string service)
        {
            _logAction.Invoke("OnPeripheralDiscovered(" + id + "," + name + "," + service + ")");
            
            DeviceDiscovered?.Invoke(this, new DiscoveredDevice()
            {
                ConnectionType = ConnectionType.BLUETOOTH_LOW_ENERGY,
                Name = name,
                Bonded = false,
                Connected = false,
                Id =  id
            });
        }

        public async Task<StopScanForDevicesResult> StopScanForDevicesAsync()
        {
            _logAction.Invoke("StopScanForDevicesAsync()");
            // Reports success without checking whether a scan was running, so SCAN_NOT_IN_PROGRESS
            // is not returned here.
            _nativeInterface.StopScan();
            return new StopScanForDevicesResult()
            {
                Success = true
            }; 
        }

        public async Task<GetBondedDevicesResult> GetBondedDevicesAsync()
        {
            _logAction.Invoke("GetBondedDevicesAsync()");
            return new GetBondedDevicesResult()
            {
                
            };
        }
    }
}
