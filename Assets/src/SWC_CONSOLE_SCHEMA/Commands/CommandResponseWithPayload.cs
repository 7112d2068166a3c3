namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// The reply to a command, carrying the ReceiptNumber the command was sent with.
    /// </summary>
    public class CommandResponseWithPayload<T>
    {
        public int ReceiptNumber { get; set; }
        public T Payload { get; set; }
    }
}
