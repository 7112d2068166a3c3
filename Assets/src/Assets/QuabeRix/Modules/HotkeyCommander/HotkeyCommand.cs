/*
 * Pairs an action with a key combination, stored as the hash of its key names joined in the given
 * order. The same keys listed in another order give another code.
 */
using System;

namespace Assets.QuabeRix.Modules.HotkeyCommander
{
    public class HotkeyCommand
    {
        public int ShortcutKeyCode { get; private set; }

        private readonly Action _triggerAction;

        public bool Repeatable;
    
        public HotkeyCommand(Action triggerAction, bool repeatable, params string[] codes)
        {
            ShortcutKeyCode = string.Join("", codes).GetHashCode();
            _triggerAction = triggerAction;
            Repeatable = repeatable;
        }

        public void RunAction()
        {
            _triggerAction();
        }
    }
}
