/*
 * The constructor builds a Java proxy callback and creates the native discoverer with it. When
 * Java calls the proxy's methods, they turn the Java device objects into C# DTOs with ToCSharpDto
 * and raise them again through the adaptor's events. ScanForDevicesAsync returns error code 4 if
 * Bluetooth is off. Otherwise it first reports already-bonded devices as DeviceUpdated and then
 * starts the native scan. The other methods make one native call each and copy the Java result
 * into a result DTO. None of the async methods awaits anything except the scan's bonded-device
 * step, so the JNI calls run on the caller's thread. The native discoverer is held in a static
 * field, so each new adaptor replaces the one used by every instance.
 */
using Assets.Scripts.Communication.DeviceCommunication.Connection.Android;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery.Android
{
    /// <summary>
    /// This class acts as an adaptor between the native implementation of DeviceDiscoverer and the unity C#-side code.
    /// </summary>
    public class AndroidDiscovererAdaptor : IDeviceDiscoverer
    {
        /// <summary>
        /// Called at the start of each public method with that method's name.
        /// </summary>
        private Action<string> _logAction;
        /// <summary>
        /// Shared by all instances, and overwritten by every constructor call.
        /// </summary>
        private static AndroidJavaObject _nativeDeviceDiscoverer;

        public event EventHandler<DiscoveredDevice> DeviceDiscovered;
        public event EventHandler<DiscoveredDevice> DeviceRemoved;
        public event EventHandler<DiscoveredDevice> DeviceUpdated;
        public event EventHandler<ScanFinishedEventArgs> ScanFinished;

        public AndroidDiscovererAdaptor(Action<string> logAction)
        {
            _logAction = logAction;
            _logAction("AndroidDiscovererAdaptor(logAction)");
            scanForDevicesCallback = new ScanForDevicesCallback();
            // The forwarding handlers pass the callback object as sender, not the adaptor.
            scanForDevicesCallback.OnScanFinishedEvent += (object sender, ScanFinishedEventArgs args) => { this.ScanFinished?.Invoke(sender, args); };
            scanForDevicesCallback.OnDeviceDiscoveredEvent += (object sender, DiscoveredDevice device) => { this.DeviceDiscovered?.Invoke(sender, device); };
            scanForDevicesCallback.OnDeviceUpdatedEvent += (object sender, DiscoveredDevice device) => { this.DeviceUpdated?.Invoke(sender, device); };
            // The callback is handed to the native constructor, so results arrive through the
            // proxy methods below. The Java class name must match the native library.
            _nativeDeviceDiscoverer = new AndroidJavaObject("com.tordefen.swc.discovery.DeviceDiscoverer", scanForDevicesCallback);

        }

        /// <summary>
        /// Holds the proxy on the C# side for as long as the adaptor exists.
        /// </summary>
        private ScanForDevicesCallback scanForDevicesCallback;

        private static AndroidDiscovererAdaptor _instance;

        /// <summary>
        /// Unity sends calls made on the named Java interface to the C# methods of the same name on
        /// this proxy.
        /// </summary>
        private class ScanForDevicesCallback : AndroidJavaProxy
        {
            public event EventHandler<DiscoveredDevice> OnDeviceDiscoveredEvent;
            public event EventHandler<DiscoveredDevice> OnDeviceUpdatedEvent;
            public event EventHandler<ScanFinishedEventArgs> OnScanFinishedEvent;

            public ScanForDevicesCallback() : base("com.tordefen.swc.discovery.IScanForDevicesCallback")
            {
              
            }

            public void OnDeviceDiscovered(AndroidJavaObject discoveredDevice)
            {
                OnDeviceDiscoveredEvent?.Invoke(this, discoveredDevice.ToCSharpDto<DiscoveredDevice>());
            }

            /// <summary>
            /// Copies Bonded, Connected, ConnectionType, Id, Name and SignalStrength field by field
            /// from the Java object.
            /// </summary>
            private DiscoveredDevice packageAsDiscoveredDevice(AndroidJavaObject discoveredDevice)
            {
                DiscoveredDevice discoveredDeviceDto = new DiscoveredDevice();
                discoveredDeviceDto.Bonded = discoveredDevice.Get<bool>("Bonded");
                discoveredDeviceDto.Connected = discoveredDevice.Get<bool>("Connected");
                discoveredDeviceDto.ConnectionType = discoveredDevice.Get<int>("ConnectionType");
                discoveredDeviceDto.Id = discoveredDevice.Get<string>("Id");
                discoveredDeviceDto.Name = discoveredDevice.Get<string>("Name");
                discoveredDeviceDto.SignalStrength = discoveredDevice.Get<int>("SignalStrength");
                return discoveredDeviceDto;
            }

            public void OnDeviceUpdated(AndroidJavaObject updatedDevice)
            {
                OnDeviceUpdatedEvent?.Invoke(this, updatedDevice.ToCSharpDto<DiscoveredDevice>());
            }

            public void OnScanFinished()
            {
                OnScanFinishedEvent?.Invoke(this, new ScanFinishedEventArgs());
            }
        }

        public async Task<RequestAvailableScanTypesResult> GetAvailableScanTypesAsync()
        {
            _logAction("GetAvailableScanTypesAsync()");
            // Assumes the native call returns an array, since ToList would fail on null.
            int[] scanTypes = _nativeDeviceDiscoverer.Call<int[]>("GetAvailableScanTypes");

            return new RequestAvailableScanTypesResult
            {
                Success = true,
                AvailableScanTypes = scanTypes.ToList()

            };
        }

        public async Task<ScanForDevicesResult> ScanForDevicesAsync(int preferredScanType)
        {
            _logAction($"ScanForDevicesAsync({preferredScanType})");
            // Checks Bluetooth before any native discovery call, and returns code 4 without
            // scanning.
            if (!NativeConnectorWrapper.Instance.IsBluetoothEnabled())
            {
                return new ScanForDevicesResult { Success = false, ErrorCode = 4, ErrorMessage = "Bluetooth Not enabled" };
            }

            LogManager.Trace("ScanForDevicesAsync!");

            // Bonded devices are reported as updates, not discoveries. A failed bonded query is
            // skipped and the scan still starts.
            var result = await GetBondedDevicesAsync();
            if (result.Success)
            {
                foreach(var bondedDevice in result.BondedDevices)
                {
                    DeviceUpdated?.Invoke(this, bondedDevice);
                }
            }

            try
            {
                // The native return value is not inspected, so Success is true whenever the call
                // does not throw.
                var attemptStartScan = _nativeDeviceDiscoverer.Call<AndroidJavaObject>("ScanForDevices", preferredScanType);
                return new ScanForDevicesResult { Success = true};
            }
            catch(Exception ex)
            {
                LogManager.Trace("Got an exception!: " + JsonConvert.SerializeObject(ex));
                // A bare throw rethrows the exception with its original stack after logging.
                throw;
            }
        }

        public async Task<StopScanForDevicesResult> StopScanForDevicesAsync()
        {
            _logAction($"StopScanForDevicesAsync()");
            // Attaches the current thread to the JVM before the JNI call, so this method can be
            // called off the main thread.
            AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
            return _nativeDeviceDiscoverer.Call<AndroidJavaObject>("StopScanForDevices").ToCSharpDto<StopScanForDevicesResult>();
        }

        public async Task<GetBondedDevicesResult> GetBondedDevicesAsync()
        {
            _logAction($"GetBondedDevicesAsync()");
            var bondedDevicesResult = _nativeDeviceDiscoverer.Call<AndroidJavaObject>("GetBondedDevices");

            // The array must be present, since Select would fail on null. Devices are converted
            // even when Success is false.
            var netBondedDevices = bondedDevicesResult.Get<AndroidJavaObject[]>("BondedDevices");
            return new GetBondedDevicesResult
            {
                Success = bondedDevicesResult.Get<bool>("Success"),
                ErrorCode = bondedDevicesResult.Get<int>("ErrorCode"),
                ErrorMessage = bondedDevicesResult.Get<string>("ErrorMessage"),
                BondedDevices = netBondedDevices.Select((androidJavaObject) => androidJavaObject.ToCSharpDto<DiscoveredDevice>()).ToArray()
            };
        }
    }

}
