/*
 * Keeps a list of button components without duplicates. When a click is activated, it notifies
 * each component and then fires the serialized OnClick event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuabeRix.TELBETEC.Buttons
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(CompositeButton))]
    public class ButtonActionHandler : MonoBehaviour
    {
        private List<ButtonComponentBase> _buttonComponents = new List<ButtonComponentBase>();

        public EventTrigger.TriggerEvent OnClick;

        public void SetComponents(List<ButtonComponentBase> components)
        {
            // Clearing first means repeated calls replace the list rather than add to it.
            _buttonComponents.Clear();
            ButtonTools.AddComponentsToTarget(components, _buttonComponents);
        }

        public void ActivateClick()
        {
            _buttonComponents.ForEach(x => x.OnButtonClicked());
            // Passes null as the event data.
            OnClick.Invoke(null);
        }
    }
}
