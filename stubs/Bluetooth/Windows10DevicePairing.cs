// Stand-in for the Windows Bluetooth stack's pairing: checks the pin of a simulated device.
using System;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection;

namespace SWC_NET.DeviceCommunication.Connection.Pairing.Windows10
{
    /// <summary>
    /// The pin is asked through the callback on a worker thread, as the system asks it, so the caller's
    /// command loop can keep reading the pin while pairing waits.
    /// </summary>
    public static class Windows10DevicePairing
    {
        public static async Task<PairingResult> PairDeviceAsync(string deviceId, int connectionType, Func<string, string> pinCallback)
        {
            var device = SimulatedRadio.Find(deviceId);
            var error = Check(device, deviceId, connectionType);
            if (error != null)
            {
                return error;
            }
            if (device.Bonded)
            {
                return new PairingResult { Success = false, ErrorCode = ErrorConstants.ALREADY_PAIRED, ErrorMessage = "Device is already paired" };
            }
            var pin = await Task.Run(() => pinCallback(deviceId));
            if (pin == null || pin != device.Pin)
            {
                return new PairingResult { Success = false, ErrorCode = ErrorConstants.ACCESS_DENIED, ErrorMessage = pin == null ? "No pin given" : "Wrong pin" };
            }
            SimulatedRadio.KeepBond(device, true);
            return new PairingResult { Success = true };
        }

        public static Task<PairingResult> UnpairAsync(string deviceId, int connectionType)
        {
            var device = SimulatedRadio.Find(deviceId);
            var error = Check(device, deviceId, connectionType);
            if (error == null && !device.Bonded)
            {
                error = new PairingResult { Success = false, ErrorCode = ErrorConstants.COULD_NOT_PAIR, ErrorMessage = "Device is not paired" };
            }
            if (error != null)
            {
                return Task.FromResult(error);
            }
            SimulatedRadio.KeepBond(device, false);
            return Task.FromResult(new PairingResult { Success = true });
        }

        private static PairingResult Check(SimulatedDevice device, string deviceId, int connectionType)
        {
            if (device == null)
            {
                return new PairingResult { Success = false, ErrorCode = ErrorConstants.DEVICE_UNREACHABLE, ErrorMessage = "Unknown device " + deviceId };
            }
            if (device.ConnectionType != connectionType)
            {
                return new PairingResult { Success = false, ErrorCode = ErrorConstants.UNKNOWN_CONNECTION_TYPE, ErrorMessage = "Device does not use connection type " + connectionType };
            }
            return null;
        }
    }
}
