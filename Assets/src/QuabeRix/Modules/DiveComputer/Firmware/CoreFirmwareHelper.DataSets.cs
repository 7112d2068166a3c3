using System.Linq;
using QuabeRix.App.CommonTools.ScriptableObjects;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;

namespace QuabeRix.Modules.DiveComputer.Firmware
{
    public static partial class CoreFirmwareHelper
    {
        /// <summary>
        /// Rebuilds the live firmware data from the server's list, the build's, the cached one and
        /// the firmware ids of the user's stored computers, then refreshes the firmware list cache.
        /// </summary>
        public static async void UpdateFirmwareDataSets(FirmwareCache firmwareCache, StoredDiveComputerController storedDiveComputerController, ImageLibrarySo imageLibrary)
        {
            FirmwareFolderCheck();
            var userComputers = storedDiveComputerController.GetCachedLinkedDevices()
                .Where(device => device != null && !string.IsNullOrEmpty(device.FWID))
                .GroupBy(device => device.FWID)
                .ToDictionary(group => group.Key, group => group.First().DeviceName);
            await FirmwareDataUtility.RebuildLiveDataSetWithAllKnownData(FirmwareDataUtility.CreateFirmwareDataDictionary(userComputers));
            await firmwareCache.UpdateCache();
        }
    }
}
