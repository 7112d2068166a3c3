/*
 * Holds the command-line flag strings, one long and one short spelling per option.
 */
namespace SWC_Console
{
    class Argument
    {

        public const string JSON_INTERFACE = "--json";
        public const string JSON_SHORT = "-j";
        public const string ARGS_HELP = "--help";
        public const string ARGS_HELP_SHORT = "-h";
    }
}
