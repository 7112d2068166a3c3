namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// Data travels as base64 in the JSON line.
    /// </summary>
    public class SendFrameCommand : Command
    {
        public string DeviceID { get; set; }
        public byte[] Data { get; set; }
    }
}
