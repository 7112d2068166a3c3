/*
 * Drives the dive summary panel from the current selection and turns the view's edits into updates
 * in the local cache. Initialize subscribes a redraw to cache invalidation, settings, language and
 * selection changes, and passes the view callbacks for dive number and notes, date and time
 * handlers, and autocomplete models for location, site and buddy. ReloadDisplay picks a mode from
 * the number of selected dives: none disables the view, one shows that dive, several show the
 * first dive in multi-edit mode. Date and time changes are written to every selected dive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Autocomplete.Controller;
using Assets.Scripts.Autocomplete.Controller.Desktop;
using Assets.Scripts.Autocomplete.View.Desktop;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.UI.GUI.Desktop.Panels.Notes;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using MaterialUI;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Summary
{
    [RequireComponent(typeof(DiveSummaryPanelView))]
    public class DiveSummaryPanelController : MonoBehaviour
    {
        #region Fields

        public DiveSummaryPanelView DiveSummaryPanelView;

        private ILocalCache _localCache;
        private SelectionState _selectionState;

        #endregion
        
        #region Public Interface

        /// <summary>
        /// Must run before the subscribed events fire, since ReloadDisplay uses the stored cache
        /// and selection.
        /// </summary>
        public void Initialize(ILocalCache localCache, SelectionState selectionState, DesktopAutoCompleteController autoCompleteController)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            
            _localCache.Invalidated += (sender, args) => ReloadDisplay();
            Settings.SettingsChanged += ReloadDisplay;
            _selectionState.OnDivesSelected += list => ReloadDisplay();
            Settings.displayLanguageChanged += ReloadDisplay;

            // Argument order matches DiveSummaryPanelView.Initialize; the three autocomplete
            // models each pair a field constant with the details node they edit.
            DiveSummaryPanelView.Initialize(
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.DiveNumber),
                UpdateDate,
                UpdateTime,
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.Notes),
                DesktopAutoCompleteModelFactory.BuildAutoCompleteComponentModel(AutoCompleteController.AUTOCOMPLETE_FIELD_LOCATION, log => log.DiveLogDetails.Location, localCache, selectionState, autoCompleteController),
                DesktopAutoCompleteModelFactory.BuildAutoCompleteComponentModel(AutoCompleteController.AUTOCOMPLETE_FIELD_SITE, log => log.DiveLogDetails.Site, localCache, selectionState, autoCompleteController),
                DesktopAutoCompleteModelFactory.BuildAutoCompleteComponentModel(AutoCompleteController.AUTOCOMPLETE_FIELD_BUDDY, log => log.DiveLogDetails.Buddy, localCache, selectionState, autoCompleteController)
            );
        }
        
        #endregion

        #region DiveSummaryPanelView Event Handlers

        /// <summary>
        /// Keeps each dive's time of day and replaces only its calendar date: a dive logged at
        /// 14:30 stays at 14:30 on the newly picked day. Every selected dive is updated and saved
        /// in turn.
        /// </summary>
        private void UpdateDate(DateTime pickedDate)
        {
            
                foreach (var selectedDive in _selectionState.SelectedDives)
                {
                    var originalDiveLog = _localCache.GetDiveLog(selectedDive);
                    originalDiveLog.DiveLogDetails.DiveDate =
                        pickedDate.Date + originalDiveLog.DiveLogDetails.DiveDate.TimeOfDay;
                    _localCache.UpdateDiveLogDetails(originalDiveLog.DiveLogDetails);
                }
        }

        /// <summary>
        /// Keeps each dive's date and takes only the time of day from the picked value, so a dive
        /// moved to 09:15 keeps its day. Applied to every selected dive.
        /// </summary>
        private void UpdateTime(DateTime pickedDate)
        {
            foreach (var selectedDive in _selectionState.SelectedDives)
            {
                var originalDiveLog = _localCache.GetDiveLog(selectedDive);
                originalDiveLog.DiveLogDetails.DiveDate = originalDiveLog.DiveLogDetails.DiveDate.Date + pickedDate.TimeOfDay;
                _localCache.UpdateDiveLogDetails(originalDiveLog.DiveLogDetails);
            }
        }

        #endregion

        public DiveSummaryPanelModel InitialData { get; set; }

        #region Helper Methods

        /// <summary>
        /// Zero dives disables the view, one dive is shown in full, and any larger count goes to
        /// multi-edit mode.
        /// </summary>
        private void ReloadDisplay()
        {
            switch (_selectionState.SelectedDives.Count)
            {
                case 0:
                    DiveSummaryPanelView.Disable();
                    break;
                case 1:
                    var diveLog = _localCache.GetDiveLog(_selectionState.SelectedDives[0]);
                    DisplayDive(diveLog, _localCache.GetDisplayableDiveLogRecords(_selectionState.SelectedDives[0]));
                    break;
                default:
                    DisplayMultiDive();
                    break;
            }
        }

        /// <summary>
        /// Computes temperature and depth statistics from the displayable records before building
        /// the model from the log.
        /// </summary>
        private void DisplayDive(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            diveLog.CalculateTemperatureAndDepthStats(diveLogRecords);
            DiveSummaryPanelModel model = GetPanelModelFromDive(diveLog, diveLogRecords);
            DiveSummaryPanelView.DisplaySingleDive(model);
        }

        /// <summary>
        /// Shows the first selected dive's values as a sample, then locks the dive number field;
        /// the date and time handlers still write to all selected dives.
        /// </summary>
        private void DisplayMultiDive()
        {
            string firstDive = _selectionState.SelectedDives.First();
            
            DiveSummaryPanelModel model = GetPanelModelFromDive(_localCache.GetDiveLog(firstDive), _localCache.GetDisplayableDiveLogRecords(firstDive));
            DiveSummaryPanelView.DisplaySingleDive(model);
            DiveSummaryPanelView.SwitchToMultiEditMode();
        }

        /// <summary>
        /// Depths are converted from the log header's unit system into the unit chosen in Settings;
        /// dive time stays in seconds and the surface interval in minutes, as the view expects.
        /// </summary>
        private DiveSummaryPanelModel GetPanelModelFromDive(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            return new DiveSummaryPanelModel
            {
                DiveNumber = diveLog.GetDiveNumber(),
                DiveDateTime = diveLog.DiveLogDetails.DiveDate,
                Location = diveLog.DiveLogDetails.Location.Value,
                Site = diveLog.DiveLogDetails.Site.Value,
                Buddy = diveLog.DiveLogDetails.Buddy.Value,
                Notes = diveLog.DiveLogDetails.Notes.Value,
                MaxDepthInSettingsUnits = UnitConverter.ConvertDepth(diveLog.DiveLogFooter.MaxDiveDepth,
                    diveLog.DiveLogHeader.DepthUnitSystem, (int) Settings.LengthUnit),
                DiveTimeSeconds = diveLog.DiveLogFooter.DiveTimeInSeconds,
                AverageDepthInSettingsUnits = UnitConverter.ConvertDepth(diveLog.AverageDepth,
                    diveLog.DiveLogHeader.DepthUnitSystem, (int) Settings.LengthUnit),
                SurfaceIntervalMinutes = diveLog.DiveLogHeader.SurfaceTime,
            };
        }

        #endregion
    }

    /// <summary>
    /// Data for one summary display: editable strings, the dive date and time, and read-only
    /// figures already converted to the display unit.
    /// </summary>
    public class DiveSummaryPanelModel
    {
        public string DiveNumber;
        public DateTime DiveDateTime;
        public string Location;
        public string Site;
        public string Buddy;
        public string Notes;
        public float MaxDepthInSettingsUnits;
        public float AverageDepthInSettingsUnits;
        public float DiveTimeSeconds;
        public float SurfaceIntervalMinutes;
    }
}
