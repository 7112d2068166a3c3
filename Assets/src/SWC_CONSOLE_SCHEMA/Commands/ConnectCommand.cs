namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// Names a device and the connection type (DeviceConnectionType) to reach it by.
    /// </summary>
    public class ConnectCommand : Command
    {
        public string DeviceID { get; set; }
        public int ConnectionType { get; set; }
    }
}
