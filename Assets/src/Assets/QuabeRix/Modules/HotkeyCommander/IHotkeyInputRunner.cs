using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.HotkeyCommander
{
    /// <summary>
    /// Supplies the hotkey commands and reads the key code pressed this frame.
    /// </summary>
    public interface IHotkeyInputRunner
    {
        List<HotkeyCommand> GetHotkeyCommands();
        int RunInput();
    }
}
