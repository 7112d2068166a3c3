/*
 * Shows six dropdowns and one notes field for a dive's problem details and reports edits through
 * callbacks supplied by the controller. Initialize fills each dropdown with localized options,
 * wires each change to a key lookup followed by the matching callback, adds validation and an
 * autosave timer to the notes field, and starts disabled. DisplaySingleDive unlocks the controls,
 * hides the overlay and selects each dropdown entry whose key matches the model. Disable locks the
 * controls and shows an overlay on top of them.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel.Validation;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Problems
{
    public class ProblemsPanelView : MonoBehaviour
    {
        /// <summary>
        /// Option order in each dropdown has to match the order of its key list in
        /// DiveDetailsDropdownValueFactory, because the same index is used on both.
        /// </summary>
        public Dropdown ThermalComfortDropdown,
            WorkloadDropdown,
            ProblemsDropdown,
            EquipmentMalfunctionsDropdown,
            AnySymptomsDropdown,
            ExposureToAltitudeDropdown;

        public InputField IssueNotesInputField;

        /// <summary>
        /// Overlay object that is shown while the panel is disabled and hidden when a dive is
        /// displayed.
        /// </summary>
        [Header("Disable Overlay")]
        public GameObject DisableOverlay;

        /// <summary>
        /// Each callback receives a string: a key worked out from the dropdown, or the raw text of
        /// the notes field.
        /// </summary>
        public void Initialize(Action<string> onThermalComfortSelected,
            Action<string> onWorkloadEdited,
            Action<string> onProblemsEdited,
            Action<string> onEquipmentMalfunctionsEdited,
            Action<string> onAnySymptomsEdited,
            Action<string> onExposureToAltitudeEdited,
            Action<string> onIssueNotesEdited)
        {
            // Options are appended in factory order, which is the order the index lookups below
            // depend on.
            ThermalComfortDropdown.AddOptions(DiveDetailsDropdownValueFactory.ThermalComfortDropdownLocalizedValues);
            WorkloadDropdown.AddOptions(DiveDetailsDropdownValueFactory.WorkloadDropdownLocalizedValues);
            ProblemsDropdown.AddOptions(DiveDetailsDropdownValueFactory.ProblemsDropdownLocalizedValues);
            EquipmentMalfunctionsDropdown.AddOptions(DiveDetailsDropdownValueFactory
                .EquipmentMalfunctionsDropdownLocalizedValues);
            AnySymptomsDropdown.AddOptions(DiveDetailsDropdownValueFactory.AnySymptomsDropdownLocalizedValues);
            ExposureToAltitudeDropdown.AddOptions(DiveDetailsDropdownValueFactory
                .ExposureToAltitudeDropdownLocalizedValues);

            // onValueChanged supplies the selected index; the helper gets the key list, that index
            // and the option's shown text, and its result goes to the callback.
            ThermalComfortDropdown.onValueChanged.AddListener(
                (value) => onThermalComfortSelected(
                DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.ThermalComfortDropdownKeys,
                    value, ThermalComfortDropdown.options[value].text)));
            WorkloadDropdown.onValueChanged.AddListener(
                (value) => onWorkloadEdited(
                DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.WorkloadDropdownKeys, value,
                    WorkloadDropdown.options[value].text)));
            ProblemsDropdown.onValueChanged.AddListener(
                (value) => onProblemsEdited(
                DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.ProblemsDropdownKeys, value,
                    ProblemsDropdown.options[value].text)));
            EquipmentMalfunctionsDropdown.onValueChanged.AddListener(
                (value) => onEquipmentMalfunctionsEdited(
                DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownKeys,
                    value, EquipmentMalfunctionsDropdown.options[value].text)));
            AnySymptomsDropdown.onValueChanged.AddListener(
                (value) => onAnySymptomsEdited(
                DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.AnySymptomsDropdownKeys, value,
                    AnySymptomsDropdown.options[value].text)));
            // This dropdown is looked up in ExposureToAltitudeOptionsDropdownKeys, while its
            // options come from ExposureToAltitudeDropdownLocalizedValues.
            ExposureToAltitudeDropdown.onValueChanged.AddListener(
                (value) => onExposureToAltitudeEdited(
                DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.ExposureToAltitudeOptionsDropdownKeys,
                    value, ExposureToAltitudeDropdown.options[value].text)));
            // Notes are reported only when editing ends, not on each keystroke.
            IssueNotesInputField.onEndEdit.AddListener((value) => onIssueNotesEdited(value));
            
            // Input validation and the autosave timer are added by DetailsUiHelper.
            DetailsUiHelper.AddOnValidateInputActionsTo(IssueNotesInputField);
            DetailsUiHelper.AddAutoSaveTimerForOnValueChanged(IssueNotesInputField);

            // Starts locked with the overlay shown until the controller displays a dive.
            Disable();
        }

        private static void OnItemSelected(int index, List<string> dropdownListKeys, Action<string> onValidItemSelected)
        {
            if (index >= 0 && index < dropdownListKeys.Count)
            {
                onValidItemSelected(dropdownListKeys[index]);
            }
        }
        
        /// <summary>
        /// Re-enables every control before filling them in, so this also undoes an earlier Disable.
        /// </summary>
        public void DisplaySingleDive(ProblemsPanelModel problemsPanelModel)
        {
            DetailsUiHelper.SetInteractables(true, ThermalComfortDropdown,
                WorkloadDropdown, ProblemsDropdown, EquipmentMalfunctionsDropdown,
                AnySymptomsDropdown, ExposureToAltitudeDropdown, IssueNotesInputField);
            
            DisableOverlay.SetActive(false);
            
            // Notes text goes through DetailsUiHelper.UpdateUnattendedInputField rather than a
            // direct text assignment.
            DetailsUiHelper.UpdateUnattendedInputField(IssueNotesInputField, problemsPanelModel.IssueNotes);
            
            // Each dropdown is rebuilt from its localized values, and the target index comes from
            // looking up the model's stored key in the matching key list.
            DetailsUiHelper.SetupDropdown(ThermalComfortDropdown, 
                DiveDetailsDropdownValueFactory.ThermalComfortDropdownLocalizedValues,
                DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ThermalComfortDropdownKeys, 
                    problemsPanelModel.ThermalComfort));
            DetailsUiHelper.SetupDropdown(WorkloadDropdown, 
                DiveDetailsDropdownValueFactory.WorkloadDropdownLocalizedValues,
                DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.WorkloadDropdownKeys,
                    problemsPanelModel.Workload));
            DetailsUiHelper.SetupDropdown(ProblemsDropdown, 
                DiveDetailsDropdownValueFactory.ProblemsDropdownLocalizedValues,
                DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ProblemsDropdownKeys,
                    problemsPanelModel.Problems));
            DetailsUiHelper.SetupDropdown(EquipmentMalfunctionsDropdown, 
                DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownLocalizedValues,
                DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownKeys,
                    problemsPanelModel.EquipmentMalfunctions));
            DetailsUiHelper.SetupDropdown(AnySymptomsDropdown, 
                DiveDetailsDropdownValueFactory.AnySymptomsDropdownLocalizedValues,
                DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.AnySymptomsDropdownKeys,
                    problemsPanelModel.AnySymptoms));
            DetailsUiHelper.SetupDropdown(ExposureToAltitudeDropdown, 
                DiveDetailsDropdownValueFactory.ExposureToAltitudeDropdownLocalizedValues,
                DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ExposureToAltitudeOptionsDropdownKeys,
                    problemsPanelModel.ExposureToAltitude));
        }

        /// <summary>
        /// Locks every control and shows the overlay; the controller calls this when no dive is
        /// selected.
        /// </summary>
        public void Disable()
        {
            DetailsUiHelper.SetInteractables(false, ThermalComfortDropdown,
                WorkloadDropdown, ProblemsDropdown, EquipmentMalfunctionsDropdown,
                AnySymptomsDropdown, ExposureToAltitudeDropdown, IssueNotesInputField);
            
            DisableOverlay.SetActive(true);
        }
    }
}
