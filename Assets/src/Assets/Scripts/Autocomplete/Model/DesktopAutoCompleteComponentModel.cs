using System;
using Assets.Scripts.Autocomplete.View.Desktop;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Autocomplete.Model
{
    /// <summary>
    /// What one desktop text field hands its autocomplete wrapper: the field name and the controller callbacks.
    /// </summary>
    public class DesktopAutoCompleteComponentModel
    {
        public string Field;
        public Action<string> OnSubmitAction;
        public Action<string, DesktopAutoCompleteInputComponent> OnInputValueChangedAction;
        public Action<string, DesktopAutoCompleteInputComponent> OnInputSelectedAction;
        public Action<BaseEventData, DesktopAutoCompleteInputComponent> OnInputDeselectedAction;
    }
}
