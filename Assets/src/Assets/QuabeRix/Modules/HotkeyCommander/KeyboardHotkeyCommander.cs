/*
 * Matches the runner's current key-state code against the registered commands and runs the
 * matching one. A non-repeatable command fires only once per continuous press.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.HotkeyCommander
{
    public class KeyboardHotkeyCommander
    { 
        private readonly IHotkeyInputRunner _runner;
        private readonly Dictionary<int, HotkeyCommand> _commandsDict = new Dictionary<int, HotkeyCommand>();

        private HotkeyCommand _lastExecutedCommand;

        public KeyboardHotkeyCommander(IHotkeyInputRunner runner)
        {
            _runner = runner;
            AddCommands();
        }

        private void AddCommands()
        {
            var commands = _runner.GetHotkeyCommands();
            foreach (var command in commands)
            {
                Add(command);
            }
        }

        public void HotkeyUpdateCheck()
        {
            if (_runner == null)
            {
                return;
            }

            int codeToDetect = _runner.RunInput();

            // Any unmatched state, including no keys held, clears the last command so that the
            // next press fires again.
            if (!_commandsDict.ContainsKey(codeToDetect))
            {
                _lastExecutedCommand = null;
                return;
            }

            HotkeyCommand commandToRun = _commandsDict[codeToDetect];
            // A repeatable command runs on every check while it is held.
            if (_lastExecutedCommand == commandToRun && !_lastExecutedCommand.Repeatable)
            {
                return;
            }

            commandToRun.RunAction();
            _lastExecutedCommand = commandToRun;
        }

        public void Add(HotkeyCommand command)
        {
            // Commands that share a code overwrite each other, so the last one added wins.
            _commandsDict[command.ShortcutKeyCode] = command;
        }
    }
}
