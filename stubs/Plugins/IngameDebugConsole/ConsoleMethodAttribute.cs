// Stand-in for IngameDebugConsole's [ConsoleMethod]: names a static method as an in-app console command.
using System;

namespace IngameDebugConsole
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ConsoleMethodAttribute : Attribute
    {
        public string Command { get; }
        public string Description { get; }

        public ConsoleMethodAttribute(string command, string description)
        {
            Command = command;
            Description = description;
        }
    }
}
