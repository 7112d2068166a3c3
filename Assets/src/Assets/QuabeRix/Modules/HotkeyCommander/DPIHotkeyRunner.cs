/*
 * Supplies DPI zoom hotkeys. Command plus a plus or equals key raises the DPI, and Command plus a
 * minus key lowers it. Each combination is matched by a hash of the held key names.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.QuabeRix.Modules.HotkeyCommander;
using UnityEngine;

namespace Assets.QuabeRix.Modules.HotkeyCommander
{
    public class DPIHotkeyRunner : IHotkeyInputRunner
    {
        private static KeyCode LeftCommand = KeyCode.LeftCommand;
        private static KeyCode RightCommand = KeyCode.RightCommand;

        /// <summary>
        /// The enumeration order of this map fixes the order in which names are joined in RunInput.
        /// It must list the Command keys before the plus and minus keys, matching the code order
        /// passed to each HotkeyCommand.
        /// </summary>
        private static Dictionary<KeyCode, string> keyMap = new Dictionary<KeyCode, string>()
        {
            { LeftCommand, LeftCommand.ToString() },
            { RightCommand, RightCommand.ToString() },
            { KeyCode.KeypadPlus, KeyCode.KeypadPlus.ToString() },
            { KeyCode.Equals, KeyCode.Equals.ToString() },
            { KeyCode.KeypadMinus, KeyCode.KeypadMinus.ToString() },
            { KeyCode.Minus, KeyCode.Minus.ToString() },
        };

        private readonly List<string> _inputs = new List<string>();

        /// <summary>
        /// Every command is non-repeatable, so holding a combination changes the DPI once until the
        /// held keys change.
        /// </summary>
        private List<HotkeyCommand> hotKeyCommands = new List<HotkeyCommand>()
        {
            new HotkeyCommand(() => DPISettings.IncrementDPI(), false, keyMap[LeftCommand], keyMap[KeyCode.KeypadPlus]),
            new HotkeyCommand(() => DPISettings.IncrementDPI(), false, keyMap[RightCommand], keyMap[KeyCode.KeypadPlus]),
            new HotkeyCommand(() => DPISettings.IncrementDPI(), false, keyMap[LeftCommand], keyMap[KeyCode.Equals]),
            new HotkeyCommand(() => DPISettings.IncrementDPI(), false, keyMap[RightCommand], keyMap[KeyCode.Equals]),

            new HotkeyCommand(() => DPISettings.DecrementDPI(), false, keyMap[LeftCommand], keyMap[KeyCode.KeypadMinus]),
            new HotkeyCommand(() => DPISettings.DecrementDPI(), false, keyMap[RightCommand], keyMap[KeyCode.KeypadMinus]),
            new HotkeyCommand(() => DPISettings.DecrementDPI(), false, keyMap[LeftCommand], keyMap[KeyCode.Minus]),
            new HotkeyCommand(() => DPISettings.DecrementDPI(), false, keyMap[RightCommand], keyMap[KeyCode.Minus]),
        };

        public List<HotkeyCommand> GetHotkeyCommands()
        {
            return hotKeyCommands;
        }

        public int RunInput()
        {
            _inputs.Clear();

            foreach (KeyValuePair<KeyCode, string> key in keyMap)
            {
                if (Input.GetKey(key.Key))
                {
                    _inputs.Add(key.Value);
                }
            }

            // Holding LeftCommand and KeypadPlus joins to LeftCommandKeypadPlus, whose hash equals
            // the first command's. Holding both Command keys adds both names and matches nothing.
            return string.Join("", _inputs).GetHashCode();
        }
    }
}
