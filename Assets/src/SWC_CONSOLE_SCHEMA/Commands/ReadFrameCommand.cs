namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// Timeout is in milliseconds.
    /// </summary>
    public class ReadFrameCommand : Command
    {
        public string DeviceID { get; set; }
        public int Timeout { get; set; }
    }
}
