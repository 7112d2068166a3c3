using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuabeRix.Mediation.CommandPattern;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents
{
    /// <summary>
    /// Runs an agent's dive computer commands one at a time, in the order they were queued. A final
    /// action ends the session with the computer (it reboots or drops the link), so it cannot be
    /// skipped by Clear and nothing queued after it is expected to run on the same connection.
    /// </summary>
    public class DiveComputerQueue
    {
        public Action OnCommandCountChanged;
        public Action<ICommand> OnStartCommand;
        public Action<ICommand> OnCommandComplete;

        private readonly List<CommandAsync> _pending = new List<CommandAsync>();
        private CommandAsync _current;

        public void AddToQueue(string subjectId, Func<Task> action, bool addToFrontOfQueue = false)
        {
            Enqueue(new CommandAsync(subjectId, action, false), addToFrontOfQueue);
        }

        public void QueueFinalAction(string subjectId, Func<Task> action)
        {
            Enqueue(new CommandAsync(subjectId, action, true));
        }

        public ICommand CurrentCommand()
        {
            return _current;
        }

        public int TotalCommands()
        {
            return _pending.Count + (_current == null ? 0 : 1);
        }

        /// <summary>
        /// Counts the running command as well as the pending ones.
        /// </summary>
        public int GetNumCommandsWithId(string subjectId)
        {
            return _pending.Count(c => c.SubjectId == subjectId) + (_current?.SubjectId == subjectId ? 1 : 0);
        }

        public List<string> GetAllUpcomingCommands()
        {
            return _pending.Select(c => c.SubjectId).ToList();
        }

        public bool IsCommandUserFacing(string subjectId)
        {
            return CommandEvent.CommandDisplayStrings.ContainsKey(subjectId);
        }

        public ICommand GetNextUserShowingCommand()
        {
            return _pending.FirstOrDefault(c => IsCommandUserFacing(c.SubjectId));
        }

        public bool WillCurrentCommandDisconnect()
        {
            return (_current != null && _current.CannotSkip) || _pending.Any(c => c.CannotSkip);
        }

        public void RemoveCommandsById(string subjectId)
        {
            if (_pending.RemoveAll(c => c.SubjectId == subjectId) > 0)
                OnCommandCountChanged?.Invoke();
        }

        /// <summary>
        /// Removes the n-th pending command with this id, counting from 1.
        /// </summary>
        public void RemoveCommandByOccurrence(string subjectId, int occurrenceNum)
        {
            var matches = _pending.Where(c => c.SubjectId == subjectId).ToList();
            if (occurrenceNum < 1 || occurrenceNum > matches.Count) return;
            _pending.Remove(matches[occurrenceNum - 1]);
            OnCommandCountChanged?.Invoke();
        }

        /// <summary>
        /// Drops every pending command that may be skipped; the running one finishes.
        /// </summary>
        public void Clear()
        {
            _pending.RemoveAll(c => !c.CannotSkip);
            OnCommandCountChanged?.Invoke();
        }

        private void Enqueue(CommandAsync command, bool atFront = false)
        {
            _pending.Insert(atFront ? 0 : _pending.Count, command);
            OnCommandCountChanged?.Invoke();
            if (_current == null)
            {
                RunQueue();
            }
        }

        private async void RunQueue()
        {
            while (_current == null && _pending.Count > 0)
            {
                _current = _pending[0];
                _pending.RemoveAt(0);
                OnStartCommand?.Invoke(_current);
                OnCommandCountChanged?.Invoke();
                try
                {
                    await _current.CommandAction();
                }
                catch (Exception e)
                {
                    LogManager.Trace($"DiveComputerQueue: {_current.SubjectId} failed: {e}", LogManager.LOGLEVEL.ERROR);
                }
                var finished = _current;
                OnCommandComplete?.Invoke(finished);
                _current = null;
                // the next pending command becomes current at once: between two commands there is a current one
                if (_pending.Count == 0) OnCommandCountChanged?.Invoke();
            }
        }
    }
}
