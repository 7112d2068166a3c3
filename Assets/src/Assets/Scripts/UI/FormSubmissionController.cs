/*
 * Adds keyboard shortcuts to a form. Each frame, Escape invokes the cancel button's click event,
 * and Return or keypad Enter invokes the submit button's unless a Button holds the selection. Open
 * puts focus on the first Selectable found under this object. SaveSelectable and RestoreSelectable
 * clear and later reapply the EventSystem selection, so save must run before restore.
 */
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class FormSubmissionController : MonoBehaviour
    {
        public Button FormSubmitButton;
        public Button FormCancelButton;
        
        private GameObject _savedSelectable = null;

        public void Open()
        {
            // GetComponentInChildren also checks this object itself; if no Selectable is found,
            // Open does nothing.
            var inputComponent = this.GetComponentInChildren<Selectable>();
            if (inputComponent == null)
            {
                return;
            }
            
            EventSystem.current.SetSelectedGameObject(inputComponent.gameObject, new BaseEventData(EventSystem.current));
            var inputField = inputComponent.GetComponent<InputField>();
            if (inputField != null)
            {
                // A simulated click activates the InputField for typing, which setting the
                // selection alone does not do.
                inputField.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }

        public void Update()
        {
            // Cancel
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.FormCancelButton?.onClick.InvokeIfNotNull();
            }
            
            // Submit
            if (!Input.GetKeyDown(KeyCode.Return) && !Input.GetKeyDown(KeyCode.KeypadEnter)) return;
            var selectedGameObject = EventSystem.current.currentSelectedGameObject;
            // While a Button is selected, Enter does not submit the form.
            if (selectedGameObject != null && selectedGameObject.GetComponent<Button>() != null) return;
            if (this.FormSubmitButton != null)
            {
                this.FormSubmitButton.onClick.InvokeIfNotNull();
            }
        }

        // Hacker-y way to deselect the current selectable upon form open.
        // The complicated way to deselect a selectable from Unity is to
        // deselect it via the Event System and then restore it before closing
        // the form.
        public void SaveSelectable()
        {
            _savedSelectable = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(null);
        }

        public void RestoreSelectable()
        {
            // Nothing is restored if nothing was selected when SaveSelectable ran or the saved
            // object has been destroyed. The saved reference is kept, so a second call reapplies
            // it.
            if (_savedSelectable != null)
            {
                EventSystem.current.SetSelectedGameObject(_savedSelectable, new BaseEventData(EventSystem.current));
                var inputField = _savedSelectable.GetComponent<InputField>();
                if (inputField != null)
                {
                    inputField.OnPointerClick(new PointerEventData(EventSystem.current));
                }
            }
        }
    }
}
