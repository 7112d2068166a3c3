// Stand-in for the Windows Bluetooth stack's data link: the simulated device answers each frame from its script (a transfer
// from the lines after the request that began it; a request it has no line for it refuses), or sends it back.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using DiveCANNetwork.DiveCAN;
using DiveCANNetwork.UDS;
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

        private readonly List<MockDataLinkLine> _script;
        // The script line after the request that began the current transfer (upload or download).
        private int _transferLines;

        public Windows10DataLink(SimulatedDevice device)
        {
            _device = device;
            if (device.Script != null)
            {
                _script = JsonConvert.DeserializeObject<MockDiveComputer>(File.ReadAllText(device.Script)).DataLinkScript;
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
            // A request is answered by the first script line it matches; a transfer's data blocks and its exit
            // (services 0x36, 0x37) by the first line after the request that began it, so the device sends the
            // memory it was asked for.
            var request = SLIPUtil.Decode(bytes);
            int service = request != null && request.Length > 4 ? request[4] : -1;
            int from = service == 0x36 || service == 0x37 ? _transferLines : 0;
            int line = request == null ? -1 : _script.FindIndex(from, l => l.Match(request));
            if (line < 0)
            {
                // what the computer does not know it refuses, as a UDS server does (request out of range)
                if (service >= 0)
                {
                    Answer(SLIPUtil.Encode(new DiveCANLinkMessage(request[1], request[0], 0, new NegativeResponse(service, 0x31).DataGram).DataGram));
                }
                return new DataLinkSendResult { Success = true };
            }
            if (service == 0x34 || service == 0x35)
            {
                _transferLines = line + 1;
            }
            foreach (var reply in _script[line].GetReply(request))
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
