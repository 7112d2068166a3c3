/*
 * Add enqueues under _lock and starts a RunAsync loop only when none is running. The loop dequeues
 * under the same lock and runs each command outside it. When it finds the queue empty it clears
 * _running while still holding the lock. A command added at that moment is therefore either
 * dequeued by the current loop or starts a new one, and at most one loop runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Mediation.CommandPattern
{
    /// <summary>
    /// Runs queued commands one at a time in the order they were added. A command that throws is
    /// reported to ErrorNotifier with its subject id, and the queue moves on.
    /// </summary>
    public class CommandQueue
    {
        /// <summary>
        /// Receives a failed CommandResponse carrying the exception message, plus the subject id of
        /// the command that threw; when it is null, errors are dropped.
        /// </summary>
        public Action<IResponseDTO, string> ErrorNotifier;

        private readonly Queue<ICommand> _commands = new Queue<ICommand>();
        private readonly object _lock = new object();
        /// <summary>
        /// True from the Add that starts a loop until that loop sees an empty queue; read and
        /// written only under _lock.
        /// </summary>
        private bool _running;

        public void AddAsyncAndRun(string subjectId, Func<Task> action)
        {
            Add(new CommandAsync(subjectId, action, false));
        }

        public void AddAndRun(string subjectId, Action action)
        {
            Add(new CommandSync(subjectId, action, false));
        }

        private void Add(ICommand command)
        {
            lock (_lock)
            {
                _commands.Enqueue(command);
                if (_running) return;
                _running = true;
            }
            // The task is discarded because RunAsync catches command exceptions itself. Up to its
            // first incomplete await, RunAsync runs on the caller's thread, so a sync command
            // added to an idle queue finishes before Add returns.
            _ = RunAsync();
        }

        private async Task RunAsync()
        {
            while (true)
            {
                ICommand command;
                lock (_lock)
                {
                    if (_commands.Count == 0)
                    {
                        _running = false;
                        return;
                    }
                    command = _commands.Dequeue();
                }

                try
                {
                    // Awaiting the async command keeps the next one from starting until its task
                    // ends; a command of neither type is dequeued and skipped.
                    if (command is CommandAsync commandAsync) await commandAsync.CommandAction();
                    else if (command is CommandSync commandSync) commandSync.CommandAction();
                }
                catch (Exception ex)
                {
                    ErrorNotifier?.Invoke(new CommandResponse { Success = false, ErrorMessage = ex.Message }, command.SubjectId);
                }
            }
        }
    }
}
