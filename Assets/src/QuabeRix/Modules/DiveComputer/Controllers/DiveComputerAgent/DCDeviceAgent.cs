using System;
using System.Collections.Generic;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.UI.DeviceCommunication;
using DiveLogModels;
using QuabeRix.Modules.DiveComputer.Controllers.Customize;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.Persistence;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent
{
    /// <summary>
    /// Everything the app keeps about one linked dive computer: its stored description and user
    /// settings, the live connection while there is one, the command queue that talks to it, the
    /// manifest read from it and the downloads made from it.
    /// </summary>
    public class DCDeviceAgent
    {
        public string DeviceId => CachedLinkedDevice.DeviceID;
        public CachedLinkedDevice CachedLinkedDevice { get; set; }
        public CustomDiveComputerModel CustomDiveComputer { get; set; }

        public ConnectedOneTimeDevice ConnectedDevice { get; set; }
        public bool IsConnected => ConnectedDevice != null;

        public readonly List<ManifestRecordParsers.ManifestRecord> ManifestCache = new List<ManifestRecordParsers.ManifestRecord>();
        public LogSupportedFormat SupportedLogFormat = LogSupportedFormat.PetrelNativeFormat;
        public bool EnableAiAvailable;
        public bool NotifInitialized;

        public readonly DiveComputerQueue DCCommandQ = new DiveComputerQueue();
        public readonly AgentConnectionRelay ConnectionRelay = new AgentConnectionRelay();
        public readonly AgentDownloadManagementCollection DownloadsManagement = new AgentDownloadManagementCollection();
        public readonly AgentBluetoothDetectionObserver BluetoothObserver;
        public readonly AgentDiveLogCacheInterface CacheInterface;

        public Func<string> GetSupportUrl;

        public DCDeviceAgent(CachedLinkedDevice cachedLinkedDevice, CustomDiveComputerModel customDiveComputer,
            Func<long, List<DiveLog>> retrieveDiveLogs)
        {
            CachedLinkedDevice = cachedLinkedDevice;
            CustomDiveComputer = customDiveComputer ?? new CustomDiveComputerModel();
            BluetoothObserver = new AgentBluetoothDetectionObserver(() => IsConnected, cachedLinkedDevice.DeviceID);
            CacheInterface = new AgentDiveLogCacheInterface(retrieveDiveLogs, cachedLinkedDevice.SerialNumber);
            GetSupportUrl = () => ProductPageHelper.GetProductPageUrlForDevice(CachedLinkedDevice.DeviceName);
        }

        public string CustomOrDefaultName => DCAgentUtil.FetchCustomOrDefaultName(this);

        public bool IsFullQuickConnctSupport()
        {
            return DCAgentUtil.IsFullQuickConnctSupport(this);
        }

        public bool IsSendEnableAIAvailable()
        {
            return IsConnected && DiveComputerCustomize.IsSendEnableAIAvailable(this);
        }

        /// <summary>
        /// Forgets the live connection and everything queued for it; the stored description, the
        /// user settings and the manifest read so far stay.
        /// </summary>
        public void Reset()
        {
            DCCommandQ.Clear();
            ConnectedDevice = null;
            EnableAiAvailable = false;
            BluetoothObserver.SetDetectionState(AgentBluetoothDetectionObserver.DiveComputerState.NotDetected);
        }
    }
}
