// Stand-in for the Windows Bluetooth stack's connector: connects to a simulated device, pairing it first if needed.
using System;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection;
using SWC_NET.DeviceCommunication.Connection.Pairing.Windows10;
using SWC_NET.DeviceCommunication.DataLink.Windows10;

namespace SWC_NET.DeviceCommunication.Connection.Windows10
{
    public class Windows10DeviceConnector
    {
        private readonly Func<string, string> _pinCallback;

        public Windows10DeviceConnector(Func<string, string> pinCallback)
        {
            _pinCallback = pinCallback;
        }

        public async Task<DeviceConnectionResult> ConnectToDeviceAsync(string deviceId, int connectionType)
        {
            var device = SimulatedRadio.Find(deviceId);
            if (device == null || !device.InRange)
            {
                return new DeviceConnectionResult { Success = false, ErrorCode = ConnectToDiveComputerResult.COULD_NOT_CONNECT, ErrorMessage = "Device " + deviceId + " is not in range" };
            }
            if (device.ConnectionType != connectionType)
            {
                return new DeviceConnectionResult { Success = false, ErrorCode = ConnectToDiveComputerResult.UNKNOWN_CONNECTION_TYPE, ErrorMessage = "Device does not use connection type " + connectionType };
            }
            if (!device.Bonded)
            {
                var pairing = await Windows10DevicePairing.PairDeviceAsync(deviceId, connectionType, _pinCallback);
                if (!pairing.Success)
                {
                    return new DeviceConnectionResult { Success = false, ErrorCode = pairing.ErrorCode, ErrorMessage = "Pairing failed: " + pairing.ErrorMessage };
                }
            }
            device.Connected = true;
            return new DeviceConnectionResult { Success = true, DeviceConnection = new Windows10DataLink(device) };
        }

        public Task<QueryConnectionProtocolResult> GetAvailableConnectionProtocols(string deviceId, int connectionType)
        {
            var device = SimulatedRadio.Find(deviceId);
            if (device == null || device.ConnectionType != connectionType)
            {
                return Task.FromResult(new QueryConnectionProtocolResult { Success = false, ErrorCode = ErrorConstants.DEVICE_UNREACHABLE, ErrorMessage = "No device " + deviceId + " with connection type " + connectionType });
            }
            return Task.FromResult(new QueryConnectionProtocolResult { Success = true, ConnectionProtocols = device.Protocols });
        }
    }
}
