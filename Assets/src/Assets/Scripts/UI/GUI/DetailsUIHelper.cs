using System;
using System.Linq;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.CommonUI.SettingsSelection;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.UI.ViewState;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI
{
    /// <summary>
    /// Shared helpers for the detail screens: saving edits to every selected dive, autosave, input
    /// filtering and dropdown setup.
    /// </summary>
    public static class DetailsUiHelper
    {
        // Generates a onEdited action for a xmlNode of dive log that will automatically save the changes to string.
        public static Action<string> GenerateOnEditedActionForXmlNode(ILocalCache localCache, SelectionState selectionState,
            Func<DiveLog.DataModel.DiveLog, XMLNode> getXmlNodeAction)
        {
            return (editedValue) =>
            {
                // Each edit is applied to every selected dive, so a multi-selection receives the
                // same trimmed value.
                editedValue = editedValue.Trim();
                foreach (var key in selectionState.SelectedDives)
                {
                    var diveLog = localCache.GetDiveLog(key);
                    var xmlNode = getXmlNodeAction(diveLog);
                    UpdateXmlNode(localCache, diveLog, xmlNode, editedValue);
                }
            };
        }


        // Overload of GenerateOnEditedActionForXmlNode that also writes changes back to the autocomplete index.
        public static Action<string> GenerateOnEditedAutoCompleteActionForXmlNode(
            ILocalCache localCache,
            SelectionState selectionState,
            Func<DiveLog.DataModel.DiveLog, XMLNode> getXmlNodeAction,
            string field,
            Action<string, XMLNode, string, DateTime>
                writeAutoCompleteNodeAction)
        {
            return (editedValue) =>
            {
                editedValue = editedValue.Trim();
                foreach (var key in selectionState.SelectedDives)
                {
                    var diveLog = localCache.GetDiveLog(key);
                    var xmlNode = getXmlNodeAction(diveLog);
                    UpdateXmlNode(localCache, diveLog, xmlNode, editedValue);
                    // The index entry is written even when UpdateXmlNode made no change; it
                    // receives the node after any update.
                    writeAutoCompleteNodeAction(field, xmlNode, diveLog.DiveID, diveLog.DiveLogDetails.DiveDate);
                }
            };
        }

        // Update the xmlNode if the value is different.
        public static void UpdateXmlNode(ILocalCache localCache, DiveLog.DataModel.DiveLog diveLog, XMLNode xmlNode, string value)
        {
            string newValue = value.Trim();
            // Null and empty count as equal, so clearing an already empty field does not change
            // the timestamp or trigger a save.
            if (xmlNode.Value == newValue || (string.IsNullOrEmpty(xmlNode.Value) && string.IsNullOrEmpty(newValue)))
            {
                return;
            }

            xmlNode.Value = newValue;
            xmlNode.UpdateTimestamp();
            localCache.UpdateDiveLogDetails(diveLog.DiveLogDetails);
        }

        // Set the value of an input field unless it is focused and already holds text.
        public static void UpdateUnattendedInputField(InputField inputField, string newText)
        {
            if (!inputField.isFocused || string.IsNullOrEmpty(inputField.text))
            {
                inputField.text = newText;
            }
        }

        // Add autosave delayed timer callbacks.
        public static void AddAutoSaveTimerForOnValueChanged(InputField inputField)
        {
            // Running avoids queuing up multiple callbacks and should only save a single changed input.
            var isInUpdate = false;
            // The flag is shared by every call of this listener, so at most one delayed save is
            // pending; edits made during the wait are picked up because the current text is read
            // after the delay.
            inputField.onValueChanged.AddListener(async (updateText) => // async removes need for StartCoroutine
            {
                if (inputField.isFocused && !isInUpdate)
                {
                    isInUpdate = true;
                    // The delay comes from the user's autosave interval setting.
                    await new WaitForSeconds(SettingsSelectionDisplayInformation.AutoSaveNoteDelayData.TimeSecondsFromIndex(Settings.AutoSaveNoteIntervalIndex));

                    // Invoke() the onEndEdit since we cannot be sure the input box is still selected.
                    inputField.onEndEdit.Invoke(inputField.text);
                    isInUpdate = false;
                }
            });
        }

        public static void AddOnValidateInputActionsTo(params InputField[] inputFields)
        {
            foreach (InputField input in inputFields)
            {
                input.onValidateInput += DetailsUiHelper.OnValidateInputLineStripTabChar;
            }
        }

        public static char OnValidateInputLineStripTabChar(string input, int charIndex, char addedChar)
        {
            // Returning '\0' tells the InputField to drop the character, so Tab never reaches the
            // text.
            if (addedChar == '\t') return '\0';
            return addedChar;
        }

        public static void SetupDropdown(Dropdown dropdown,
            System.Collections.Generic.List<string> options, int targetIndex)
        {
            dropdown.ClearOptions();
            var displayStrings = options.Select(x => LocalizeHelper.Get(x)).ToList();
            dropdown.AddOptions(displayStrings);
            dropdown.value = targetIndex;
        }

        // Get a string referred to from an index, else return an optional fallback.
        public static string SafeLookupDropdownKey(System.Collections.Generic.List<string> keys,
            int index, string fallbackString)
        {
            // A null fallback falls back to keys[0], which requires a non-empty list; a negative
            // index is not handled here.
            return index >= keys.Count ? fallbackString ?? keys[0] : keys[index];
        }

        // Lookup the target index, ignoring case; -1 if not found.
        public static int GetDropdownTargetIndex(System.Collections.Generic.List<string> listOptions, string value)
        {
            // A null value is compared as an empty string, so it matches only an empty option.
            return listOptions.FindIndex(optionString =>
                string.Compare(optionString, value ?? "", StringComparison.OrdinalIgnoreCase) == 0);
        }

        // Apply the interactable property to multiple selectable components.
        public static void SetInteractables(bool isInteractable, params Selectable[] selectables)
        {
            foreach (var component in selectables)
            {
                component.interactable = isInteractable;
            }
        }
    }
}
