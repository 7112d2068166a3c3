// Stand-in for the Windows Bluetooth stack's data link: the simulated device answers each frame from its script, or sends it back.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Newtonsoft.Json;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock;

namespace SWC_NET.DeviceCommunication.DataLink.Windows10
{
    /// <summary>
    /// Frames the device sends wait in a queue until read; a read with none queued times out.
    /// </summary>
    public class Windows10DataLink : IDiveComputerDataLink
    {
        private readonly SimulatedDevice _device;
        private readonly ConcurrentQueue<byte[]> _frames = new ConcurrentQueue<byte[]>();
        private readonly SemaphoreSlim _framesSignal = new SemaphoreSlim(0);
        private bool _connected = true;

        public event EventHandler<string> OnDeviceDisconnected;
        public event EventHandler OnFrameReady;

        private readonly MockDataLinkScript _script;

        public Windows10DataLink(SimulatedDevice device)
        {
            _device = device;
            if (device.Script != null)
            {
                _script = new MockDataLinkScript(JsonConvert.DeserializeObject<MockDiveComputer>(File.ReadAllText(device.Script)).DataLinkScript);
            }
        }

        public int ConnectionType => _device.ConnectionType;
        public int ConnectionProtocol => _device.Protocols.FirstOrDefault();
        public int FramesReady => _frames.Count;

        public Task<DataLinkSendResult> SendAsync(byte[] bytes)
        {
            return Task.FromResult(Send(bytes));
        }

        public DataLinkSendResult Send(byte[] bytes)
        {
            if (!_connected)
            {
                return new DataLinkSendResult { Success = false, ErrorCode = ErrorConstants.SEND_TO_DISCONNECTED_DEVICE, ErrorMessage = "Device is disconnected" };
            }
            if (_script == null)
            {
                Answer(bytes.ToArray());
                return new DataLinkSendResult { Success = true };
            }
            var request = SLIPUtil.Decode(bytes);
            foreach (var reply in request == null ? new DataLinkReadResult<byte[]>[0] : _script.GetReplies(request))
            {
                Answer(reply.Data);
            }
            return new DataLinkSendResult { Success = true };
        }

        private void Answer(byte[] frame)
        {
            _frames.Enqueue(frame);
            _framesSignal.Release();
            OnFrameReady?.Invoke(this, EventArgs.Empty);
        }

        public async Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs)
        {
            if (!_connected)
            {
                return new DataLinkReadResult<byte[]> { Success = false, ErrorCode = ErrorConstants.CANNOT_READ_DIVE_COMPUTER_DISCONNECTED, ErrorMessage = "Device is disconnected" };
            }
            if (!await _framesSignal.WaitAsync(timeoutMs) || !_frames.TryDequeue(out var frame))
            {
                return new DataLinkReadResult<byte[]> { Success = false, ErrorCode = ErrorConstants.CANNOT_READ_TIMEOUT_EXCEEDED, ErrorMessage = "Timeout: no frame within " + timeoutMs + " ms" };
            }
            return new DataLinkReadResult<byte[]> { Success = true, Data = frame };
        }

        public DataLinkReadResult<byte[]> ReadFrame(int timeout)
        {
            return readFrameAsync(timeout).Result;
        }

        public Task<int> GetFramesAvailable()
        {
            return Task.FromResult(FramesReady);
        }

        public Task<DisconnectFromDiveComputerResult> Disconnect()
        {
            if (!_connected)
            {
                return Task.FromResult(new DisconnectFromDiveComputerResult { Success = false, ErrorCode = ErrorConstants.ERROR_DISCONNECT_ALREADY_DISCONNECTED, ErrorMessage = "Already disconnected" });
            }
            _connected = false;
            _device.Connected = false;
            OnDeviceDisconnected?.Invoke(this, _device.Id);
            return Task.FromResult(new DisconnectFromDiveComputerResult { Success = true });
        }
    }
}
