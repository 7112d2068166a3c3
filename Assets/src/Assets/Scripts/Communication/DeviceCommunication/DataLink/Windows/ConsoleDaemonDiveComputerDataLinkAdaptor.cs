using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using SWC_CONSOLE_SCHEMA.Commands;
using System;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink.Windows
{
    /// <summary>
    /// Speaks for one device through a BTDesktopDaemon. Each operation becomes a named command
    /// carrying the device ID. The command ID that SendCommand returns is handed to ExpectResponse,
    /// so the reply is tied to that command. The daemon's disconnect and frame-ready events cover
    /// every device and are filtered by this device's ID before being raised again. Only the async
    /// members are supported.
    /// </summary>
    public class ConsoleDaemonDiveComputerDataLinkAdaptor : IDiveComputerDataLink
    {
        private BTDesktopDaemon _daemon;
        private string _deviceId;
        /// <summary>
        /// The reply wait used for send, disconnect and frame-count commands.
        /// </summary>
        public const int STANDARD_TIMEOUT_MS = 10000;
        public const int SEND_TIMEOUT_MS = 3000;

        public ConsoleDaemonDiveComputerDataLinkAdaptor(string deviceId, int connectionType, BTDesktopDaemon daemon)
        {
            _daemon = daemon;
            _deviceId = deviceId;
            ConnectionType = connectionType;
            // Compares against the constructor's deviceId argument, which holds the same value as
            // _deviceId.
            _daemon.DeviceDisconnected += (object sender, string disconnectedId) => {
                if (!string.Equals(deviceId, disconnectedId))
                {
                    return;
                }

                OnDeviceDisconnected?.Invoke(this, deviceId);
            };
            _daemon.OnFrameReady += (object sender, string framedReadyDeviceId) => {
                if (!string.Equals(_deviceId, framedReadyDeviceId))
                {
                    return;
                }

                OnFrameReady?.Invoke(this, new EventArgs());
            };
        }

        public event EventHandler<string> OnDeviceDisconnected;

        public event EventHandler OnFrameReady;

        public async Task<DataLinkSendResult> SendAsync(byte[] bytes)
        {
            int commandId = _daemon.SendCommand(new SendFrameCommand { CommandName = "sendframe", DeviceID = _deviceId, Data = bytes });
            return await _daemon.ExpectResponse<DataLinkSendResult>(STANDARD_TIMEOUT_MS, commandId);
        }

        public async Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs)
        {
            var commandId = _daemon.SendCommand(new ReadFrameCommand { CommandName = "readframe", DeviceID = _deviceId, Timeout = timeoutMs});

            // The caller's timeout is used both for the daemon-side read and for the reply wait.
            return await _daemon.ExpectResponse<DataLinkReadResult<byte[]>>(timeoutMs, commandId);
        }

        public async Task<DisconnectFromDiveComputerResult> Disconnect()
        {
            int commandId = _daemon.SendCommand(new DisconnectCommand { CommandName = "disconnect", DeviceID = _deviceId });
            return await _daemon.ExpectResponse<DisconnectFromDiveComputerResult>(STANDARD_TIMEOUT_MS, commandId);
        }

        public int ConnectionType { get; }
        /// <summary>
        /// Settable from outside, but nothing in this class assigns it, so it stays 0 unless set.
        /// </summary>
        public int ConnectionProtocol { get; set; }

        public async Task<int> GetFramesAvailable()
        {
            int commandId = _daemon.SendCommand(new GetFramesAvailableCommand { CommandName = "frames", DeviceID = _deviceId });
            // The count comes back as a DataLinkReadResult<int>. A failed reply is turned into 0,
            // so callers cannot tell an error from an empty queue.
            var res = await _daemon.ExpectResponse<DataLinkReadResult<int>>(STANDARD_TIMEOUT_MS, commandId);
            if (res.Success == false)
            {
                return 0;
            }
            return res.Data;
        }

        public DataLinkReadResult<byte[]> ReadFrame(int timeout)
        {
            throw new NotSupportedException();
        }

        public DataLinkSendResult Send(byte[] bytes)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Callers should use GetFramesAvailable, which asks the daemon.
        /// </summary>
        public int FramesReady => throw new NotSupportedException();
    }
}
