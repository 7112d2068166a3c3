/*
 * Synchronous twin of CommandAsync. It holds an Action instead of a Task-returning function.
 */
using System;

namespace QuabeRix.Mediation.CommandPattern
{
    public class CommandSync : ICommand
    {
        public string SubjectId { get; private set; }
        public Action CommandAction { get; private set; }
        public bool CannotSkip { get; private set; }

        public CommandSync(string actionId, Action commandAction, bool cantSkip)
        {
            SubjectId = actionId;
            CommandAction = commandAction;
            CannotSkip = cantSkip;
        }
    }
}
