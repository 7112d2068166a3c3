// Stand-in for the Windows Bluetooth stack's device watcher: scans the simulated devices of SimulatedRadio.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;

namespace SWC_NET.DeviceCommunication.Discovery.Windows10
{
    /// <summary>
    /// A scan polls the radio every POLL_MS and reports what changed since the last poll, until it is
    /// stopped or SCAN_DURATION_MS has passed; then OnScanFinished is raised. A connected device no longer
    /// advertises, so the scan leaves it out while it is connected and finds it again after it disconnects.
    /// </summary>
    public class Windows10DeviceDiscoverer
    {
        public const int POLL_MS = 200;
        public const int SCAN_DURATION_MS = 30000;

        public event EventHandler<DiscoveredDevice> OnDeviceDiscovered;
        public event EventHandler<DiscoveredDevice> OnDeviceRemoved;
        public event EventHandler<DiscoveredDevice> OnDeviceUpdated;
        public event EventHandler<ScanFinishedEventArgs> OnScanFinished;

        private CancellationTokenSource _scan;

        public Task<RequestAvailableScanTypesResult> GetAvailableScanTypesAsync()
        {
            return Task.FromResult(new RequestAvailableScanTypesResult
            {
                Success = true,
                AvailableScanTypes = new List<int> { ScanType.BLUETOOTH_CLASSIC, ScanType.BLUETOOTH_LOW_ENERGY }
            });
        }

        public Task<List<DiscoveredDevice>> GetBondedDevicesAsync()
        {
            return Task.FromResult(SimulatedRadio.Devices().Where(d => d.Bonded).Select(d => d.ToDiscoveredDevice()).ToList());
        }

        public Task<ScanForDevicesResult> ScanForDevicesAsync(int scanType)
        {
            if (scanType < ScanType.BLUETOOTH_CLASSIC || scanType > ScanType.DONT_CARE)
            {
                return Task.FromResult(new ScanForDevicesResult { Success = false, ErrorCode = ScanForDevicesResult.ERROR_SCAN_MODE_UNSUPPORTED, ErrorMessage = "Unsupported scan type " + scanType });
            }
            if (_scan != null)
            {
                // A scan asked for while scanning goes on scanning, for its full time from now.
                _scan.CancelAfter(SCAN_DURATION_MS);
                return Task.FromResult(new ScanForDevicesResult { Success = true, InitiatedScanType = scanType });
            }
            _scan = new CancellationTokenSource(SCAN_DURATION_MS);
            var token = _scan.Token;
            Task.Run(() => RunScan(scanType, token));
            return Task.FromResult(new ScanForDevicesResult { Success = true, InitiatedScanType = scanType });
        }

        public async Task<StopScanForDevicesResult> StopScanForDevicesAsync()
        {
            var scan = _scan;
            if (scan == null)
            {
                return new StopScanForDevicesResult { Success = false, ErrorCode = StopScanForDevicesResult.SCAN_NOT_IN_PROGRESS, ErrorMessage = "No scan in progress" };
            }
            scan.Cancel();
            while (_scan == scan)
            {
                await Task.Delay(10);
            }
            return new StopScanForDevicesResult { Success = true };
        }

        private async Task RunScan(int scanType, CancellationToken token)
        {
            var seen = new Dictionary<string, DiscoveredDevice>();
            while (!token.IsCancellationRequested)
            {
                SimulatedRadio.Refresh();
                var inRange = SimulatedRadio.Devices().Where(d => d.InRange && !d.Connected && Matches(d, scanType)).Select(d => d.ToDiscoveredDevice()).ToList();
                foreach (var device in inRange)
                {
                    if (!seen.TryGetValue(device.Id, out var last))
                    {
                        OnDeviceDiscovered?.Invoke(this, device);
                    }
                    else if (last.Name != device.Name || last.SignalStrength != device.SignalStrength || last.Bonded != device.Bonded || last.Connected != device.Connected)
                    {
                        OnDeviceUpdated?.Invoke(this, device);
                    }
                    seen[device.Id] = device;
                }
                foreach (var gone in seen.Values.Where(s => inRange.All(d => d.Id != s.Id)).ToList())
                {
                    seen.Remove(gone.Id);
                    OnDeviceRemoved?.Invoke(this, gone);
                }
                try
                {
                    await Task.Delay(POLL_MS, token);
                }
                catch (TaskCanceledException)
                {
                }
            }
            _scan = null;
            OnScanFinished?.Invoke(this, new ScanFinishedEventArgs());
        }

        private static bool Matches(SimulatedDevice device, int scanType)
        {
            return scanType == ScanType.BLUETOOTH_DUAL || scanType == ScanType.DONT_CARE || device.ConnectionType == scanType;
        }
    }
}
