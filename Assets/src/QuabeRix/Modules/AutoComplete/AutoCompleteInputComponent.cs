/*
 * Wraps a TMP_InputField so an autocomplete controller hears when the field is selected, edited,
 * deselected or submitted, with each callback also given this component. Initialize must run
 * before the rest: it binds the field, adapts the two-argument callbacks into closures and
 * registers the field's listeners. SuggestInput writes text with SuggestionInput raised, so a
 * value-change handler can tell inserted suggestions from typing. SaveText and RestoreText keep
 * one text snapshot.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuabeRix.Modules.AutoComplete
{
    [RequireComponent(typeof(TMP_InputField))]
    public class AutoCompleteInputComponent : MonoBehaviour, IDeselectHandler
    {
        /// <summary>
        /// Filled from this GameObject in Initialize; IsSelected is set true when the field is
        /// selected.
        /// </summary>
        public Selectable Selectable;
        public bool IsSelected;

        private TMP_InputField _inputField;
        private bool _selected;
        private string _fieldName;
        private string _savedText;

        private Action<string> _onSubmitAction;
        private Action<string> _onValueChangeAction;
        private Action<string> _onSelectAction;
        private Action<BaseEventData> _onDeselectAction;

        /// <summary>
        /// Setting text also moves the caret to the end.
        /// </summary>
        public string InputText
        {
            get => _inputField.text;
            set
            {
                _inputField.text = value;
                UpdateCaret();
            }
        }
        public int SuggestionsNavigationIndex { get; set; }

        public string SuggestInput
        {
            set
            {
                SuggestionInput = true;
                InputText = value;
                SuggestionInput = false;
            }
        }

        /// <summary>
        /// True only while SuggestInput is assigning the text.
        /// </summary>
        public bool SuggestionInput { get; set; }

        public void Initialize(TMP_InputField inputField, string fieldName, Action<string> onSubmitValueAction, Action<string, AutoCompleteInputComponent> onValueChangeAction, Action<string, AutoCompleteInputComponent> onSelectAction, Action<BaseEventData, AutoCompleteInputComponent> onDeselectAction)
        {
            Selectable = GetComponent<Selectable>();

            _inputField = inputField;

            // Registering this before the closures below exist works because the listener reads
            // _onSelectAction only when selection happens.
            SetSelectionCallback();

            _fieldName = fieldName;
            _onSubmitAction = onSubmitValueAction;
            // Each closure appends this component; a null callback passed here throws when its
            // event fires.
            _onValueChangeAction = (string value) => { onValueChangeAction.Invoke(value, this); };
            _onSelectAction = (string value) => { onSelectAction.Invoke(value, this); };
            _onDeselectAction = (BaseEventData eventData) => { onDeselectAction.Invoke(eventData, this); };

            SetListeners();
        }

        private void SetSelectionCallback()
        {
            _inputField.onSelect.AddListener(value =>
            {
                FieldSelected(eventData: null);
            });
        }

        private void SetListeners()
        {
            _inputField.onValueChanged.AddListener(value =>
            {
                // Sends the field name, not the new text, so handlers read the text through
                // InputText.
                _onValueChangeAction(_fieldName);
            });

            _inputField.onEndEdit.AddListener((edit) =>
            {
                // End of edit counts as a deselect only when Escape went down this frame, and then
                // with null event data.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnDeselect(null);
                }
            });
        }

        /// <summary>
        /// The event data is ignored; the select callback receives the field name.
        /// </summary>
        private void FieldSelected(BaseEventData eventData)
        {
            IsSelected = true;
            _onSelectAction(_fieldName);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _onDeselectAction(eventData);
        }

        public void Submit()
        {
            _onSubmitAction?.Invoke(InputText);
        }

        public void SaveText()
        {
            _savedText = _inputField.text;
        }

        /// <summary>
        /// Goes through InputText, so the caret moves to the end and value-change listeners fire.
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
