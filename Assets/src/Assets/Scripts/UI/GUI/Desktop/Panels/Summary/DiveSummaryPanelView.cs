/*
 * Shows a dive's summary fields and reports edits back through callbacks and autocomplete
 * components. Initialize wires the dive number and notes fields, the date and time buttons and
 * three autocomplete fields, then disables the panel. DisplaySingleDive stores the model, fills
 * the fields, formats the date, time and read-only figures, and unlocks the controls. The date and
 * time buttons open pickers seeded from the stored model, so they depend on DisplaySingleDive
 * having run. SwitchToMultiEditMode narrows editing when several dives are selected.
 */
using System;
using Assets.Scripts.Autocomplete.Model;
using Assets.Scripts.Autocomplete.View.Common;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.DiveLog.DataModel.Validation;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Summary
{
    public class DiveSummaryPanelView : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Read-only text fields, filled by FormatAndDisplayImmutableData.
        /// </summary>
        [Header("Main Details")] 
        public Text MaxDepthText;
        public Text AvgDepthText;
        public Text DiveLengthText;
        public Text SurfaceIntervalText;
        
        /// <summary>
        /// Editable inputs; location, site and buddy get autocomplete behaviour in Initialize.
        /// </summary>
        public InputField DiveNumberInputField;
        public InputField LocationInputField;
        public InputField SiteInputField;
        public InputField BuddyInputField;
        public InputField NotesInputField;
        public Button ChangeDiveDateButton;
        public Button ChangeDiveTimeButton;
        
        public Text ChangeDiveDateText;
        public Text ChangeDiveTimeText;
        
        [Header("Disable Overlay")]
        public GameObject DisableOverlay;

        /// <summary>
        /// Last model shown; the date and time pickers open on its DiveDateTime.
        /// </summary>
        private DiveSummaryPanelModel panelModel;

        #endregion

        /// <summary>
        /// Notes and dive number are reported only when editing ends; date and time are reported
        /// from the pickers.
        /// </summary>
        public void Initialize(Action<string> onDiveNumberEdited,
            Action<DateTime> onDateChanged,
            Action<DateTime> onTimeChanged,
            Action<string> onNotesEdited,
            DesktopAutoCompleteComponentModel locationDesktopAutoCompleteComponentModel,
            DesktopAutoCompleteComponentModel siteDesktopAutoCompleteComponentModel,
            DesktopAutoCompleteComponentModel buddyDesktopAutoCompleteComponentModel)
        {
            DiveNumberInputField.onEndEdit.AddListener((diveNumber) => onDiveNumberEdited(diveNumber));
            ChangeDiveDateButton.onClick.AddListener(() => OnChangeDiveDateButtonClicked(onDateChanged));
            ChangeDiveTimeButton.onClick.AddListener(() => OnChangeTimeButtonclicked(onTimeChanged));
            NotesInputField.onEndEdit.AddListener((notes) => onNotesEdited(notes));
            
            DetailsUiHelper.AddOnValidateInputActionsTo(NotesInputField);
            DetailsUiHelper.AddAutoSaveTimerForOnValueChanged(NotesInputField);
            // Location, site and buddy are edited through autocomplete components built from the
            // controller's models, not through plain onEndEdit listeners.
            AutoCompleteInputComponentFactory.AddDesktopAutoCompleteComponent(LocationInputField,
                locationDesktopAutoCompleteComponentModel);
            AutoCompleteInputComponentFactory.AddDesktopAutoCompleteComponent(SiteInputField,
                siteDesktopAutoCompleteComponentModel);
            AutoCompleteInputComponentFactory.AddDesktopAutoCompleteComponent(BuddyInputField,
                buddyDesktopAutoCompleteComponentModel);
            
            // Starts disabled, so the date and time buttons can't be clicked before a model is
            // stored.
            Disable();
        }
        
        #region Button Click Handlers
        
        /// <summary>
        /// Reads the stored model, so DisplaySingleDive must have run before this button is
        /// clicked.
        /// </summary>
        private void OnChangeTimeButtonclicked(Action<DateTime> onTimeChanged)
        {
            var date = panelModel.DiveDateTime;
            OnClickDiveTime(date, onTimeChanged);
        }

        private void OnChangeDiveDateButtonClicked(Action<DateTime> onDateChanged)
        {
            var date = panelModel.DiveDateTime;
            OnClickDiveDate(date, onDateChanged);
        }

        #endregion

        #region Helpers
        
        /// <summary>
        /// Formats with value and unit colours: the unit string gets the units colour, then the
        /// whole string is wrapped in the value colour.
        /// </summary>
        private void FormatAndDisplayImmutableData(DiveSummaryPanelModel diveSummaryPanelModel)
        {
            // F1 always keeps one decimal place: 12.34 becomes 12.3 and 0 becomes 0.0.
            var maxDepthInSettingsUnits = diveSummaryPanelModel.MaxDepthInSettingsUnits.ToString("F1") +
                                          UIStandards.ApplyUnitsColour(UnitFormatter.GetUnitString((int) Settings.LengthUnit));
            maxDepthInSettingsUnits = UIStandards.ApplyValueColour(maxDepthInSettingsUnits);

            // Unlike F1, "#.0" drops a zero before the point: 0.5 becomes .5 and 0 becomes .0.
            var avgDepthInSettingsUnits = diveSummaryPanelModel.AverageDepthInSettingsUnits.ToString("#.0") +
                                          UIStandards.ApplyUnitsColour(UnitFormatter.GetUnitString((int) Settings.LengthUnit));
            avgDepthInSettingsUnits = UIStandards.ApplyValueColour(avgDepthInSettingsUnits);

            var friendlyDiveTime = UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(diveSummaryPanelModel.DiveTimeSeconds);
            var friendlySurfaceInterval = UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(TimeSpan.FromMinutes(diveSummaryPanelModel.SurfaceIntervalMinutes).TotalSeconds);

            MaxDepthText.text = maxDepthInSettingsUnits;
            AvgDepthText.text = avgDepthInSettingsUnits;
            DiveLengthText.text = friendlyDiveTime;
            SurfaceIntervalText.text = friendlySurfaceInterval;
        }        
        
        /// <summary>
        /// The picker opens on the current date; the controller then keeps each dive's original
        /// time of day.
        /// </summary>
        private void OnClickDiveDate(DateTime date, Action<DateTime> updateDate)
        {
            DialogManager.ShowDatePicker(date.Year, date.Month, date.Day, (pickedDate) =>
            {
                updateDate(pickedDate);
            });
        }
        
        /// <summary>
        /// The time picker is created as a custom dialog by name and gets the current date and
        /// time, the callback and the current localization culture.
        /// </summary>
        private void OnClickDiveTime(DateTime dateTimeToEdit, Action<DateTime> onUpdateTime)
        {
            var timePicker =
                DialogManager.CreateCustomDialog<DesktopDialogTimePicker>("DesktopDialogTimePicker");
            timePicker.Initialize(dateTimeToEdit, onUpdateTime,LocalizationManager.CurrentCulture);
            timePicker.Show();
        }
        #endregion

        #region Display
        /// <summary>
        /// Also used in multi-edit mode, where SwitchToMultiEditMode runs afterwards and locks the
        /// dive number again.
        /// </summary>
        public void DisplaySingleDive(DiveSummaryPanelModel diveSummaryPanelModel)
        {
            DetailsUiHelper.SetInteractables(true, DiveNumberInputField,
                LocationInputField, SiteInputField, BuddyInputField, NotesInputField,
                ChangeDiveDateButton,ChangeDiveTimeButton);
            
            DisableOverlay.SetActive(false);

            // Must be stored before any date or time button click, since the click handlers read
            // it.
            panelModel = diveSummaryPanelModel;
            
            DetailsUiHelper.UpdateUnattendedInputField(DiveNumberInputField, diveSummaryPanelModel.DiveNumber);
            DetailsUiHelper.UpdateUnattendedInputField(LocationInputField, diveSummaryPanelModel.Location);
            DetailsUiHelper.UpdateUnattendedInputField(SiteInputField, diveSummaryPanelModel.Site);
            DetailsUiHelper.UpdateUnattendedInputField(BuddyInputField, diveSummaryPanelModel.Buddy);
            DetailsUiHelper.UpdateUnattendedInputField(NotesInputField, diveSummaryPanelModel.Notes);

            // Date and time are shown in the formats chosen in Settings.
            ChangeDiveDateText.text = UnitFormatter.FormatDateString(diveSummaryPanelModel.DiveDateTime, Settings.DateFormat);
            ChangeDiveTimeText.text = UnitFormatter.FormatTime(diveSummaryPanelModel.DiveDateTime, Settings.TimeFormat);
            
            FormatAndDisplayImmutableData(diveSummaryPanelModel);
        }

        /// <summary>
        /// Locks every input and both buttons and shows the overlay.
        /// </summary>
        public void Disable()
        {
            DetailsUiHelper.SetInteractables(false, DiveNumberInputField, LocationInputField,
                SiteInputField, BuddyInputField, NotesInputField, ChangeDiveDateButton, ChangeDiveTimeButton);
            
            DisableOverlay.SetActive(true);
        }

        /// <summary>
        /// Runs after DisplaySingleDive has enabled every control, so only the dive number field
        /// ends up locked and all other fields stay editable.
        /// </summary>
        public void SwitchToMultiEditMode()
        {
            DetailsUiHelper.SetInteractables(false, DiveNumberInputField);
        }
        #endregion
    }
}
