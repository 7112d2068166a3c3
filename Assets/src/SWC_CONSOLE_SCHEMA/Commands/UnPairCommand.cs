namespace SWC_CONSOLE_SCHEMA.Commands
{
    /// <summary>
    /// Same arguments as a pair command.
    /// </summary>
    public class UnPairCommand : PairCommand
    {
    }
}
