/*
 * Plain property bag describing a remembered device: its identity, name, firmware details, serial
 * number, connection type, OEM and model codes, and when it was last seen. It holds no logic and
 * checks no values.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application
{
  public class CachedLinkedDevice
  {
    public int Version { get; set; }
    public string DeviceID { get; set; }
    public string DeviceName { get; set; }
    public string FWID { get; set; }
    public DateTime LastSeen { get; set; }
    public int FirmwareVersion { get; set; }
    public string FirmwareLanguage { get; set; }
    public long SerialNumber { get; set; }
    public int ConnectionType { get; set; }
    public int OEM { get; set; }
    public string FirmwareType { get; set; }
    public string ModelNumberAscii { get; set; }
  }
}
