using Assets.Scripts.Autocomplete.Model;
using Assets.Scripts.Autocomplete.View.Desktop;
using UnityEngine.UI;

namespace Assets.Scripts.Autocomplete.View.Common
{
    /// <summary>
    /// Puts the autocomplete wrapper on a details panel's input field and binds it to the model's callbacks.
    /// </summary>
    public static class AutoCompleteInputComponentFactory
    {
        public static void AddDesktopAutoCompleteComponent(InputField inputField, DesktopAutoCompleteComponentModel model)
        {
            var component = inputField.gameObject.AddComponent<DesktopAutoCompleteInputComponent>();
            component.Initialize(inputField, model.Field, model.OnSubmitAction, model.OnInputValueChangedAction,
                model.OnInputSelectedAction, model.OnInputDeselectedAction);
        }
    }
}
