/*
 * Drives a Bluetooth status indicator. After Init it counts device-update and device-removed
 * notices from the discoverer, and it switches the icon to connected on each connection event.
 * Every frame, Update restores the searching icon once no device is connected, colours the icon by
 * connection state, and shows the scanning object while scanning or connected. The blinker then
 * toggles once per pending notice in half-second steps.
 */
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Scripts
{
    public class BluetoothDeviceDiscovererScanningWidget : MonoBehaviour
    {
        const float BLINKER_TIME_CHANGE_FREQUENCY = 0.5f;
        /// <summary>
        /// Caps pending blinks at 10, so a burst of discoveries yields at most 10 toggles, about
        /// five seconds of blinking.
        /// </summary>
        const int MAX_DEVICE_NOTICES = 10;
        public Color ScanColour = Color.white;
        public Color ConnectedColour = Color.white;
        public GameObject ScanningObject;
        public UnityEngine.UI.Image BlinkingImage;
        BluetoothPersistentDeviceDiscover _bluetoothPersistentDeviceDiscover;
        public VectorImage _vectorImage;
        
        private DeviceConnectionController _deviceConnectionController;
        
        /// <summary>
        /// Holds 1 while the connected icon is shown and 0 otherwise, so Update swaps back to the
        /// searching icon only once after a disconnect.
        /// </summary>
        int _state;
        float _nextUpdateTime;
        private int _deviceUpdateNotices = 0;
        
        public void Start()
        {
            ScanningObject.SetActive(false);
        }

        public void Init(BluetoothPersistentDeviceDiscover bluetoothPersistentDeviceDiscover, DeviceConnectionController deviceConnectionController)
        {
            _bluetoothPersistentDeviceDiscover = bluetoothPersistentDeviceDiscover;
            _deviceConnectionController = deviceConnectionController;
            _bluetoothPersistentDeviceDiscover.DeviceUpdated += BluetoothPersistentDeviceDiscoverOnDeviceUpdated;
            // Removals share the update handler, so they also make the indicator blink.
            _bluetoothPersistentDeviceDiscover.DeviceRemoved += BluetoothPersistentDeviceDiscoverOnDeviceUpdated;
            _deviceConnectionController.onConnected += OnConnected;
        }

        private void OnConnected(ConnectToDiveComputerResult obj)
        {
            var icon = MaterialIconHelper.GetIcon(MaterialIconEnum.BLUETOOTH_CONNECTED);
            _vectorImage.SetImage(icon);
            _state = 1;
        }

        void BluetoothPersistentDeviceDiscoverOnDeviceUpdated(object sender, DiscoveredDevice e)
        {
            _deviceUpdateNotices += 1;
            if (_deviceUpdateNotices > MAX_DEVICE_NOTICES)
                _deviceUpdateNotices = MAX_DEVICE_NOTICES;
        }

        void Update()
        {
            // Nothing updates until Init supplies the discoverer.
            if(_bluetoothPersistentDeviceDiscover == null)
                return;

            if (!_deviceConnectionController.IsADeviceConnected && _state == 1)
            {
                var icon = MaterialIconHelper.GetIcon(MaterialIconEnum.BLUETOOTH_SEARCHING);
                _vectorImage.SetImage(icon);
                _state = 0;
            }
            
            _vectorImage.color = _deviceConnectionController.IsADeviceConnected ? ConnectedColour : ScanColour;


            ScanningObject.SetActive(_bluetoothPersistentDeviceDiscover.IsScanning || _deviceConnectionController.IsADeviceConnected);
            UpdateBlinker();
        }

        void UpdateBlinker()
        {
            // When scanning stops, the blinker is hidden and pending notices are discarded, so old
            // updates don't blink during a later scan.
            if (_bluetoothPersistentDeviceDiscover.IsScanning == false)
            {
                BlinkingImage.enabled = false;
                _deviceUpdateNotices = 0;
                return;
            }

            // Throttles toggles to one per 0.5 s; for example, three notices give three toggles
            // over about 1.5 s.
            if (_nextUpdateTime > Time.time)
                return;

            if (_deviceUpdateNotices > 0 && BlinkingImage != null)
            {
                BlinkingImage.enabled = !BlinkingImage.enabled;
                _deviceUpdateNotices -= 1;
            }

            // The next step is scheduled even when no notice is pending, so a new notice can wait
            // up to 0.5 s before it blinks.
            _nextUpdateTime = Time.time + BLINKER_TIME_CHANGE_FREQUENCY;
        }
    }
}
