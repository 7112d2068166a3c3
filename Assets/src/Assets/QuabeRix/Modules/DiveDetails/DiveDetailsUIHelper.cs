/*
 * Static helpers for dive-detail panels, each offered for both legacy Unity UI and TextMesh Pro
 * controls with the same logic in each overload pair. They attach autocomplete wired to a shared
 * controller and write model text into fields without overwriting what the user is typing. They
 * also fire end-of-edit saves after a settings-chosen delay, drop typed tab characters, fill
 * dropdowns with localized options and toggle interactability in bulk.
 */
using QuabeRix.Modules.AutoComplete;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.UI.GUI.CommonUI.SettingsSelection;
using Assets.QuabeRix.TELBETEC.Helpers;

namespace Assets.QuabeRix.Modules.DiveDetails
{
    public static class DiveDetailsUIHelper
    {
        /// <summary>
        /// Each call adds another AutoCompleteInputComponent to the field. Value changes, selection
        /// and deselection are routed to the shared controller's handlers.
        /// </summary>
        public static void AddAutoCompleteComponent(TMP_InputField inputField, string field, Action<string> bindingAction, MainAutoCompleteController mainAutoCompleteController)
        {
            AutoCompleteInputComponent autoCompleteInputComponent = inputField.gameObject.AddComponent<AutoCompleteInputComponent>();

            autoCompleteInputComponent.Initialize(inputField, field, bindingAction,
                mainAutoCompleteController.OnInputValueChanged,
                mainAutoCompleteController.OnInputSelected,
                mainAutoCompleteController.OnInputDeselected);
        }

        /// <summary>
        /// The write is skipped only when the user is focused on a non-empty field, so refreshed
        /// model data does not replace text being typed. An unfocused field, or a focused empty
        /// one, takes newText.
        /// </summary>
        public static void UpdateUnattendedInputField(InputField inputField, string newText)
        {
            if(inputField.isFocused && !String.IsNullOrEmpty(inputField.text))
            {
                return;
            }

            inputField.text = newText;
        }

        public static void UpdateUnattendedInputField(TMP_InputField inputField, string newText)
        {
            if (inputField.isFocused && !String.IsNullOrEmpty(inputField.text))
            {
                return;
            }

            inputField.text = newText;
        }

        /// <summary>
        /// The captured isInUpdate flag lets only the first focused change start a timer, and
        /// changes during the wait are ignored. When the delay ends, onEndEdit fires with the
        /// field's current text, giving one save per delay window. Changes made while unfocused,
        /// such as programmatic writes, start no timer.
        /// </summary>
        public static void AddAutoSaveTimerForOnValueChanged(InputField inputField)
        {
            bool isInUpdate = false;
            inputField.onValueChanged.AddListener(async updateText =>
            {
                if (!inputField.isFocused || isInUpdate) return;
                isInUpdate = true;
                var time = SettingsSelectionDisplayInformation.AutoSaveNoteDelayData.TimeSecondsFromIndex(Settings.AutoSaveNoteIntervalIndex);
                await new WaitForSeconds(time);
                inputField.onEndEdit.Invoke(inputField.text);
                isInUpdate = false;
            });
        }

        public static void AddAutoSaveTimerForOnValueChanged(TMP_InputField inputField)
        {
            bool isInUpdate = false;
            inputField.onValueChanged.AddListener(async updateText =>
            {
                if (!inputField.isFocused || isInUpdate) return;
                isInUpdate = true;
                var time = SettingsSelectionDisplayInformation.AutoSaveNoteDelayData.TimeSecondsFromIndex(Settings.AutoSaveNoteIntervalIndex);
                await new WaitForSeconds(time);
                inputField.onEndEdit.Invoke(inputField.text);
                isInUpdate = false;
            });
        }

        public static string GetNoInfoUIPlaceholder()
        {
            return "--";
        }

        public static void AddOnValidateInputActionsTo(params InputField[] inputFields)
        {
            foreach (var inputField in inputFields)
            {
                inputField.onValidateInput += DiveDetailsUIHelper.OnValidateInputLineStripTabChar;
            }
        }

        public static void AddOnValidateInputActionsTo(params TMP_InputField[] inputFields)
        {
            foreach (var inputField in inputFields)
            {
                inputField.onValidateInput += DiveDetailsUIHelper.OnValidateInputLineStripTabChar;
            }
        }

        /// <summary>
        /// Returning the null character tells the input field to reject the typed character, so a
        /// tab is dropped instead of inserted. Every other character passes through unchanged.
        /// </summary>
        public static char OnValidateInputLineStripTabChar(string input, int charIndex, char addedChar)
        {
            if (addedChar == '\t')
            {
                return '\0';
            }
            return addedChar;
        }

        /// <summary>
        /// Localizing keeps the order of the options, so targetIndex still matches the caller's
        /// list. Unlike the TMP overload below, assigning value here raises onValueChanged when the
        /// value changes.
        /// </summary>
        public static void SetupDropdown(Dropdown dropdown, List<string> options, int targetIndex)
        {
            dropdown.ClearOptions();
            List<string> localizedOptions = options.Select(x => LocalizeHelper.Get(x)).ToList();
            dropdown.AddOptions(localizedOptions);
            dropdown.value = targetIndex;
        }

        public static void SetupDropdown(TMP_Dropdown dropdown, List<string> options, int targetIndex)
        {
            dropdown.ClearOptions();
            List<string> localizedOptions = options.Select(x => LocalizeHelper.Get(x)).ToList();
            dropdown.AddOptions(localizedOptions);
            dropdown.SetValueWithoutNotify(targetIndex);
        }

        /// <summary>
        /// The match is ordinal and case-insensitive, with a null value treated as empty, and -1 is
        /// returned when nothing matches. For example, options ["Air","Nitrox"] with value "nitrox"
        /// give 1.
        /// </summary>
        public static int GetDropdownTargetIndex(List<string> listOptions, string value)
        {
            return listOptions.FindIndex(optionString => String.Compare(optionString, value ?? "", StringComparison.OrdinalIgnoreCase) == 0);
        }

        public static void SetInteractables(bool isInteractable, params Selectable[] selectables)
        {
            foreach (Selectable selectable in selectables)
            {
                selectable.interactable = isInteractable;
            }
        }
    }
}
