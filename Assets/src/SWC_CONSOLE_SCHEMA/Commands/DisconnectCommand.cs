namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// Names the connected device the command is for.
    /// </summary>
    public class DisconnectCommand : Command
    {
        public string DeviceID { get; set; }
    }
}
