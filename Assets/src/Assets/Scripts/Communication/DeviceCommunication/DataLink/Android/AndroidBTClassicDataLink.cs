/*
 * Keeps an RFCOMM link to one Bluetooth Classic address on Android, passing each send, read and
 * disconnect to the NativeConnectorWrapper together with that address. The async read polls the
 * native read over and over and gathers the bytes until the gathered data ends with the SLIP end
 * byte or a deadline of a few seconds passes. Disconnect broadcasts from the native callback come
 * in for any device, so they are checked against this address before OnDeviceDisconnected is
 * raised.
 */
using System;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Connection.Android;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink.Android
{
    public class AndroidBTClassicDataLink : IDiveComputerDataLink
    {
        /// <summary>
        /// Byte that readFrameAsync treats as the end of a frame; it has the same value as END in
        /// SLIPUtil.
        /// </summary>
        const int SLIP_END = 0xc0;

        private string _address;
        private NativeConnectorWrapper _nativeConnectorWrapper;
        public event EventHandler<string> OnDeviceDisconnected;
        public event EventHandler OnFrameReady;

        public const int TASK_DELAY_MS = 100;

        List<byte[]> _btFrameBuffer = new List<byte[]>();

        private BTTaskScheduler _btTaskScheduler;

        public AndroidBTClassicDataLink(string address, NativeConnectorWrapper nativeConnectorWrapper, Action<string> _logAction)
        {
            _btTaskScheduler = new BTTaskScheduler();
            _address = address;
            _nativeConnectorWrapper = nativeConnectorWrapper;
            // Routes native disconnect broadcasts to the handler below, which drops any broadcast
            // for another address.
            _nativeConnectorWrapper.BroadcastReceiverCallback.SetDeviceDisconnectEvent(BroadcastReceiverCallback_OnDeviceDisconnected);
        }

        public async Task<DataLinkSendResult> SendAsync(byte[] bytes)
        {
            return await _nativeConnectorWrapper.SendRFCommAsync(_address, bytes);
        }

        public async Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs)
        {
            DataLinkReadResult<byte[]> guardResult = _nativeConnectorWrapper.ReadFrameGuardClause(_address);
            if (guardResult.Success == false)
                return guardResult;

            var responseBuffer = new List<byte>();
            DataLinkReadResult<byte[]> result = null;
            // The deadline is counted in whole Unix seconds, so the real wait is between about 4
            // and 5 seconds and does not depend on timeoutMs. For example, a start at 10.9 s gives
            // a target of 15, and the loop stops once the clock reads 15, about 4.1 s later.
            long endTimeTargetSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5;
            long currentTimeSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();


            // The loop always runs at least once because result starts as null. It keeps going
            // while nothing has been gathered, or the last byte is not 0xc0, and the deadline has
            // not passed. For example, reads of [01 02] and then [03 c0] stop after the second
            // read.
            while (result == null || ((responseBuffer.Count == 0 || responseBuffer[responseBuffer.Count - 1] != SLIP_END) && currentTimeSeconds < endTimeTargetSeconds))
            {
                // A failed read adds nothing and the loop simply tries again. The timeout goes to
                // ReadFrame, which ignores it.
                result = ReadFrame(timeoutMs);
                if (result.Success)
                {
                    responseBuffer.AddRange(result.Data);
                }
                currentTimeSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                // Leaves 100 ms between native polls.
                await Task.Delay(TASK_DELAY_MS);
            }

            // The returned result keeps Success and the error fields of the last read only, while
            // Data holds everything gathered. On a deadline exit this may be a partial frame.
            result.Data = responseBuffer.ToArray();
            return result;
        }


        private void BroadcastReceiverCallback_OnDeviceDisconnected(object sender, string btAddress)
        {
            if (!btAddress.Equals(_address))
            {
                return;
            }
            OnDeviceDisconnected?.Invoke(this, _address);
        }

        public async Task<DisconnectFromDiveComputerResult> Disconnect()
        {
            return await _nativeConnectorWrapper.DisconnectFromClassicDeviceAsync(_address);
        }

        public int ConnectionType => 1;

        public async Task<int> GetFramesAvailable()
        {
            // Returns the size of _btFrameBuffer, which nothing in this class adds to.
            return _btFrameBuffer.Count;
        }

        public DataLinkReadResult<byte[]> ReadFrame(int timeout)
        {
            return _nativeConnectorWrapper.ReadRfComm(_address);
        }

        public DataLinkSendResult Send(byte[] bytes)
        {
            return _nativeConnectorWrapper.SendRFComm(_address, bytes);
        }
    }
}
