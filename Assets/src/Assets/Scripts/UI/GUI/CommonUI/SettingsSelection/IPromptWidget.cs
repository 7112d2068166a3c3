using System;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    /// <summary>
    /// Asks the user to pick one of a setting's choices.
    /// </summary>
    public interface IPromptWidget
    {
        void Init(string title, string[] list, string description);
        void Interact(Action<int> selectionCallback, int selectedIndex);
        void Complete();
    }
}
