using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    /// <summary>
    /// A device found by a Bluetooth scan: its address, broadcast name and advertised service.
    /// </summary>
    public class DeviceDiscoveredEvent : EventArgs
    {
        public string Address { get; set; }
        public string Name { get; set; }
        public string Service { get; set; }
    }
}
