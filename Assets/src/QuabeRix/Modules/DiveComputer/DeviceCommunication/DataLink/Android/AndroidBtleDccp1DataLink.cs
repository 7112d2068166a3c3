using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Android;
using QUARAREL.Device.Communication.DataLink;
using QUARAREL.Device.Communication.Discovery;
using QUARAREL.Device.Communication.ProtocolChunking;

using DiveCANNetwork.DiveCAN;
using CalraTo;

using Object = UnityEngine.Object;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Android
{

    /// <summary>
    /// BLE data link for the DCCP1 protocol: outgoing data is split into MTU-sized chunks and
    /// written one at a time, and received frames queue until ReadFrame takes them in arrival
    /// order.
    /// </summary>
    public class AndroidBtleDccp1DataLink : IDiveComputerDataLink
    {
        /// <summary>
        /// 23 is the BLE default ATT MTU, so _mtu starts here until the stack reports a negotiated
        /// value.
        /// </summary>
        public const int MIN_DIVECOMPUTER_MTU_SIZE = 23;
        /// <summary>
        /// Chunk size is capped at this value even when a larger MTU is negotiated, so with
        /// DESIRED_MTU 80 each chunk carries at most 62 - 2 = 60 payload bytes.
        /// </summary>
        public const int MAX_DIVECOMPUTER_MTU_SIZE = 62;

        public const int TASK_DELAY_MS = 10;
        public const int TASK_SEND_CHUNK_DELAY_MS = 5;
        public const int CHUNK_FAIL = 13;
        public const int HEADER_SIZE = 2;

        public enum SendChunkResult
        {
            Success,
            Failed,
            Complete
        }
    
        /// <summary>
        /// Set by whichever send path empties the write buffer; SendAsync polls it to learn that
        /// every chunk has gone out.
        /// </summary>
        private bool doneWrite = false;
    
        private readonly object _btReadFrameBufferLock = new object();
        private readonly object _btWriteFrameBufferLock = new object();
    
        public int ConnectionKind => 2;
        public int ConnectionProtocol => 1;
    
        public int BlocksReady { get; private set; }

        private List<byte[]> _btReadFrameBuffer = new List<byte[]>();
        private List<byte[]> _btWriteFrameBuffer = new List<byte[]>();
        private NativeConnectorWrapper _nativeConnectorWrapper;
        private BluetoothGattCallback _callback;
        private string _address;
        private int _mtu = MIN_DIVECOMPUTER_MTU_SIZE;

        private bool _readyToWrite = true;
        public const int DESIRED_MTU = 80;
        public const int LOWER_PRIORITY_TIMER_INTERVAL = 2000;
        /// <summary>
        /// Static, so a second instance replaces the timer; the earlier instance's Elapsed handler
        /// stays on the old timer.
        /// </summary>
        private static System.Timers.Timer _lowerPriorityTimer;
        private ChunkDataDelegate _chunker;
    
        public event EventHandler<string> OnDeviceDisconnected;
        public event EventHandler OnBlockReady;

        public AndroidBtleDccp1DataLink(string address, NativeConnectorWrapper nativeConnectorWrapper, BluetoothGattCallback callback, ChunkDataDelegate chunker, Action<String> _logAction)
        {
            _address = address;
            _callback = callback;
            _chunker = chunker;
            _nativeConnectorWrapper = nativeConnectorWrapper;
        
            _callback.OnReceive += CallbackOnOnReceive;
            _callback.OnDisconnected += (sender, args) => { OnDeviceDisconnected?.Invoke(this, _address); };
            _callback.OnMtuChanged += OnCallbackOnOnMtuChanged;
        
            _lowerPriorityTimer = new System.Timers.Timer();
            _lowerPriorityTimer.Interval = LOWER_PRIORITY_TIMER_INTERVAL;

            _lowerPriorityTimer.Elapsed += SetBalancedConnectionPriority;
        
            // One-shot: priority drops once after two seconds with no send, and each send restarts
            // the countdown.
            _lowerPriorityTimer.AutoReset = false;
        }

        /// <summary>
        /// Used by Send: lets the blocking loop write the next chunk only after the previous write
        /// is acknowledged.
        /// </summary>
        private void OnCallbackOnOnCharacteristicWriteNonAsyncHandler(object sender, OnCharacteristicwriteEventArgs args)
        {
            _readyToWrite = true;
        }

        /// <summary>
        /// Used by SendAsync: each write acknowledgement starts the next chunk, so the chunks chain
        /// until the buffer is empty and doneWrite is set.
        /// </summary>
        private void OnCallbackOnOnCharacteristicWriteSendAsyncHandle(object sender, OnCharacteristicwriteEventArgs args)
        {
            SendNextChunkAsync();
        }

        private void OnCallbackOnOnMtuChanged(object sender, int mtu)
        {
            LogManager.Trace($"AndroidBTLEDataLink.OnCallbackOnOnMtuChanged: {mtu}");
            _mtu = mtu;
        }

        /// <summary>
        /// Asynchronously negotiates a higher MTU with Android Kernel before continuing Device Firmware Upgrade.
        /// </summary>
        /// <returns>Task to initialisation the BLE data link for device firmware upgrade.</returns>
        public async Task<int> Initialize()
        {
            DateTime start = DateTime.Now;

            _nativeConnectorWrapper.ChangeLeMtu(_address, DESIRED_MTU);

            // Waits up to 10 seconds for OnMtuChanged; any other reported MTU, lower or higher,
            // counts as failure and returns 163.
            while (_mtu != DESIRED_MTU && (DateTime.Now - start) < TimeSpan.FromSeconds(10))
            {
                await Task.Delay(20);
            }

            return _mtu == DESIRED_MTU ? 0 : 163;
        }

        private void SetBalancedConnectionPriority(object sender, System.Timers.ElapsedEventArgs e)
        {
            LogManager.Trace("AndroidBTLDataLink.SetBalancedConnectionPriority: No traffic. Lowering priority.");
            // 0 requests balanced priority; SetHighConnectionPriority requests 1.
            _nativeConnectorWrapper.SetConnectionPriorityAsync(_address, 0);
        }

        /// <summary>
        /// Resets the inactivity timer to balanced priority timeout, and changes the priority to High Priority.
        /// </summary>
        private void SetHighConnectionPriority()
        {
            _lowerPriorityTimer.Interval = LOWER_PRIORITY_TIMER_INTERVAL; //reset countdown
            if (!_lowerPriorityTimer.Enabled)
            {
                _lowerPriorityTimer.Enabled = true;
            }
            // Stop then Start restarts the countdown from the full interval, even when a send
            // arrives partway through it.
            _lowerPriorityTimer.Stop();
            _lowerPriorityTimer.Start();
            _nativeConnectorWrapper.SetConnectionPriorityAsync(_address, 1);
        }
    

        private SendChunkResult SendNextChunk()
        {
            byte[] blockSent;
            lock (_btWriteFrameBufferLock)
            {
                // If no more chunked data to send over the write buffer, then its job has been done
                if (_btWriteFrameBuffer.Count <= 0)
                {
                    doneWrite = true;
                    return SendChunkResult.Complete;
                }
                blockSent = _btWriteFrameBuffer[0];
                // The chunk is taken from the buffer before the write, so a failed chunk is
                // dropped and not retried.
                _btWriteFrameBuffer.RemoveAt(0);
            }

            int r = _nativeConnectorWrapper.WriteCharacteristic(_address, "FE25C237-0ECE-443C-B0AA-E02033E7029D", "27B7570B-359E-45A3-91BB-CF7E70049BD2", blockSent);
            if (r != 0)
            {
                return SendChunkResult.Failed;
            }

            return SendChunkResult.Success;
        }

        /// <summary>
        /// Asynchronously write each chunk through the dccp channel. A callback registered to wait for the write is used to await the task of sending each chunk.
        /// </summary>
        /// <returns>A <c>Task</c> for each chunk to be sent. The underlying value of the task is to check when the chunk has been completely written to the channel so that the next chunk may be scheduled for dispatch.</returns>
        private async Task<SendChunkResult> SendNextChunkAsync()
        {
            byte[] blockSent;
            // The write itself happens outside the lock, so the receive path is never blocked
            // while the native call runs.
            lock (_btWriteFrameBufferLock)
            {
                // If no more chunked data to send over the write buffer, then its job has been done
                if (_btWriteFrameBuffer.Count == 0)
                {
                    doneWrite = true;
                    return SendChunkResult.Complete;
                }
                blockSent = _btWriteFrameBuffer[0];
                _btWriteFrameBuffer.RemoveAt(0);
            }

            //this varient waits for the return of the characteristic write before sending the next chunk.
            int r = await _nativeConnectorWrapper.WriteCharacteristicAsync(_address, "FE25C237-0ECE-443C-B0AA-E02033E7029D", "27B7570B-359E-45A3-91BB-CF7E70049BD2", blockSent);
            return r == 0 ? SendChunkResult.Success : SendChunkResult.Failed;
        }
    
        private void CallbackOnOnReceive(object sender, OnReceivedFrameEventArgs args)
        {
            lock (_btReadFrameBufferLock)
            {
                _btReadFrameBuffer.Add(args.Value);
            }
        
            OnBlockReady?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asynchronously sends chunked data through the BLE data link by calling the SendNextChunkAysnc() method and awaiting for each task to be completed. The send is used for device firmware upgrade methods that preform likewise.
        /// </summary>
        /// <param name="bytes">The data that is sent to the device through the Bluetooth Gatt LE data link.</param>
        public async Task<DataLinkSendResult> SendAsync(byte[] bytes)
        {
            SetHighConnectionPriority();
            lock (_btWriteFrameBufferLock)
            {
                // Example: with _mtu 80, Min(62, 80) - 2 gives 60-byte chunks; with the default
                // 23, each chunk holds 21 bytes.
                _btWriteFrameBuffer = _chunker(bytes, Math.Min(MAX_DIVECOMPUTER_MTU_SIZE, _mtu) - HEADER_SIZE);
                if (_btWriteFrameBuffer == null || _btWriteFrameBuffer.Count == 0)
                {
                    CalraTo.LogManager.Trace($"Firmware update Failed on SendAsync failing chunking {_btWriteFrameBuffer}");
                    return new DataLinkSendResult { Success = false, ErrorMessage = "[DataLink] Data Not Chunked", ErrorCode = CHUNK_FAIL };
                }
                doneWrite = false;                
            }
            // The handler must be installed before the first write, or the first acknowledgement
            // would not trigger the next chunk.
            _callback.SetOnCharactersticWriteHandler(OnCallbackOnOnCharacteristicWriteSendAsyncHandle);
            await SendNextChunkAsync();
            //Get current time
            var startTime = DateTime.Now;
            //Max allowed time for the whole send
            var timeoutSend = TimeSpan.FromMilliseconds(TASK_SEND_CHUNK_DELAY_MS * 1000);
            //Wait while send all chunks
            while (doneWrite == false && (DateTime.Now - startTime < timeoutSend))
            {
                // Blocks the calling thread while it waits, because the chunks are driven by write
                // callbacks rather than by this loop.
                System.Threading.Thread.Sleep(TASK_DELAY_MS);
            }

            //Check if send has exceeded the timeout 
            if (doneWrite == false)
                return new DataLinkSendResult{ ErrorCode = 999, ErrorMessage = "Send Async timed out", Success = false};
        
            return new DataLinkSendResult(){ Success = true };
        }
    
        public DataLinkSendResult Send(byte[] bytes)
        {
            SetHighConnectionPriority();
            _callback.SetOnCharactersticWriteHandler(OnCallbackOnOnCharacteristicWriteNonAsyncHandler);
        
            lock (_btWriteFrameBufferLock)
            {
                // ConnectionProtocol always returns 1, so only the DCCP1 chunker runs here; the
                // injected _chunker is not used on this path.
                if (ConnectionProtocol == 2)
                {
                    _btWriteFrameBuffer = DiveCanDccp2Chunker.ChunkData(bytes, Math.Min(MAX_DIVECOMPUTER_MTU_SIZE, _mtu) - HEADER_SIZE);
                }
                else
                {
                    _btWriteFrameBuffer = DiveCanDccp1Chunker.ChunkData(bytes, Math.Min(MAX_DIVECOMPUTER_MTU_SIZE, _mtu) - HEADER_SIZE);
                }
                if (_btWriteFrameBuffer == null || _btWriteFrameBuffer.Count == 0)
                {
                    CalraTo.LogManager.Trace($"Firmware update Failed on SendAsync failing chunking {_btWriteFrameBuffer}");
                    return new DataLinkSendResult { Success = false, ErrorMessage = "[DataLink] Data Not Chunked", ErrorCode = CHUNK_FAIL };
                }
                doneWrite = false;
            }
        
            while (!doneWrite)
            {
                // Waits for the write acknowledgement that sets _readyToWrite; there is no
                // timeout, so a lost acknowledgement stalls this loop.
                while (!_readyToWrite)
                {
                    System.Threading.Thread.Sleep(TASK_SEND_CHUNK_DELAY_MS);
                }
            
                _readyToWrite = false;
                switch(SendNextChunk())
                {
                    case SendChunkResult.Failed:
                        _readyToWrite = true;
                        return new DataLinkSendResult { Success = false, ErrorCode = 900, ErrorMessage = "BTLE_FAILED_WRITECHARACTERISTIC"}; 
                    case SendChunkResult.Complete:
                        doneWrite = true;
                        break;
                    case SendChunkResult.Success:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                };
            }

            // Once the buffer is empty, SendNextChunk returns Complete without writing, so no
            // acknowledgement arrives and the flag has to be reset here.
            _readyToWrite = true;
            return new DataLinkSendResult() { Success = true };
        }

        public DataLinkReadResult<byte[]> ReadFrame(int timeout)
        {
            DateTime dtStart = DateTime.Now;
        
            TimeSpan tsTimeout = TimeSpan.FromMilliseconds(timeout);
        
            while (DateTime.Now - dtStart < tsTimeout)
            {
                lock (_btReadFrameBufferLock)
                {
                    if (_btReadFrameBuffer.Count > 0)
                    {
                        byte[] frame = _btReadFrameBuffer[0];
                        _btReadFrameBuffer.RemoveAt(0);
                        return new DataLinkReadResult<byte[]> { Success = true, Data = frame };
                    }
                }
            
                // Polls every 10 ms; a frame that arrives during the sleep is taken on the next
                // pass.
                System.Threading.Thread.Sleep(TASK_DELAY_MS);
            }
        
            CalraTo.LogManager.Trace($"ReadFrame failed, too many {tsTimeout}ms {_btReadFrameBuffer.Count}");
            // ErrorCode reuses TASK_DELAY_MS, so a timeout is reported as code 10.
            return new DataLinkReadResult<byte[]>() { ErrorMessage = "Timeout exceeded", Success = false, ErrorCode = TASK_DELAY_MS };
        }

        /// <summary>
        /// Asynchronously reads any queue packets that are in the link layer to be processed. Useful for device firmware upgrade to ensure no packets are missed.
        /// Used in scenarios when ease of timeout measurement.
        /// </summary>
        /// <param name="timeoutMs">Timeout for the asynchronously task to time out.</param>
        /// <returns>Wraps a byte[] that contains the read result in the DataLinkReadResult object.</returns>
        public async Task<DataLinkReadResult<byte[]>> ReadFrameAsync(int timeoutMs)
        {
            DateTime dtStart = DateTime.Now;
        
            TimeSpan tsTimeout = TimeSpan.FromMilliseconds(timeoutMs);
        
            while (DateTime.Now - dtStart < tsTimeout)
            {
                lock (_btReadFrameBufferLock)
                {
                    if (_btReadFrameBuffer.Count > 0)
                    {
                        byte[] frame = _btReadFrameBuffer[0];
                        _btReadFrameBuffer.RemoveAt(0);
                        return new DataLinkReadResult<byte[]> { Success = true, Data = frame };
                    }
                }
            
                // This blocks the thread instead of awaiting, so the async variant ties up its
                // caller's thread for the whole timeout.
                System.Threading.Thread.Sleep(TASK_DELAY_MS);
            }
        
            CalraTo.LogManager.Trace($"readFrameAsync failed, {tsTimeout}ms {_btReadFrameBuffer.Count}");
            return new DataLinkReadResult<byte[]> { ErrorMessage = "Timeout exceeded", Success = false, ErrorCode = TASK_DELAY_MS };
        }

        public Task<DisconnectDeviceResult> Disconnect()
        {
            return _nativeConnectorWrapper.DisconnectFromLeDevice(_address);
        }

        public IDiveCANLinkMessage ParseMessage(byte[] message)
        {
            return DiveCANLinkMessageDCCP1.Parse(message);
        }
    }
}
