/*
 * Drives the environment details panel: it shows weather, platform, conditions, visibility, notes,
 * surface pressure and temperature statistics derived from samples for a single selected dive, and
 * wires each editable field back to the dive log. Initialize subscribes ReloadDisplay to cache
 * invalidation, settings, display language and selection events, then hands the view one edit
 * callback per field. ReloadDisplay picks the selected dive from the cache, and DisplayDive
 * recomputes the temperature statistics, converts them into the user's temperature unit and passes
 * an EnvironmentPanelModel to the view.
 */
using Assets.Scripts.Autocomplete.Controller;
using Assets.Scripts.Autocomplete.Controller.Desktop;
using Assets.Scripts.Autocomplete.View.Common;
using Assets.Scripts.Autocomplete.View.Desktop;
using Assets.Scripts.DataModels.LocalizedModels;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.Desktop.Panels.Gear;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Environment
{
    [RequireComponent(typeof(EnvironmentPanelView))]
    public class EnvironmentPanelController : MonoBehaviour
    {
        public EnvironmentPanelView EnvironmentPanelView;
        
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        
        public void Initialize(ILocalCache localCache, SelectionState selectionState, DesktopAutoCompleteController autoCompleteController)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            
            // These lambdas are never unsubscribed, so a second Initialize call would add
            // duplicate handlers.
            _localCache.Invalidated += (_, _) => ReloadDisplay();
            Settings.SettingsChanged += ReloadDisplay;
            Settings.displayLanguageChanged += ReloadDisplay;
            _selectionState.OnDivesSelected += _ => ReloadDisplay();
            
            // Arguments are positional: each selector picks the DiveLogDetails node that the
            // matching view field writes to, and Visibility alone gets an autocomplete model keyed
            // by the visibility field constant.
            EnvironmentPanelView.Initialize(
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.AirTemperature),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.EnvironmentNotes),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.Weather),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.Platform),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.Environment),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.Conditions),
                DesktopAutoCompleteModelFactory.BuildAutoCompleteComponentModel(AutoCompleteController.AUTOCOMPLETE_FIELD_VISIBILITY, log => log.DiveLogDetails.Visibility, _localCache, _selectionState, autoCompleteController)
            );
        }
        
        private void ReloadDisplay()
        {
            switch (_selectionState.SelectedDives.Count)
            {
                case 0:
                    EnvironmentPanelView.Disable();
                    break;
                case 1:
                    DisplayDive(_localCache.GetDiveLog(_selectionState.SelectedDives[0]), _localCache.GetDisplayableDiveLogRecords(_selectionState.SelectedDives[0]));
                    break;
                // With several dives selected the panel is neither disabled nor refreshed, so it
                // keeps whatever it last showed.
                default:
                    return;
            }
        }

        private void DisplayDive(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog, System.Collections.Generic.List<Assets.Scripts.DiveLog.DataModel.DiveLogRecord> diveLogRecords)
        {
            // The calculation changes the log in place, so it must run before the minimum, maximum
            // and average temperatures are read below.
            diveLog.CalculateTemperatureAndDepthStats(diveLogRecords); // This is done so that the temperatures values are populated based on our derivation from samples
            // The log's own depth unit system is mapped to a temperature unit and used as the
            // conversion source for the stored temperatures; the cast relies on DepthUnitSystem
            // values lining up with Settings.LengthUnits.
            var depthUnits = Settings.ToTemperatureUnits((Settings.LengthUnits)diveLog.DiveLogHeader.DepthUnitSystem);
            var min = diveLog.MinimumTemperature;
            var max = diveLog.MaximumTemperature;
            var avg = diveLog.AverageTemperature;
            // Each statistic is converted from the log's unit to the user's
            // Settings.TemperatureUnit and then rounded with one decimal as the precision
            // argument.
            var converted_min = UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(min, depthUnits, Settings.TemperatureUnit), 1);
            var converted_max = UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(max, depthUnits, Settings.TemperatureUnit), 1);
            var converted_avg = UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(avg, depthUnits, Settings.TemperatureUnit), 1);
            
            var environmentPanelModel = new EnvironmentPanelModel
            {
                Environment = diveLog.DiveLogDetails.Environment.Value,
                Visibility = diveLog.DiveLogDetails.Visibility.Value,
                EnvironmentNotes = diveLog.DiveLogDetails.EnvironmentNotes.Value,
                AirTemperature = diveLog.DiveLogDetails.AirTemperature.Value,
                Conditions = diveLog.DiveLogDetails.Conditions.Value,
                Platform = diveLog.DiveLogDetails.Platform.Value,
                Weather = diveLog.DiveLogDetails.Weather.Value,
                MinTempInSettingsUnits = converted_min,
                AverageTempInSettingsUnits = converted_avg,
                MaxTempInSettingsUnits = converted_max,
                SurfacePressuremBar = diveLog.DiveLogHeader.SurfacePressure,
            };
            
            EnvironmentPanelView.DisplaySingleDive(environmentPanelModel);
        }
    }
}
