/*
 * Plain data holder that describes one dive computer for a panel: its identity, names, connection
 * and firmware state, and which features are available. SerialNumber and LastSeen can only be set
 * inside the assembly. SupportUri is a delegate, so its string is produced each time it is invoked
 * rather than stored.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.DeviceCommunication
{
    public class DiveComputerPanelModel
    {
        public string DeviceId { get; set; }
        public bool EnableAiAvailable { get; set; }
        public bool StartupImageAvailable { get; set; }
        public string DiveComputerModelName { get; set; }
        public string DiveComputerCustomName { get; set; }
        public long SerialNumber { get; internal set; }
        public DateTime LastSeen { get; internal set; }
        public string FWID { get; set; }
        public string ConnectionMode { get; set; }
        public bool IsConnected { get; set; }
        public string FirmwareVersion { get; set; }
        public string FirmwareLanguage { get; set; }
        public List<string> FirmwareLanguageOptions { get; set; }
        public Func<string> SupportUri { get; set; }

    }
}
