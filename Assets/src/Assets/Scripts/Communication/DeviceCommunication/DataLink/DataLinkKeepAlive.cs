/*
 * Wraps another data link and sends a fixed keep-alive message every 4 seconds while the link is
 * otherwise idle. Each send or read through the wrapper stops the timer, forwards the call and
 * starts the timer again, so the countdown begins fresh after every operation. The timer only
 * starts on the first such call, because the constructor never starts it. When an outgoing
 * SendAsync payload has 0x0B as its third byte, _sendingFirmware latches. From then on PauseTimer
 * and RestartTimer do nothing, and since that same send has already stopped the timer, keep-alives
 * stay off. A disconnect from the inner link stops and disposes the timer for good.
 */
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink
{
    public class DataLinkKeepAlive : IDiveComputerDataLink, IDisposable
    {
        private readonly IDiveComputerDataLink _dataLink;
        private readonly Timer _keepAliveTimer = new Timer { Interval = KEEP_ALIVE_TIME_MS };
        /// <summary>
        /// Sent as-is through the inner link. Because it bypasses the wrapper's methods, a
        /// keep-alive does not reset its own countdown.
        /// </summary>
        private readonly byte[] _keepAliveMsgSN = { 255, 128, 4, 0, 34, 128, 16, 192 };
        private const double KEEP_ALIVE_TIME_MS = 4000.0;

        /// <summary>
        /// Nothing in this class clears this flag once it is set.
        /// </summary>
        private bool _sendingFirmware;
        private bool _disconnected;

        public int ConnectionType => _dataLink.ConnectionType;
        public int ConnectionProtocol => _dataLink.ConnectionProtocol;
        public int FramesReady => _dataLink.FramesReady;

        public event EventHandler<string> OnDeviceDisconnected;
        public event EventHandler OnFrameReady;
        public DataLinkKeepAlive(IDiveComputerDataLink dataLink)
        {
            _dataLink = dataLink;
            // Frame-ready events are passed on with the inner link as the sender.
            _dataLink.OnFrameReady += (sender, args) => OnFrameReady?.Invoke(sender, args);
            _dataLink.OnDeviceDisconnected += (object sender, string data) =>
            {
                // Setting _disconnected first keeps RestartTimer from touching the disposed timer
                // afterwards.
                _disconnected = true;
                _keepAliveTimer.Stop();
                _keepAliveTimer.Dispose();
                OnDeviceDisconnected(sender, data);
            };
            _keepAliveTimer.Elapsed += OnKeepAliveRaiseEvent;
        }

        private void PauseTimer()
        {
            if (_sendingFirmware)
            {
                return;
            }
            _keepAliveTimer.Stop();
            _keepAliveTimer.Enabled = false;
            // Clearing AutoReset keeps a tick that is already queued from re-arming the timer
            // while it is paused.
            _keepAliveTimer.AutoReset = false;
        }

        private void RestartTimer()
        {
            if (_sendingFirmware || _disconnected)
            {
                return;
            }
            _keepAliveTimer.Stop();
            _keepAliveTimer.Start();
            _keepAliveTimer.Enabled = true;
            // Restarting sets the full 4000 ms interval again. AutoReset makes keep-alives repeat
            // every interval until the next pause.
            _keepAliveTimer.AutoReset = true;
        }

        public Task<DisconnectFromDiveComputerResult> Disconnect()
        {
            return _dataLink.Disconnect();
        }

        public Task<int> GetFramesAvailable()
        {
            // For the task-returning methods, RestartTimer runs as soon as the inner task is
            // handed back, not when it finishes. A keep-alive can therefore fire while a slow read
            // or send is still pending.
            PauseTimer();
            var task = _dataLink.GetFramesAvailable();
            RestartTimer();
            return task;
        }

        public DataLinkReadResult<byte[]> ReadFrame(int timeout)
        {
            PauseTimer();
            var result = _dataLink.ReadFrame(timeout);
            RestartTimer();
            return result;
        }

        public Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs)
        {
            PauseTimer();
            var task = _dataLink.readFrameAsync(timeoutMs);
            RestartTimer();
            return task;
        }

        public DataLinkSendResult Send(byte[] bytes)
        {
            PauseTimer();
            var result = _dataLink.Send(bytes);
            RestartTimer();
            return result;
        }

        public Task<DataLinkSendResult> SendAsync(byte[] bytes)
        {
            PauseTimer();
            // PauseTimer has already run before the flag is set, so on the first firmware-data
            // send the timer is stopped and the RestartTimer below is skipped.
            if(!_sendingFirmware && IsSendDataBytes(bytes))
            {
                _sendingFirmware = true;
            }
            var task = _dataLink.SendAsync(bytes);
            RestartTimer();
            return task;
        }

        private bool IsSendDataBytes(byte[] bytes)
        {
            // Arrays shorter than 3 bytes never count as data sends.
            return bytes.Length >= 3 && bytes[2] == 0x0B;
        }

        /// <summary>
        /// Runs on each timer tick. It sends the keep-alive and then reads one reply with a 1000 ms
        /// timeout, throwing the reply away so the response does not linger for the next real read.
        /// As an async void handler, its exceptions reach no caller.
        /// </summary>
        private async void OnKeepAliveRaiseEvent(object o, ElapsedEventArgs elapsedEventArgs)
        {
            await _dataLink.SendAsync(_keepAliveMsgSN);
            await _dataLink.readFrameAsync(1000);
        }

        /// <summary>
        /// Only the timer is released. The inner link and the event subscriptions on it are left
        /// alone.
        /// </summary>
        public void Dispose()
        {
            _keepAliveTimer.Stop();
            _keepAliveTimer.Dispose();
        }
    }
}
