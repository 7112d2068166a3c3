// Stand-in for the Windows Bluetooth stack: the simulated devices in range, read from the file that SWC_BT_DEVICES names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SWC_NET.DeviceCommunication
{
    /// <summary>
    /// One simulated dive computer. Name, signal, pin and protocols come from the file; Bonded starts from
    /// the file and then follows pairing, which writes it back to the file; InRange is false once the device leaves the file.
    /// </summary>
    public class SimulatedDevice
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int ConnectionType { get; set; }
        public string Pin { get; set; }
        public bool Bonded { get; set; }
        public int SignalStrength { get; set; }
        public List<int> Protocols { get; set; } = new List<int>();
        /// <summary>
        /// A mock dive computer script (the app's MockDiveComputer JSON), relative to the devices file; a
        /// device with one answers frames from it, one without echoes them.
        /// </summary>
        public string Script { get; set; }
        [JsonIgnore] public bool Connected { get; set; }
        [JsonIgnore] public bool InRange { get; set; }

        public DiscoveredDevice ToDiscoveredDevice()
        {
            return new DiscoveredDevice { Id = Id, Name = Name, Bonded = Bonded, ConnectionType = ConnectionType, Connected = Connected, SignalStrength = SignalStrength };
        }
    }

    /// <summary>
    /// The device table shared by the discoverer, the connector and the pairing. Refresh re-reads the file,
    /// so editing it while a scan runs makes devices appear, change or go away.
    /// </summary>
    public static class SimulatedRadio
    {
        public const string DEVICES_FILE_SETTING = "SWC_BT_DEVICES";
        private static readonly Dictionary<string, SimulatedDevice> _devices = new Dictionary<string, SimulatedDevice>();
        private static bool _loaded;

        public static void Refresh()
        {
            var path = Environment.GetEnvironmentVariable(DEVICES_FILE_SETTING);
            var inFile = string.IsNullOrEmpty(path) ? new List<SimulatedDevice>()
                : JsonConvert.DeserializeObject<List<SimulatedDevice>>(File.ReadAllText(path)) ?? new List<SimulatedDevice>();
            lock (_devices)
            {
                foreach (var device in _devices.Values)
                {
                    device.InRange = false;
                }
                foreach (var read in inFile)
                {
                    if (!_devices.TryGetValue(read.Id, out var device))
                    {
                        _devices[read.Id] = device = read;
                    }
                    device.Name = read.Name;
                    device.ConnectionType = read.ConnectionType;
                    device.Pin = read.Pin;
                    device.SignalStrength = read.SignalStrength;
                    device.Protocols = read.Protocols ?? new List<int>();
                    device.Script = string.IsNullOrEmpty(read.Script) ? null : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), read.Script);
                    device.InRange = true;
                }
                _loaded = true;
            }
        }

        /// <summary>
        /// Pairing and unpairing set a device's bond, and the file keeps it, as the system keeps its pairings over
        /// a restart (written whole beside it, then moved over it, so a scan never reads it half written).
        /// </summary>
        public static void KeepBond(SimulatedDevice device, bool bonded)
        {
            device.Bonded = bonded;
            var path = Environment.GetEnvironmentVariable(DEVICES_FILE_SETTING);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            var inFile = JArray.Parse(File.ReadAllText(path));
            foreach (var entry in inFile.Where(e => (string)e["Id"] == device.Id))
            {
                entry["Bonded"] = bonded;
            }
            File.WriteAllText(path + ".tmp", inFile.ToString());
            File.Move(path + ".tmp", path, true);
        }

        public static SimulatedDevice Find(string id)
        {
            if (!_loaded)
            {
                Refresh();
            }
            lock (_devices)
            {
                return id != null && _devices.TryGetValue(id, out var device) ? device : null;
            }
        }

        public static List<SimulatedDevice> Devices()
        {
            if (!_loaded)
            {
                Refresh();
            }
            lock (_devices)
            {
                return _devices.Values.ToList();
            }
        }
    }
}
