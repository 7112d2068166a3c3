/*
 * Bundles the state kept for one dive computer connection as public mutable fields that callers
 * read and assign directly, with no checks of their own. Only the manifest cache is readonly, so
 * that list's reference stays fixed and only its contents change.
 */
using System.Collections.Generic;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.Firmware;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.Persistence.LocalCache.Schema;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace Assets.Scripts.UI.DeviceCommunication
{
    /// <summary>
    /// Holds the per-device state for one connection.
    /// </summary>
    public class DiveComputerLogicModel
    {
        public string DeviceId;

        /// <summary>
        /// Created with the model, so it starts empty rather than null, and emptying its contents
        /// is the only way to reset it.
        /// </summary>
        public readonly List<ManifestRecord> ManifestCache = new List<ManifestRecord>();
        public ConnectedOneTimeDevice ConnectedDevice;
        public DiveComputerPanelModel DiveComputerPanelModel;

        /// <summary>
        /// Defaults to PetrelNativeFormat, and the firmware list starts empty rather than null.
        /// </summary>
        public LogSupportedFormat SupportedLogFormat = LogSupportedFormat.PetrelNativeFormat;
        public List<FirmwareInformation> InstallableFirmwareVersions = new List<FirmwareInformation>();
        public CachedLinkedDevice CachedLinkedDevice;

        public CustomDiveComputerModel CustomDiveComputer;
    }
}
