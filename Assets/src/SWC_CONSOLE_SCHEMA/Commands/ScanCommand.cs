namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// Starts a scan with a ScanType value.
    /// </summary>
    public class ScanCommand : Command
    {
        public int ConnectionType { get; set; }
    }
}
