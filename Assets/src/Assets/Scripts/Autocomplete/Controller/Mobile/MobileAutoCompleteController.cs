/*
 * Connects a mobile suggestion canvas to an AutoCompleteController capped at five suggestions.
 * When an input is selected, it queries suggestions for the current text, hides the OS keyboard's
 * own input line and shows the canvas. The canvas callbacks query again on every change, and on
 * submit they copy the canvas value back into the input component. Index building and node writes
 * are passed straight through to the shared controller.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Autocomplete.View.Mobile;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.UI.GUI.CommonUI.Details;
using UnityEngine;

namespace Assets.Scripts.Autocomplete.Controller.Mobile
{
    public class MobileAutoCompleteController
    {
        private readonly MobileAutoCompleteCanvas _autoCompleteCanvas;
        private readonly AutoCompleteController _autoCompleteController;
        private static int AUTOCOMPLETE_MAX_SUGGESTIONS = 5;

        private TouchScreenKeyboard _keyboard;

        public MobileAutoCompleteController(MobileAutoCompleteCanvas autoCompleteCanvas)
        {
            _autoCompleteController = new AutoCompleteController(AUTOCOMPLETE_MAX_SUGGESTIONS);
            _autoCompleteCanvas = autoCompleteCanvas;
            // Cancel only hides the canvas. The update action copies keyboard text into the
            // canvas, and only while a keyboard reference is held.
            _autoCompleteCanvas.Initialize(onCancelAction: _autoCompleteCanvas.Hide, onUpdateAction: OnUpdate);
        }

        public void PopulateSuggestions(List<string> suggestions)
        {
            _autoCompleteCanvas.PopulateSuggestions.Invoke(suggestions);
        }

        public void BuildIndex(List<DiveLog.DataModel.DiveLog> diveLogs)
        {
            _autoCompleteController.BuildIndex(diveLogs);
        }

        private void OnUpdate()
        {
            if (_keyboard == null)
            {
                return;
            }
            _autoCompleteCanvas.InputValue = _keyboard.text;
        }

        public void OnInputSelected(string field, DiveDetailInputWidget widget, MobileAutoCompleteInputComponent inputComponent)
        {
            var text = inputComponent.Text;
            var suggestions = _autoCompleteController.GetAutoCompleteSuggestions(field, text);
            PopulateSuggestions(suggestions);
            // This Unity setting hides the text line shown above the mobile keyboard, so the
            // canvas displays the typed value instead.
            TouchScreenKeyboard.hideInput = true;
            // The canvas title comes from the widget's hint text. The change callback runs the
            // same field query again with the new value.
            _autoCompleteCanvas.Show(fieldName: field, value: text, title: widget.TextFields.HintText.text,
                onChangedAction: (newValue) =>
                    {
                        PopulateSuggestions(_autoCompleteController.GetAutoCompleteSuggestions(field, newValue));
                    },
                onSubmitAction: () =>
                    {
                        // The component's text is set before Submit so it shows the chosen value.
                        // Both use the canvas value, not the component's old text.
                        inputComponent.Text = _autoCompleteCanvas.InputValue;
                        inputComponent.Submit(_autoCompleteCanvas.InputValue);
                        _autoCompleteCanvas.Hide();
                    });
        }

        public void WriteNode(string field, XMLNode node, string diveId, DateTime diveDate)
        {
            _autoCompleteController.WriteNode(field, node, diveId, diveDate);
        }
    }
}
