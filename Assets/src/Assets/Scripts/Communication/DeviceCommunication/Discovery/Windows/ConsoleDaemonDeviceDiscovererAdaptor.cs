/*
 * Adapts a BTDesktopDaemon to the IDeviceDiscoverer interface. Each request method logs its call,
 * sends a named command to the daemon, and awaits the daemon's typed response, matched by the
 * receipt that SendCommand returns, with a fixed timeout. The daemon's device and scan events are
 * re-raised through this class's own events, so consumers subscribe here. A static overload of the
 * scan-type query takes any daemon and runs without an adaptor instance or logging.
 */
using Newtonsoft.Json;
using SWC_CONSOLE_SCHEMA.Commands;
using System;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery.Windows
{
    public class ConsoleDaemonDeviceDiscovererAdaptor : IDeviceDiscoverer
    {
        private Action<string> _logAction;
        private Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10.BTDesktopDaemon _daemon;

        public event EventHandler<DiscoveredDevice> DeviceDiscovered;
        public event EventHandler<DiscoveredDevice> DeviceRemoved;
        public event EventHandler<DiscoveredDevice> DeviceUpdated;
        public event EventHandler<ScanFinishedEventArgs> ScanFinished;

        /// <summary>
        /// Timeout in milliseconds passed to every ExpectResponse call in this class.
        /// </summary>
        public const int STANDARD_TIMEOUT_MS = 2000;

        public ConsoleDaemonDeviceDiscovererAdaptor(Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10.BTDesktopDaemon daemon, Action<string> logAction)
        {
            _logAction = logAction;
            // logAction must be non-null, since it is invoked here and at the start of each
            // instance request method.
            _logAction("Windows10DeviceDiscovererAdaptor(" + CalraTo.ObjectExtensions.ToJson(daemon) + ",logAction");

            _daemon = daemon;
            // The forwarding lambdas pass the daemon's sender through unchanged, so handlers see
            // the daemon, not this adaptor, as sender; events raised while nobody has subscribed
            // here are dropped by the null-conditional invoke.
            _daemon.DeviceDiscovered += (sender,device) => DeviceDiscovered?.Invoke(sender, device);
            _daemon.DeviceRemoved += (sender,device) => DeviceRemoved?.Invoke(sender, device);
            _daemon.DeviceUpdated += (sender, device) => DeviceUpdated?.Invoke(sender, device);
            _daemon.ScanFinished += (sender, args) => ScanFinished?.Invoke(sender, args);
        }

        public async Task<RequestAvailableScanTypesResult> GetAvailableScanTypesAsync()
        {
            _logAction("GetAvailableScanTypesAsync()");
            var receipt = _daemon.SendCommand(new Command()
            {                
                CommandName = "scantypes",
            });
            // The receipt ties the awaited response to this particular command.
            return await _daemon.ExpectResponse<RequestAvailableScanTypesResult>(STANDARD_TIMEOUT_MS, receipt);

        }

        public static async Task<RequestAvailableScanTypesResult> GetAvailableScanTypesAsync(Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10.BTDesktopDaemon daemon)
        {
            var receipt = daemon.SendCommand(new Command()
            {
                CommandName = "scantypes",
            });
            // Same exchange as the instance overload, minus the log call.
            return await daemon.ExpectResponse<RequestAvailableScanTypesResult>(STANDARD_TIMEOUT_MS, receipt);
        }

        public async Task<ScanForDevicesResult> ScanForDevicesAsync(int preferredScanType)
        {
            _logAction($"ScanForDevicesAsync({preferredScanType})");
            // The requested scan type travels to the daemon as the command's ConnectionType.
            var receipt = _daemon.SendCommand(new ScanCommand()
            {
                CommandName = "scan",
                ConnectionType = preferredScanType,
            });
            return await _daemon.ExpectResponse<ScanForDevicesResult>(STANDARD_TIMEOUT_MS, receipt);

        }

        public async Task<StopScanForDevicesResult> StopScanForDevicesAsync()
        {
            _logAction("StopScanForDevicesAsync()");
            var receipt = _daemon.SendCommand(new Command()
            {
                CommandName = "stopscan",
            });
            // Waits 500 ms after sending before calling ExpectResponse, so this method can take
            // about 2500 ms in total before the response wait gives up.
            await Task.Delay(500);
            return await _daemon.ExpectResponse<StopScanForDevicesResult>(STANDARD_TIMEOUT_MS, receipt);
        }

        public async Task<GetBondedDevicesResult> GetBondedDevicesAsync()
        {
            _logAction("GetBondedDevicesAsync()");
            var receipt = _daemon.SendCommand(new Command()
            {
                CommandName = "bondeddevices",
            });
            // The result is returned as received, with no further checks.
            var result = await _daemon.ExpectResponse<GetBondedDevicesResult>(STANDARD_TIMEOUT_MS, receipt);

            return result;
        }

    }

}
