/*
 * Wraps one Android BLE connection as a DCCP2 data channel. The constructor subscribes to the GATT
 * callback for received frames, disconnects and MTU changes. Received bytes go straight out
 * through DataReceived, and MTU changes update MaxBlockSize. InitializeAsync asks the native side
 * for a larger MTU and polls until MaxBlockSize moves off its starting 23. WriteAsync sends one
 * chunk to a fixed service and characteristic pair, and both a disconnect event and
 * DisconnectAsync unhook the callback handlers.
 */
using System;
using System.Threading.Tasks;
using QUARAREL.Device.Communication.DataLink;
using QUARAREL.Device.Communication.Discovery;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Android
{
    using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Android;

    public class AndroidDccp2Channel : IDataLinkChannel
    {
        private const int WRITE_FAIL_ERROR_CODE = 13;

        /// <summary>
        /// These start with empty handlers, so raising them does nothing when no one has
        /// subscribed.
        /// </summary>
        public event EventHandler<byte[]>? DataReceived = (_, _) => { };
        public event EventHandler<string>? DeviceDisconnected = (_, _) => { };

        public const int DESIRED_MTU = 512;

        private readonly string _address;
        private readonly NativeConnectorWrapper _nativeConnectorWrapper;
        private readonly BluetoothGattCallback _callback;
        private readonly Action<string> _logAction;

        /// <summary>
        /// Starts at 23, the same value as AndroidBtleDccp1DataLink.MIN_DIVECOMPUTER_MTU_SIZE,
        /// which InitializeAsync treats as meaning the MTU has not changed yet.
        /// </summary>
        public int MaxBlockSize { get; private set; } = 23;

        public AndroidDccp2Channel(string address, NativeConnectorWrapper nativeConnectorWrapper, BluetoothGattCallback callback, Action<string>? logAction)
        {
            _address = address;
            _nativeConnectorWrapper = nativeConnectorWrapper;
            _callback = callback;
            _logAction = logAction ?? (_ => { });

            _callback.OnReceive += OnReceive;
            _callback.OnDisconnected += OnDisconnected;
            _callback.OnMtuChanged += OnMtuChanged;
        }

        public async Task<int> InitializeAsync(int desiredMtu)
        {
            _logAction($"AndroidBtleDccp2DataLink.Initialize({_address},{desiredMtu})");
            _nativeConnectorWrapper.ChangeLeMtu(_address, desiredMtu);

            DateTime start = DateTime.Now;

            // Polls every 20 ms for up to 10 seconds, and any MTU callback with a value other than
            // 23 ends the wait, even if that value is below desiredMtu.
            while (MaxBlockSize == AndroidBtleDccp1DataLink.MIN_DIVECOMPUTER_MTU_SIZE && (DateTime.Now - start) < TimeSpan.FromSeconds(10))
            {
                await Task.Delay(20);
            }

            // Returns 0 once the MTU has changed and 163 if it was still 23 at the timeout.
            return MaxBlockSize == AndroidBtleDccp1DataLink.MIN_DIVECOMPUTER_MTU_SIZE ? 163 : 0;
        }

        public async Task<DataLinkSendResult> WriteAsync(byte[] chunk)
        {
            var result = await _nativeConnectorWrapper.WriteCharacteristicAsync(
                _address,
                "1AA44039-1667-4B29-87CC-DFECAAF31D97",
                "E8460ACD-E525-477D-BC50-C743E08D23F4",
                chunk
            );

            if (result == 0)
            {
                return new DataLinkSendResult { Success = true };
            }

            return new DataLinkSendResult
            {
                Success = false,
                ErrorCode = WRITE_FAIL_ERROR_CODE,
                ErrorMessage = $"Failed to write DCCP2 chunk. Status={result}"
            };
        }

        public Task<DisconnectDeviceResult> DisconnectAsync()
        {
            Detach();
            return _nativeConnectorWrapper.DisconnectFromLeDevice(_address);
        }

        private void OnReceive(object sender, OnReceivedFrameEventArgs args)
        {
            DataReceived?.Invoke(this, args.Value);
        }

        private void OnDisconnected(object sender, EventArgs args)
        {
            Detach();
            DeviceDisconnected?.Invoke(this, _address);
        }

        private void OnMtuChanged(object sender, int mtu)
        {
            UnityEngine.Debug.Log($"MTU Changed: {mtu}");
            MaxBlockSize = mtu;
        }

        /// <summary>
        /// Removing the handlers stops this instance from reacting to later events on the callback
        /// object.
        /// </summary>
        private void Detach()
        {
            _callback.OnReceive -= OnReceive;
            _callback.OnDisconnected -= OnDisconnected;
            _callback.OnMtuChanged -= OnMtuChanged;
        }
    }
}
