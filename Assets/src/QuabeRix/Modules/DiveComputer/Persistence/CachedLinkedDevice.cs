/*
 * Plain data record for a linked dive computer, covering names, identifiers, firmware details,
 * serial number, connection type and the time it was last seen. DataVersion defaults to 2.
 * ConnectionType is an int that the module compares with the BLE enum value cast to int.
 */
using System;

namespace QuabeRix.Modules.DiveComputer.Persistence
{
    public class CachedLinkedDevice
    {
        public int DataVersion { get; set; } = 2;
        public string BroadcastName { get; set; }
        public string DeviceName { get; set; }
        public string DeviceID;
        public string FWID { get; set; }
        public DateTime LastSeen { get; set; }
        public int FirmwareVersion { get; set; }
        public string FirmwareLanguage { get; set; }
        public uint SerialNumber { get; set; }
        public int ConnectionType { get; set; }
        public int OEM { get; set; }
        public string FirmwareType { get; set; }
        public string ModelNumberAscii { get; set; }
    }
}
