namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// ErrorCode 1: malformed command; 2: unknown command name.
    /// </summary>
    public class CommandError
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
