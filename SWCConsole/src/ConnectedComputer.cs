/*
 * Plain settable data holder pairing a device identifier with an integer connection type.
 */
namespace SWC_Console
{
    class ConnectedComputer
    {
        public int ConnectionType { get; set; }
        public string DeviceId { get; set; }
    }
}
