namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// Answers a pinrequest event; no reply is sent.
    /// </summary>
    public class PinCommand : Command
    {
        public string Pin { get; set; }
    }
}
