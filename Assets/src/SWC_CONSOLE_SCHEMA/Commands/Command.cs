namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// One JSON line sent to the console daemon; the daemon answers with the same ReceiptNumber.
    /// </summary>
    public class Command
    {
        public string CommandName { get; set; }
        public int ReceiptNumber { get; set; }
    }
}
