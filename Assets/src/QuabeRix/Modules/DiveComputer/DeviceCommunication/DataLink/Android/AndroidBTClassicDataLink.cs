/*
 * Exposes a Bluetooth Classic RFCOMM connection to one device address as a dive computer data
 * link. Sends, reads and disconnects are passed to NativeConnectorWrapper with that address. The
 * async read assembles a frame from repeated ReadFrame calls until the accumulated bytes end with
 * a SLIP END byte or the whole-second deadline passes. Disconnect broadcasts from the wrapper's
 * callback are filtered to this address and re-raised as OnDeviceDisconnected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Android;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Discovery;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Android
{
    public class AndroidBTClassicDataLink : IDiveComputerDataLink
    {
        /// <summary>
        /// 0xC0 is the SLIP END delimiter; readFrameAsync treats it as marking a complete frame.
        /// </summary>
        private const int SLIP_END = 0xc0;
        public event EventHandler<string> OnDeviceDisconnected;

        public event EventHandler OnFrameReady;

        private string _address;
        private List<byte[]> _btFrameBuffer = new List<Byte[]>();

        private NativeConnectorWrapper _nativeConnectorWrapper;

        /// <summary>
        /// Pause between polls in readFrameAsync.
        /// </summary>
        public const int TASK_DELAY_MS = 1 * 100; //100ms
        private BTTaskScheduler _btTaskScheduler;

        public AndroidBTClassicDataLink(string address, NativeConnectorWrapper nativeConnectorWrapper, Action<string> _logAction)
        {
            // Constructing the scheduler starts its worker thread immediately.
            _btTaskScheduler = new BTTaskScheduler();
            _address = address;
            _nativeConnectorWrapper = nativeConnectorWrapper;
            // The registered handler receives disconnects for any address and ignores those not
            // matching _address.
            this._nativeConnectorWrapper.BroadcastReceiverCallback.SetDeviceDisconnectEvent(
                BroadcastReceiverCallback_OnDeviceDisconnected);
        }

        // A SEND ASYNC  /////////////////////////////////////////////////////
        public async Task<DataLinkSendResult> SendAsync(byte[] bytes)
        {
            return await _nativeConnectorWrapper.SendRFCommAsync(_address, bytes);
        }

        public async Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs)
        {
            // When the wrapper's guard fails, its result is returned as is and no read is
            // attempted.
            var guardClauseResult = _nativeConnectorWrapper.ReadFrameGuardClause(_address);
            if (!guardClauseResult.Success)
            {
                return guardClauseResult;
            }

            List<byte> buffer = new List<byte>();
            DataLinkReadResult<byte[]> result = null;
            // The deadline has whole-second granularity because of integer division. With
            // timeoutMs 2500 it is now + 2 s, and the loop stops only once the clock second
            // exceeds that, so up to about 3 s. A timeout under 1000 ms adds nothing and ends at
            // the next second rollover.
            long endTimeTargetSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + timeoutMs / 1000;
            long currentTimeInSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool isFoundEndOfFrame = false;
            bool isTimeExpired = false;

            bool cont = true;
            while (cont)
            {
                // Each pass makes one wrapper read. Failed reads add nothing but don't stop the
                // loop, so transient failures are retried until the deadline.
                result = ReadFrame(timeoutMs);
                if (result.Success)
                {
                    buffer.AddRange(result.Data);
                }

                currentTimeInSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                // Only the last byte of the accumulated buffer is checked, so a 0xC0 arriving
                // mid-chunk does not end the read.
                isFoundEndOfFrame = buffer.Count > 0
                                    && buffer[^1] == SLIP_END;
                isTimeExpired = currentTimeInSeconds > endTimeTargetSeconds;

                cont = isTimeExpired ? false : cont;
                cont = isFoundEndOfFrame ? false : cont;
                // Stops only if ReadFrame hands back no result at all.
                cont = result == null ? false : cont;

                // Runs after every pass, including the final one, so each read costs at least 100
                // ms.
                await Task.Delay(TASK_DELAY_MS); //Pay no heed.  This is here to keep MainThread alive
            }

            // A timeout replaces the last read's result, even if its Success was true.
            if (isTimeExpired)
            {
                result = new DataLinkReadResult<byte[]>
                {
                    Success = false,
                    ErrorMessage = "TIMEOUT_EXCEEDED",
                    ErrorCode = (int)DataLinkErrorCode.TIMEOUT_EXCEEDED
                };
            }

            // Data is replaced with everything accumulated across all passes, on both success and
            // timeout, not just the last chunk.
            result.Data = buffer.ToArray();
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

        /// <summary>
        /// Reports the DIVECAN protocol value as this link's connection type.
        /// </summary>
        public int ConnectionType => (int)ConnectionProtocol.DIVECAN;

        // A GetFramesAvailable ASYNC  /////////////////////////////////////////////////////
        public async Task<int> GetFramesAvailable()
        {
            return _btFrameBuffer.Count;
        }

        public DataLinkReadResult<byte[]> ReadFrame(int timeout)
        {
            // A single wrapper read for this address; readFrameAsync calls this repeatedly to
            // build a frame.
            return _nativeConnectorWrapper.ReadRfComm(_address);
        }

        // A SEND S  /////////////////////////////////////////////////////
        public DataLinkSendResult Send(byte[] bytes)
        {
            return _nativeConnectorWrapper.SendRFComm(_address, bytes);
        }
    }
}
