/*
 * Simulates device discovery from preset lists of mock dive computers. A scan raises
 * DeviceDiscovered for each computer whose protocol is compatible with the requested scan type. It
 * then raises DeviceUpdated for the same computers, with a pause before each, changed signal
 * strengths and then ScanFinished. It returns only after a further wait. Bonded queries map the
 * second list straight to bonded devices, and every call is logged through the log action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Application.Mock;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Extensions;
using UnityEngine;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock;
using CalraTo;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery.Mock
{
    public class MockDeviceDiscoverer : IDeviceDiscoverer
    {
        private Action<string> _logAction;

        private List<MockDiveComputer> _mockComputers;
        private List<MockDiveComputer> _mockBondedComputers;
        public event EventHandler<DiscoveredDevice> DeviceDiscovered;
        public event EventHandler<DiscoveredDevice> DeviceRemoved;
        public event EventHandler<DiscoveredDevice> DeviceUpdated;
        public event EventHandler<ScanFinishedEventArgs> ScanFinished;

        /// <summary>
        /// Both lists are kept by reference, so later changes by the caller show up in scans and
        /// bonded queries.
        /// </summary>
        public MockDeviceDiscoverer(List<MockDiveComputer> mockComputers, List<MockDiveComputer> mockBondedComputers,
            Action<string> logAction)
        {
            _logAction = logAction;
            _logAction.Invoke("MockDeviceDiscoverer(" + mockComputers.ToJson() + "," + mockBondedComputers.ToJson() +
                              ", logAction)");
            _mockComputers = mockComputers;
            _mockBondedComputers = mockBondedComputers;
        }

        public async Task<RequestAvailableScanTypesResult> GetAvailableScanTypesAsync()
        {
            _logAction.Invoke("GetAvailableScanTypesAsync()");
            // Offers all three link types, unlike the iOS adaptor, which offers only LE.
            return new RequestAvailableScanTypesResult()
            {
                AvailableScanTypes = new List<int> {ConnectionType.BLUETOOTH_CLASSIC, ConnectionType.BLUETOOTH_DUAL, ConnectionType.BLUETOOTH_LOW_ENERGY},
                Success = true
            };
        }

        public async Task<ScanForDevicesResult> ScanForDevicesAsync(int preferredScanType)
        {
            _logAction.Invoke($"ScanForDevicesAsync({preferredScanType})");
            // Discovery RSSI starts at -30 and drops by 5 per device: with three compatible
            // computers the events carry -30, -35 and -40.
            var rssi = -30;

            // MockHelpers.AreCompatibleBtProtocols decides compatibility by comparing each
            // computer's type with the requested one. The filter is evaluated again for the second
            // pass.
            foreach (var computer in _mockComputers.Where(x =>
                MockHelpers.AreCompatibleBtProtocols(x.ConnectionType, preferredScanType)))
            {
                DeviceDiscovered?.Invoke(this, new DiscoveredDevice()
                {
                    Bonded = false,
                    ConnectionType = computer.ConnectionType,
                    Connected = true,
                    Id = computer.ConnectionId,
                    Name = computer.Description,
                    SignalStrength = rssi
                });
                rssi -= 5;
            }

            // The update pass starts 3 lower, at -33, and also steps by 5 (-33, -38 and -43 for
            // three devices), so each update differs from its discovery value.
            rssi = -33;
            foreach (var computer in _mockComputers.Where(x =>
                MockHelpers.AreCompatibleBtProtocols(x.ConnectionType, preferredScanType)))
            {
                // The wait comes before each update, so n compatible computers add n waits of 0.5
                // before ScanFinished is raised.
                await new WaitForSeconds(0.5f);
                DeviceUpdated?.Invoke(this, new DiscoveredDevice()
                {
                    Bonded = false,
                    ConnectionType = computer.ConnectionType,
                    Connected = true,
                    Id = computer.ConnectionId,
                    Name = computer.Description,
                    SignalStrength = rssi
                });
                rssi -= 5;
            }

            // ScanFinished is raised before the returned task completes. The caller's await ends
            // only after the 3-second wait below, for example about 4 seconds in total for two
            // computers.
            ScanFinished?.Invoke(this, new ScanFinishedEventArgs());
            await new WaitForSeconds(3);
            return new ScanForDevicesResult()
            {
                InitiatedScanType = preferredScanType,
                Success = true
            };
        }

        public async Task<StopScanForDevicesResult> StopScanForDevicesAsync()
        {
            _logAction.Invoke("StopScanForDevicesAsync()");
            // Raises ScanFinished immediately. It shares no state with ScanForDevicesAsync, so a
            // scan already running keeps raising its own events, including its own ScanFinished.
            ScanFinished?.Invoke(this, new ScanFinishedEventArgs());
            return new StopScanForDevicesResult()
            {
                Success = true
            };
        }

        public async Task<GetBondedDevicesResult> GetBondedDevicesAsync()
        {
            _logAction.Invoke("GetBondedDevicesAsync()");
            // Each bonded mock becomes a bonded, unconnected device with a fixed RSSI of -90. An
            // empty list gives an empty array.
            return new GetBondedDevicesResult()
            {
                Success = true,
                BondedDevices = _mockBondedComputers.Select(
                    computer =>
                    {
                        return new DiscoveredDevice()
                        {
                            Bonded = true,
                            ConnectionType = computer.ConnectionType,
                            Connected = false,
                            Id = computer.ConnectionId,
                            Name = computer.Description,
                            SignalStrength = -90
                        };
                    }).ToArray()
            };
        }
    }
}
