/*
 * Moves UI focus to the next or previous selectable on Tab. Enter does the same unless the focused
 * element is a button or a multiline input field, so Enter advances through single-line fields.
 * Direction follows each Selectable's navigation links: right then down going forwards, left then
 * up with left Shift held. Ctrl combinations are skipped because PanelNavigationController uses
 * them to switch panel tabs. After moving, input fields get the caret placed at the end of their
 * text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop
{
    public class SelectableNavigationController : MonoBehaviour
    {
        public void Update()
        {
            //Ignore if navigation key not pressed
            if (!Input.GetKeyDown(KeyCode.Tab) && !Input.GetKeyDown(KeyCode.Return) && !Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                return;
            }

            //Ignore if control key is pressed
            if (PanelNavigationController.IsControlKeyHeld())
            {
                return;
            }

            //Get current element
            GameObject go = EventSystem.current.currentSelectedGameObject;
            if (go == null)
            {
                return;
            }

            var currentSelection = go.GetComponent<Selectable>();
            if (currentSelection == null)
            {
                return;
            }

            //Ignore if Enter is pressed and the target is a button
            var Button = go.GetComponent<Button>();
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (Button != null)
                {
                    return;
                }
            }

            //Ignore if Enter is pressed and the target is a multiline InputField
            var inputField = go.GetComponent<InputField>();
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (inputField != null && inputField.lineType == InputField.LineType.MultiLineNewline)
                {
                    return;
                }
            }

            //Ignore if Enter is pressed and the target is a multiline TextMeshPro InputField
            var tmpInputField = go.GetComponent<TMP_InputField>();
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (tmpInputField != null && tmpInputField.lineType == TMP_InputField.LineType.MultiLineNewline)
                {
                    return;
                }
            }

            // Shift reverses Enter as well as Tab, e.g. Shift+Enter on a single-line field moves
            // back.
            var selectable = GetNextEnabledSelectable_Depth1(currentSelection, !Input.GetKey(KeyCode.LeftShift));
            if (selectable == null)
            {
                return;
            }

            Select(selectable);
        }

        /// <summary>
        /// Places the caret after the last character so typing appends. For multiline fields the
        /// selection anchor is moved to the same spot, giving an empty selection.
        /// </summary>
        private static void Select(Selectable selectable)
        {
            EventSystem.current.SetSelectedGameObject(selectable.gameObject, new BaseEventData(EventSystem.current));

            var inputField = selectable.GetComponent<InputField>();

            if (inputField != null)
            {
                inputField.caretPosition = inputField.text.Length;

                if (inputField.lineType == InputField.LineType.MultiLineNewline)
                {
                    inputField.selectionAnchorPosition = inputField.text.Length;
                }
            }

            var tmpInputField = selectable.GetComponent<TMP_InputField>();

            if (tmpInputField != null)
            {
                tmpInputField.caretPosition = tmpInputField.text.Length;

                if (tmpInputField.lineType == TMP_InputField.LineType.MultiLineNewline)
                {
                    tmpInputField.selectionAnchorPosition = tmpInputField.text.Length;
                }
            }
        }

        /// <summary>
        /// Steps over at most one inactive neighbour: if the first candidate's GameObject is
        /// inactive, the candidate found after it is returned as is. A null result ends navigation.
        /// </summary>
        private static Selectable GetNextEnabledSelectable_Depth1(Selectable currentSelectable, bool goForwards)
        {
            Selectable selectable = GetNextSelectable(currentSelectable, goForwards);
            if (selectable == null)
            {
                return null;
            }

            if (selectable.gameObject.activeSelf)
            {
                return selectable;
            }
            else
            {
                return GetNextSelectable(selectable, goForwards);
            }
        }

        /// <summary>
        /// Falls back from the horizontal neighbour to the vertical one, so a selectable with no
        /// neighbour to its right continues downward.
        /// </summary>
        private static Selectable GetNextSelectable(Selectable currentSelectable, bool goForwards)
        {
            if (goForwards)
            {
                return currentSelectable.FindSelectableOnRight() ?? currentSelectable.FindSelectableOnDown();
            }
            else
            {
                return currentSelectable.FindSelectableOnLeft() ?? currentSelectable.FindSelectableOnUp();
            }
        }
    }
}
