/*
 * Adds keyboard handling to a form. Start focuses the first active Selectable child and, for an
 * InputField, simulates a click so typing goes into it. Each frame, Escape closes the enclosing
 * Frame, and Enter or keypad Enter invokes the submit button unless a Button already has focus.
 * SaveSelectable and RestoreSelectable share _savedSelectable to clear focus and later give it
 * back.
 */
using MaterialUI;
using QuabeRix.TELBETEC.Frames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Helpers
{
    public class FormSubmissionController : MonoBehaviour
    {
        [SerializeField]
        private Button FormSubmitButton;

        [SerializeField]
        private Frame _frame;
        private GameObject _savedSelectable;

        public void Start()
        {
            var selectable = GetComponentInChildren<Selectable>();
            if (selectable==null)
                return;
            
            EventSystem.current.SetSelectedGameObject(selectable.gameObject, new BaseEventData(EventSystem.current));
            if (selectable.GetComponent<InputField>() != null)
            {
                // A simulated pointer click on the InputField activates it for text entry;
                // selection alone does not.
                selectable.GetComponent<InputField>().OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }

        public void Update()
        {
            // With no submit button assigned, neither Escape nor Enter is handled.
            if (FormSubmitButton == null)
                return;
            
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
                return;
            };
            
            // If 'enter' or numpad enter is pressed and a button is not selected.
            if (!Input.GetKeyDown(KeyCode.Return) && !Input.GetKeyDown(KeyCode.KeypadEnter))
                return;

            var selected = EventSystem.current.currentSelectedGameObject;
            // A focused Button is left to handle Enter itself, so the form button does not fire as
            // well.
            if (selected != null && selected.GetComponent<Button>() != null)
                return;

            FormSubmitButton.onClick.InvokeIfNotNull();
        }

        private void Close()
        {
            // The Frame is looked up once and cached; the parent search also checks this object.
            if (_frame == null)
                _frame = GetComponentInParent<Frame>();
            
            _frame?.Close();
        }

        public void SaveSelectable()
        {
            _savedSelectable = EventSystem.current.currentSelectedGameObject;
            // After saving, no control has focus until RestoreSelectable runs.
            EventSystem.current.SetSelectedGameObject(null);
        }

        public void RestoreSelectable()
        {
            // This does nothing if nothing was saved or the saved object was destroyed. The
            // reference is kept, so repeated restores reselect the same object.
            if (_savedSelectable != null)
            {
                EventSystem.current.SetSelectedGameObject(_savedSelectable, new BaseEventData(EventSystem.current));
                if (_savedSelectable.GetComponent<InputField>() != null)
                {
                    _savedSelectable.GetComponent<InputField>().OnPointerClick(new PointerEventData(EventSystem.current));
                }
            }
        }
    }
}
