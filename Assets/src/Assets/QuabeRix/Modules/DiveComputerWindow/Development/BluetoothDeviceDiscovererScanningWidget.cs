/*
 * Unity widget that shows Bluetooth scan and connection status. Its icon switches to a connected
 * glyph when the helper reports a connection and back to a searching glyph once no device remains
 * connected. The icon is coloured by connection state and shown only while scanning or connected.
 * Device updates and removals from the discoverer are counted as notices, and while scanning, each
 * half-second tick uses up one notice to toggle a blinking image. Update does nothing until Init
 * has supplied the discoverer.
 */
using Assets.QuabeRix.Modules.Bluetooth;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;

namespace Assets.QuabeRix.Modules.DiveComputerWindow.Development
{
    public class BluetoothDeviceDiscovererScanningWidget : MonoBehaviour
    {
        public Color ScanColour = Color.white;
        public Color ConnectedColour = Color.white;
        public GameObject ScanningObject;
        public Image BlinkingImage;
        private BluetoothPersistentDeviceDiscover _bluetoothPersistentDeviceDiscover;
        public VectorImage _vectorImage;
        private BluetoothConnectionHelper _bluetoothConnectionHelper;
        /// <summary>
        /// 1 after OnConnected set the connected icon, and 0 after Update restored the searching
        /// icon.
        /// </summary>
        private int _state;

        // Start is called before the first frame update
        public void Start()
        {
            ScanningObject.SetActive(false);
        }

        private float _nextUpdateTime;
        /// <summary>
        /// Pending blink toggles, capped at MAX_DEVICE_NOTICES.
        /// </summary>
        private int _deviceUpdateNotices;
        const int MAX_DEVICE_NOTICES = 10;
        const float BLINKER_TIME_CHANGE_FREQUENCY = .5f;

        public void Init(BluetoothPersistentDeviceDiscover bluetoothPersistentDeviceDiscover, BluetoothConnectionHelper bluetoothConnectionHelper)
        {
            _bluetoothPersistentDeviceDiscover = bluetoothPersistentDeviceDiscover;
            _bluetoothConnectionHelper = bluetoothConnectionHelper;
            _bluetoothPersistentDeviceDiscover.DeviceUpdated += BluetoothPersistentDeviceDiscoverOnDeviceUpdated;
            // Removals count as notices just like updates.
            _bluetoothPersistentDeviceDiscover.DeviceRemoved += BluetoothPersistentDeviceDiscoverOnDeviceUpdated;
            _bluetoothConnectionHelper.onConnected += OnConnected;
        }

        private void OnConnected(Assets.Scripts.Communication.DeviceCommunication.Discovery.ConnectToDiveComputerResult obj)
        {
            var vectorIcon = MaterialIconHelper.GetIcon(MaterialIconEnum.BLUETOOTH_CONNECTED);
            _vectorImage.SetImage(vectorIcon);
            _state = 1;
        }

        private void BluetoothPersistentDeviceDiscoverOnDeviceUpdated(object sender, Assets.Scripts.Communication.DeviceCommunication.Discovery.DiscoveredDevice e)
        {
            _deviceUpdateNotices++;
            // Example: a burst of 15 events leaves 10 notices, which gives at most 10 toggles, or
            // 5 seconds of blinking at 0.5 s per toggle.
            if (_deviceUpdateNotices > MAX_DEVICE_NOTICES)
            {
                _deviceUpdateNotices = MAX_DEVICE_NOTICES;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (_bluetoothPersistentDeviceDiscover == null)
            {
                return;
            }

            // Checking _state makes the searching icon get set once per lost connection instead of
            // every frame.
            if (!_bluetoothConnectionHelper.IsADeviceConnected && _state == 1)
            {
                var vectorIcon = MaterialIconHelper.GetIcon(MaterialIconEnum.BLUETOOTH_SEARCHING);
                _vectorImage.SetImage(vectorIcon);
                _state = 0;
            }

            _vectorImage.color = _bluetoothConnectionHelper.IsADeviceConnected ? ConnectedColour : ScanColour;
            // The non-short-circuit | on two bools gives the same result as ||.
            ScanningObject.SetActive(_bluetoothPersistentDeviceDiscover.IsScanning | _bluetoothConnectionHelper.IsADeviceConnected);
            UpdateBlinker();
        }

        private void UpdateBlinker()
        {
            // reset when not scanning so we blink when we give notice
            if (!_bluetoothPersistentDeviceDiscover.IsScanning)
            {
                BlinkingImage.enabled = false;
                // Dropping the notices here means events received while not scanning never cause a
                // blink later.
                _deviceUpdateNotices = 0;
                return;
            }

            // check if we are continuing the last state for a while
            if (_nextUpdateTime > Time.time)
            {
                return;
            }

            // toggle if we have notices and built in limit
            if (_deviceUpdateNotices > 0 && BlinkingImage != null)
            {
                BlinkingImage.enabled = !BlinkingImage.enabled;
                _deviceUpdateNotices--;
            }

            // The timer restarts even when no toggle happened, so the first toggle after new
            // notices can wait up to 0.5 s.
            _nextUpdateTime = Time.time + BLINKER_TIME_CHANGE_FREQUENCY;
        }
    }
}
