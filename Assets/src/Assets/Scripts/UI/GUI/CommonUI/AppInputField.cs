/*
 * Extends Unity's input field to copy its text into ValueWhenSelected each time it gains
 * selection.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI
{
    public class AppInputField : InputField
    {
        public string ValueWhenSelected;
        
        public override void OnSelect(BaseEventData eventData)
        {
            ValueWhenSelected = text;
            base.OnSelect(eventData);
        }
    }
}
