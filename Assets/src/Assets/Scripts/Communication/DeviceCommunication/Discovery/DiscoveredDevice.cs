/*
 * Snapshot of one device found by a scan or a bonded-device query, as passed through the
 * discoverer events.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public class DiscoveredDevice
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Bonded { get; set; }
        /// <summary>
        /// Holds a ConnectionType code.
        /// </summary>
        public int ConnectionType { get; set; }
        public bool Connected { get; set; }
        public int SignalStrength { get; set; }

        public override string ToString()
        {
            // A null or empty Name prints as "No Name". The type reads "Classic" only for the
            // value 1 and "LE" for every other value.
            return $"{(string.IsNullOrEmpty(Name) ? "No Name" : Name)} ({Id}) Bonded? {Bonded} Rssi: {SignalStrength} Type: {(ConnectionType == 1 ? "Classic" : "LE")} ";
        }
    }
}
