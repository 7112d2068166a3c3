/*
 * Wraps an InputField for desktop autocomplete. Initialize stores callbacks that get this
 * component as an extra argument, and it hooks the field's value-change and end-edit events.
 * EventSystem select and deselect events go to those callbacks, and Submit passes on the current
 * text. SaveText and RestoreText keep a copy of the text, while SuggestInput writes text with
 * SuggestionInput set to true, so listeners that run during that write can tell a suggestion apart
 * from typing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Autocomplete.View.Desktop
{
    [RequireComponent(typeof(InputField))]
    public class DesktopAutoCompleteInputComponent : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Initialize overwrites this with the Selectable on the same GameObject.
        /// </summary>
        public Selectable Selectable;

        private InputField _inputField;
        private bool _selected;

        private string _fieldName;
        /// <summary>
        /// Set by OnSelect and cleared by Initialize.
        /// </summary>
        public bool IsSelected;

        public string InputText
        {
            get => _inputField.text;
            // Assigning text also moves the caret to the end, and InputField raises onValueChanged
            // on the assignment.
            set
            {
                _inputField.text = value;
                UpdateCaret();
            }
        }

        /// <summary>
        /// Stored for callers; nothing in this class reads it.
        /// </summary>
        public int SuggestionsNavigationIndex { get; set; }

        private string _savedText;

        private Action<string> _onSubmitAction;
        private Action<string> _onValueChangeAction;
        private Action<string> _onSelectAction;
        private Action<BaseEventData> _onDeselectAction;

        /// <summary>
        /// Write-only. The flag is true only during the assignment, so onValueChanged handlers
        /// triggered by it see true.
        /// </summary>
        public string SuggestInput
        {
            set
            {
                SuggestionInput = true;
                InputText = value;
                SuggestionInput = false;
            }
        }

        public bool SuggestionInput { get; set; }

        public void Initialize(InputField inputField, string fieldName, Action<string> onSubmitValueAction,
            Action<string, DesktopAutoCompleteInputComponent> onValueChangeAction,
            Action<string, DesktopAutoCompleteInputComponent> onSelectAction,
            Action<BaseEventData, DesktopAutoCompleteInputComponent> onDeselectAction)
        {
            Selectable = this.GetComponent<Selectable>();
            _inputField = inputField;
            _fieldName = fieldName;
            _onSubmitAction = onSubmitValueAction;
            IsSelected = false;
            // These wrappers close over this component, so handlers shared by several inputs know
            // which one fired.
            _onValueChangeAction = value => onValueChangeAction(value, this);
            _onSelectAction = value => onSelectAction(value, this);
            _onDeselectAction = (eventData) => onDeselectAction(eventData, this);
            _inputField.onValueChanged.AddListener(value =>
            {
                // The value-change callback receives the field name rather than the new text;
                // handlers read the text through the component argument.
                _onValueChangeAction(_fieldName);
                _inputField.GetComponent<MaterialUI.MaterialInputField>()?.OnDeselect(null);
            });
            _inputField.onEndEdit.AddListener(edit =>
            {
                // onEndEdit fires on any end of editing, but only an Escape press in the same
                // frame routes to OnDeselect, with null event data.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnDeselect(null);
                }
            });
        }

        public void OnSelect(BaseEventData eventData)
        {
            IsSelected = true;
            _onSelectAction(_fieldName);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _onDeselectAction(eventData);
        }

        /// <summary>
        /// Passes the current text and does nothing when no submit action was given.
        /// </summary>
        public void Submit()
        {
            _onSubmitAction?.Invoke(InputText);
        }

        public void SaveText()
        {
            _savedText = _inputField.text;
        }

        /// <summary>
        /// Goes through InputText, so it moves the caret to the end and triggers the value-change
        /// listener.
        /// </summary>
        public void RestoreText()
        {
            InputText = _savedText;
        }

        public void UpdateCaret()
        {
            _inputField.caretPosition = _inputField.text.Length;
        }
    }
}
