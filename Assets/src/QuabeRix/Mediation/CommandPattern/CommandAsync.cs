/*
 * Immutable command holding a subject id, an async action and a can't-skip flag. Only the
 * constructor sets them.
 */
using System;
using System.Threading.Tasks;

namespace QuabeRix.Mediation.CommandPattern
{
    public class CommandAsync : ICommand
    {
        public string SubjectId { get; private set; }
        public Func<Task> CommandAction { get; private set; }
        public bool CannotSkip { get; private set; }

        /// <summary>
        /// actionId is stored as SubjectId.
        /// </summary>
        public CommandAsync(string actionId, Func<Task> commandAction, bool cantSkip)
        {
            SubjectId = actionId;
            CommandAction = commandAction;
            CannotSkip = cantSkip;
        }
    }
}
