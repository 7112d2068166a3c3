/*
 * Holds one console command: the name and description shown in lists, plus the reflected method,
 * its parameters and an optional invoker callback. The constructor sets only the two texts, and
 * SetReflectionInfo fills the rest in one call.
 */
using System.Reflection;
using System;

#nullable enable

namespace QuabeRix.Modules.SWCConsole
{
    public class ConsoleCommand
    {
        public string Command { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// May stay null; CommandView skips the call when it is.
        /// </summary>
        public Action<ConsoleCommand>? Invoker { get; set; }
        public ParameterInfo[]? Parameters { get; set; }
        public MethodInfo? Method { get; set; }

        public ConsoleCommand(string name, string description)
        {
            Command = name;
            Description = description;
        }

        /// <summary>
        /// Sets the reflection information found in the search for commands
        /// </summary>
        public void SetReflectionInfo(MethodInfo method, ParameterInfo[] parameters, System.Action<ConsoleCommand> invoker)
        {
            this.Method = method;
            this.Parameters = parameters;
            this.Invoker = invoker;
        }
    }
}
