/*
 * Declares device discovery. A scan starts with a preferred scan type, and results arrive through
 * events as devices are found, updated or removed, plus a ScanFinished event; scan types, stopping
 * and bonded devices are asynchronous calls.
 */
using System;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public interface IDeviceDiscoverer
    {
        event EventHandler<DiscoveredDevice> DeviceDiscovered;
        event EventHandler<DiscoveredDevice> DeviceRemoved;
        event EventHandler<DiscoveredDevice> DeviceUpdated;
        event EventHandler<ScanFinishedEventArgs> ScanFinished;

        Task<RequestAvailableScanTypesResult> GetAvailableScanTypesAsync();
        Task<ScanForDevicesResult> ScanForDevicesAsync(int preferredScanType);
        Task<StopScanForDevicesResult> StopScanForDevicesAsync();
        Task<GetBondedDevicesResult> GetBondedDevicesAsync();
    }
}
