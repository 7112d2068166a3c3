/*
 * Wraps one BLE GATT connection as a dive computer data link. Notifications from
 * BluetoothGattCallback are queued and consumed in order by ReadFrame and readFrameAsync. Outgoing
 * bytes are split into MTU-sized chunks and written one characteristic write at a time. Initialize
 * should run first: it requests an 80-byte MTU and waits for the callback to report the negotiated
 * size, which sets the chunk size. Send waits for each write acknowledgement through
 * _readyToWrite, while SendAsync lets the acknowledgement handler chain writes until the queue
 * empties and doneWrite is set. Each send raises connection priority to high and restarts a
 * one-shot 2-second timer that drops it back to balanced.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink;
using CalraTo;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Android;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Helpers.BluetoothLEChunking;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Android
{
public class AndroidBTLEDataLink : IDiveComputerDataLink
{
    /// <summary>
    /// 20 bytes of payload plus 3; _mtu keeps this value until the callback reports one.
    /// </summary>
    public const int MIN_DIVECOMPUTER_MTU_SIZE = 20 + 3; // + 3 ATT/GATT fixed overhead
    /// <summary>
    /// Chunk size is min(62, _mtu) − HEADER_SIZE. A reported MTU of 80 gives min(62, 80) − 2 =
    /// 60-byte chunks; the default 23 gives 21.
    /// </summary>
    public const int MAX_DIVECOMPUTER_MTU_SIZE = 62;
    public const int TASK_DELAY_MS = 1 * 10;
    public const int TASK_SEND_CHUNK_DELAY_MS = 1 * 5;
    public const int CHUNK_FAIL = 0x0D; // declad this in the JNI BTLEInterface - do not ref SwRpc here
    public const int HEADER_SIZE = 2;
    public const int DESIRED_MTU = 80;
    public const int LOWER_PRIORITY_TIMER_INTERVAL = 2000; //ms

    public event EventHandler<string> OnDeviceDisconnected;

    public event EventHandler OnFrameReady;
    /// <summary>
    /// Set once a chunk sender finds the write queue empty; SendAsync polls it to learn that every
    /// chunk has gone out.
    /// </summary>
    private bool doneWrite;

    /// <summary>
    /// Separate locks let receiving and sending proceed without contending; each guards only its
    /// own queue.
    /// </summary>
    private readonly object _btReadFrameBufferLock = new object();
    private readonly object _btWriteFrameBufferLock = new object();

    private List<byte[]> _btReadFrameBuffer = new List<Byte[]>();

    private List<byte[]> _btWriteFrameBuffer = new List<Byte[]>();

    private NativeConnectorWrapper _nativeConnectorWrapper;
    private BluetoothGattCallback _callback;

    private string _address;
    /// <summary>
    /// Cleared before each synchronous chunk write and set again by the non-async write handler,
    /// which makes Send wait for one acknowledgement per chunk.
    /// </summary>
    private bool _readyToWrite = true;
    private int _mtu = MIN_DIVECOMPUTER_MTU_SIZE;
    private bool _mtuReported;

    public AndroidBTLEDataLink(string address, 
        NativeConnectorWrapper nativeConnectorWrapper,
        BluetoothGattCallback callback, 
        Action<string> _logAction)
    {
        _address = address;

        _callback = callback;
        _callback.OnReceive += CallbackOnOnReceive;
        // Any disconnect from the callback is re-raised as OnDeviceDisconnected.
        _callback.OnDisconnected += (sender, args) => OnDeviceDisconnected?.Invoke(this, "address here");
        _callback.OnMtuChanged += OnCallbackOnOnMtuChanged;

        _nativeConnectorWrapper = nativeConnectorWrapper;

        // With AutoReset false, the timer fires once after 2000 ms unless a send restarts it
        // first.
        _lowerPriorityTimer = new Timer { Interval = LOWER_PRIORITY_TIMER_INTERVAL };
        _lowerPriorityTimer.Elapsed += SetBalancedConnectionPriority;
        _lowerPriorityTimer.AutoReset = false;
    }

    private void OnCallbackOnOnCharacteristicWriteNonAsyncHandler(object sender, OnCharacteristicwriteEventArgs args)
    {
        _readyToWrite = true;
    }

    /// <summary>
    /// Each write acknowledgement dequeues and writes the next chunk. The chain ends when
    /// SendNextChunkAsync finds the queue empty and sets doneWrite.
    /// </summary>
    private void OnCallbackOnOnCharacteristicWriteSendAsyncHandle(object sender, OnCharacteristicwriteEventArgs args)
    {
        SendNextChunkAsync();
    }

    private void OnCallbackOnOnMtuChanged(object sender, int mtu)
    {
        LogManager.Trace($"AndroidBTLEDataLink.OnCallbackOnOnMtuChanged: {mtu}");
        _mtu = mtu;
        _mtuReported = true;
    }

    public async Task<bool> Initialize()
    {
        DateTime start = DateTime.Now;
        // Cleared first so a report from an earlier negotiation is not mistaken for this one.
        _mtuReported = false;
        _nativeConnectorWrapper.ChangeLeMtu(_address, DESIRED_MTU);
        // Polls every 20 ms for up to 10 s until the MTU callback reports the negotiated MTU; no
        // report within that time returns false.
        while (!_mtuReported && DateTime.Now - start < TimeSpan.FromSeconds(10))
        {
            await Task.Delay(20);
        }

        return _mtuReported;
    }

    private void SetBalancedConnectionPriority(object sender, ElapsedEventArgs e)
    {
        LogManager.Trace("AndroidBTLDataLink.SetBalancedConnectionPriority: No traffic. Lowering priority.");
        _nativeConnectorWrapper.SetConnectionPriorityAsync(_address, ConnectionPriority.BluetoothGattProfileConnectionPriorityBalanced);
    }

    private void SetHighConnectionPriority()
    {
        //Reset the timer.
        _lowerPriorityTimer.Interval = LOWER_PRIORITY_TIMER_INTERVAL;
        if (!_lowerPriorityTimer.Enabled)
        {
            _lowerPriorityTimer.Enabled = true;
        }

        // Stop then Start restarts the countdown, so the balanced-priority drop happens 2 s after
        // the latest send rather than the first.
        _lowerPriorityTimer.Stop();
        _lowerPriorityTimer.Start();

        _nativeConnectorWrapper.SetConnectionPriorityAsync(_address, ConnectionPriority.BluetoothGattProfileConnectionPriorityHigh);
    }
    /// <summary>
    /// Dequeues the head chunk under the lock but writes outside it. An empty queue sets doneWrite
    /// and returns Complete, and a non-GATT_SUCCESS write code returns Failed.
    /// </summary>
    private SendChunkResult SendNextChunk()
    {
        byte[] chunk;
        lock (_btWriteFrameBufferLock)
        {
            if (_btWriteFrameBuffer.Count <= 0)
            {
                doneWrite = true;
                return SendChunkResult.Complete;
            }

            chunk = _btWriteFrameBuffer[0];
            _btWriteFrameBuffer.RemoveAt(0);
        }
        //////////////////////
        int result = _nativeConnectorWrapper.WriteCharacteristic(_address, 
            "fe25c237-0ece-443c-b0aa-e02033e7029d", "27b7570b-359e-45a3-91bb-cf7e70049bd2", chunk);
        if (result != (int)BluetoothGatt.GATT_SUCCESS)
        {
            return SendChunkResult.Failed;
        }

        return SendChunkResult.Success;
    }

    /// <summary>
    /// Same dequeue rules as SendNextChunk, but awaits the wrapper's asynchronous write.
    /// </summary>
    private async Task<SendChunkResult> SendNextChunkAsync()
    {
        byte[] chunk;
        lock (_btWriteFrameBufferLock)
        {
            if (_btWriteFrameBuffer.Count == 0)
            {
                doneWrite = true;
                return SendChunkResult.Complete;
            }

            chunk = _btWriteFrameBuffer[0];
            _btWriteFrameBuffer.RemoveAt(0);
        }
        //////////////////////
        var result = await _nativeConnectorWrapper.WriteCharacteristicAsync(
            _address, "fe25c237-0ece-443c-b0aa-e02033e7029d", "27b7570b-359e-45a3-91bb-cf7e70049bd2", chunk);

        return result == (int)BluetoothGatt.GATT_SUCCESS ? SendChunkResult.Success : SendChunkResult.Failed;
    }


    public async Task<DataLinkSendResult> SendAsync(byte[] bytes)
    {
        // Speed up link in case of high volume send
        SetHighConnectionPriority();

        lock (_btWriteFrameBufferLock)
        {
            // The new chunk list replaces the queue, discarding any chunks left from an earlier
            // send.
            _btWriteFrameBuffer = BluetoothLeChunker.ChunkData(bytes, Math.Min(MAX_DIVECOMPUTER_MTU_SIZE, _mtu) - HEADER_SIZE);
            if (_btWriteFrameBuffer == null || _btWriteFrameBuffer.Count == 0)
            {
                LogManager.Trace($"Firmware update Failed on SendAsync failing chunking {_btWriteFrameBuffer}");
                return new DataLinkSendResult
                {
                    Success = false,
                    ErrorMessage = "[DataLink] Data Not Chunked",
                    ErrorCode = CHUNK_FAIL // -- From SiwwRpcEventArgs.CHUNK_FAIL
                };
            }

            doneWrite = false;
        }

        // The chaining handler must be installed before the first write, or that write's
        // acknowledgement would not trigger the next chunk.
        _callback.SetOnCharactersticWriteHandler(OnCallbackOnOnCharacteristicWriteSendAsyncHandle);

        // Only the first chunk is written here; later chunks are written from the acknowledgement
        // handler.
        await SendNextChunkAsync();

        ////////WAIT TIMEOUT LOOP
        var startSend = DateTime.Now;
        TimeSpan timeout = TimeSpan.FromMilliseconds(5000);
        // Blocks the calling thread in 10 ms sleeps for up to 5 s until the handler has drained
        // the queue.
        while (!doneWrite && (DateTime.Now - startSend < timeout))
        {
            Thread.Sleep(AndroidBTLEDataLink.TASK_DELAY_MS);
        }
        /////////////////////////////
        if (!doneWrite)
        {
            return new DataLinkSendResult
            {
                ErrorCode = 999,
                ErrorMessage = "Send Async timed out",
                Success = false
            };
        }

        return new DataLinkSendResult
        {
            Success = true
        };
    }

    public DataLinkSendResult Send(byte[] bytes)
    {
        SetHighConnectionPriority();

        // Switches acknowledgements to the handler that only sets _readyToWrite, so writes are
        // driven from the loop below.
        _callback.SetOnCharactersticWriteHandler(OnCallbackOnOnCharacteristicWriteNonAsyncHandler);
        lock (_btWriteFrameBufferLock)
        {
            _btWriteFrameBuffer = BluetoothLeChunker.ChunkData(bytes, Math.Min(MAX_DIVECOMPUTER_MTU_SIZE, _mtu) - HEADER_SIZE);
            if (_btWriteFrameBuffer == null || _btWriteFrameBuffer.Count == 0)
            {
                LogManager.Trace($"Firmware update Failed on SendAsync failing chunking {_btWriteFrameBuffer}");
                return new DataLinkSendResult
                {
                    Success = false,
                    ErrorMessage = "[DataLink] Data Not Chunked",
                    ErrorCode = CHUNK_FAIL // -- From SiwwRpcEventArgs.CHUNK_FAIL
                };
            }

            doneWrite = false;
        }

        // With three chunks, each of the first three passes waits for the previous acknowledgement
        // and writes one chunk. The fourth pass waits for the third acknowledgement, finds the
        // queue empty and gets Complete.
        while (!doneWrite)
        {
            // Blocks until the previous chunk is acknowledged or 5 s pass, checking every 5 ms.
            var startWait = DateTime.Now;
            while (!_readyToWrite)
            {
                if (DateTime.Now - startWait >= TimeSpan.FromMilliseconds(5000))
                {
                    // Restored before returning so the next Send does not start out waiting for a
                    // missing acknowledgement.
                    _readyToWrite = true;
                    return new DataLinkSendResult
                    {
                        ErrorCode = 999,
                        ErrorMessage = "Send timed out",
                        Success = false
                    };
                }
                Thread.Sleep(TASK_SEND_CHUNK_DELAY_MS); //Pay no heed.  This is here to keep MainThread alive
            }

            // Ready to write next chunk
            _readyToWrite = false;
            var sendChunkResult = SendNextChunk();
            switch (sendChunkResult)
            {
                case SendChunkResult.Failed:
                    // Restored because a failed write gets no acknowledgement to set it.
                    _readyToWrite = true;
                    return new DataLinkSendResult
                    {
                        Success = false,
                        ErrorCode = (int)BLEErrorCode.BTLE_FAILED_WRITECHARACTERISTIC,
                        ErrorMessage = "BTLE_FAILED_WRITECHARACTERISTIC"
                    };
                case SendChunkResult.Complete:
                    doneWrite = true;
                    break;
                case SendChunkResult.Success:
                    // Do nothing
                    break;
                default:
                    // Only reachable with a value outside the three enum members.
                    throw new ArgumentOutOfRangeException();
            }
        }

        _readyToWrite = true;
        return new DataLinkSendResult
        {
            Success = true,
        };
    }

    /// <summary>
    /// The frame is queued under the lock, and OnFrameReady is raised only after the lock is
    /// released.
    /// </summary>
    private void CallbackOnOnReceive(object sender, OnReceivedFrameEventArgs args)
    {
        lock (_btReadFrameBufferLock)
        {
            _btReadFrameBuffer.Add(args.Value);
        }

        OnFrameReady?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Blocking read
    /// </summary>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public DataLinkReadResult<byte[]> ReadFrame(int timeout)
    {
        // Polls every 10 ms and returns the oldest queued frame. With a timeout of 0 or less the
        // loop never runs, so it reports a timeout even if frames are waiting.
        DateTime startTime = DateTime.Now;
        var timeoutTimeSpan = TimeSpan.FromMilliseconds(timeout);
        while (DateTime.Now - startTime < timeoutTimeSpan)
        {
            lock (_btReadFrameBufferLock)
            {
                if (_btReadFrameBuffer.Count > 0)
                {
                    var item = _btReadFrameBuffer[0];
                    _btReadFrameBuffer.RemoveAt(0);
                    return new DataLinkReadResult<byte[]>() { Success = true, Data = item };
                }
            }

            Thread.Sleep(TASK_DELAY_MS);
        }

        LogManager.Trace($"ReadFrame failed, too many {timeoutTimeSpan}ms {_btReadFrameBuffer.Count}");
        return new DataLinkReadResult<byte[]>()
        {
            ErrorMessage = "Timeout exceeded",
            Success = false,
            ErrorCode = (int)DataLinkErrorCode.TIMEOUT_EXCEEDED
        };
    }

    /// <summary>
    /// Contains no await, so it runs synchronously on the caller's thread, polling exactly as
    /// ReadFrame does.
    /// </summary>
    public async Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs)
    {
        DateTime startTime = DateTime.Now;
        var timeoutTimeSpan = TimeSpan.FromMilliseconds(timeoutMs);
        while (DateTime.Now - startTime < timeoutTimeSpan)
        {
            lock (_btReadFrameBufferLock)
            {
                if (_btReadFrameBuffer.Count > 0)
                {
                    var item = _btReadFrameBuffer[0];
                    _btReadFrameBuffer.RemoveAt(0);
                    return new DataLinkReadResult<byte[]>() { Success = true, Data = item };
                }
            }

            Thread.Sleep(TASK_DELAY_MS);
        }

        LogManager.Trace($"readFrameAsync failed, {timeoutTimeSpan}ms {_btReadFrameBuffer.Count}");
        return new DataLinkReadResult<byte[]>()
        {
            ErrorMessage = "Timeout exceeded",
            Success = false,
            ErrorCode = (int)DataLinkErrorCode.TIMEOUT_EXCEEDED
        };
    }

    /// <summary>
    /// Makes no wrapper call and always reports failure with ErrorCode -1 and this link's address.
    /// </summary>
    public Task<DisconnectFromDiveComputerResult> Disconnect()
    {
        LogManager.Trace("Got to adcdl disconnect");
        return Task.FromResult(new DisconnectFromDiveComputerResult { Success = false, ErrorCode = -1, DeviceId = _address });
    }

    /// <summary>
    /// Reports the AOBT protocol value as this link's connection type.
    /// </summary>
    public int ConnectionType => (int)ConnectionProtocol.AOBT;

    /////////////////////////
    /// A GetFramesAvailable ASYNC  /////////////////////////////////////////////////////
    public async Task<int> GetFramesAvailable()
    {
        // Number of received frames still queued for ReadFrame or readFrameAsync.
        return _btReadFrameBuffer.Count;
    }

    /// <summary>
    /// Outcome of one chunk write attempt: Complete means the queue was already empty.
    /// </summary>
    public enum SendChunkResult
    {
        Success,
        Failed,
        Complete
    }

    /// <summary>
    /// Static, so every instance shares one timer, and each constructor replaces it with a new one.
    /// </summary>
    private static Timer _lowerPriorityTimer;
}
}
