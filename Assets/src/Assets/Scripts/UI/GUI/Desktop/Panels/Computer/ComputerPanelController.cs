/*
 * Fills the computer details panel with header, footer and derived values of the dive log when
 * exactly one dive is selected, and disables the panel otherwise. Initialize stores the cache and
 * selection state and subscribes ReloadDisplay to cache invalidation, settings changes, display
 * language changes and dive selection, so the panel refreshes only when one of these events fires.
 * ReloadDisplay reads the selected dive's log and displayable records from the cache,
 * DisplaySingleDive flattens them into a ComputerPanelModel, and the view renders that model.
 */
using System.Linq;
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DataModels.LocalizedModels;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using Assets.Scripts.Utility.UIMapping;
using UnityEngine;
using FirmwareLanguage = Assets.Scripts.Utility.UIMapping.FirmwareLanguage;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Computer
{
    [RequireComponent(typeof(ComputerPanelView))]
    public class ComputerPanelController : MonoBehaviour
    {
        public ComputerPanelView ComputerPanelView;
        
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        
        public void Initialize(ILocalCache localCache, SelectionState selectionState)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            
            // The handlers are anonymous lambdas and are never removed, so calling Initialize a
            // second time would register another set and reload twice per event.
            _localCache.Invalidated += (_, _) => ReloadDisplay();
            Settings.SettingsChanged += ReloadDisplay;
            Settings.displayLanguageChanged += ReloadDisplay;
            _selectionState.OnDivesSelected += _ => ReloadDisplay();
        }

        private void ReloadDisplay()
        {
            // Several selected dives disable the panel just as an empty selection does, because
            // the panel shows the values of a single log only.
            switch (_selectionState.SelectedDives.Count)
            {
                case 0:
                    ComputerPanelView.Disable();
                    break;
                case 1:
                    // Both cache lookups use the same dive id, the first and only entry of the
                    // selection.
                    DisplaySingleDive(_localCache.GetDiveLog(_selectionState.SelectedDives[0]), _localCache.GetDisplayableDiveLogRecords(_selectionState.SelectedDives[0]));
                    break;
                default:
                    ComputerPanelView.Disable();
                    break;
            }
        }

        private void DisplaySingleDive(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog, System.Collections.Generic.List<Assets.Scripts.DiveLog.DataModel.DiveLogRecord> displayableDiveLogRecords)
        {
            // The end surface GF is the Gf99 of the final displayable record, so an empty record
            // list is the only case that takes the fallback.
            var endSurfaceGf = displayableDiveLogRecords.Count > 0 ? displayableDiveLogRecords.Last().Gf99 : -1; // -1 Defaults to a nicely visible error
            
            var computerPanelModel = new ComputerPanelModel
            {
                DiveId = diveLog.DiveID,
                SerialNumber = diveLog.GetSerialNumber(),
                FirmwareVersion = (int)diveLog.DiveLogHeader.FirmwareVersion,
                DecoModel = diveLog.DiveLogHeader.DecoModel,
                CNSStartPercent = diveLog.DiveLogHeader.CnsPercent,
                CNSEndPercent = diveLog.DiveLogFooter.CnsPercent,
                BatteryType = diveLog.DiveLogHeader.GetBatteryType(),
                BatteryStartVolts = diveLog.DiveLogHeader.InternalBatteryVoltage,
                BatteryEndVolts = diveLog.DiveLogFooter.InternalBatteryVoltage,
                Conservatism = DiveLogDisplayFieldFormatter.GetConservatismString(diveLog),
                SurfacePressure = diveLog.DiveLogHeader.SurfacePressure,
                DaylightSavings = diveLog.DiveLogHeader.DayLightSavings,
                EndSurfaceGf = endSurfaceGf,
                Logversion = diveLog.GetLogVersion(),
                DiveMode = diveLog.DiveLogHeader.DisplayMode,
                DiveModeName = diveLog.GetDiveModeText(),
                ComputerModelName = diveLog.FinalLog.FriendlyProductName(),
                Salinity = diveLog.DiveLogHeader.GetSalinityString(),
                SampleRateMs = diveLog.DiveLogHeader.SampleRateMs,
                TimezoneOffsetMinutes = diveLog.DiveLogHeader.TimeZoneOffsetInMinutes,
                RecordedDepthUnits = diveLog.DiveLogHeader.DepthUnitsAreMetric() ? I2.Loc.ScriptLocalization.settings.metric : I2.Loc.ScriptLocalization.settings.imperial,
                DbVersion = diveLog.DbVersion,
                Oem = diveLog.GetOemName(),
                Language = GetLanguageString(diveLog),
                DataFormat = diveLog.DiveLogDataFormat
            };
            
            ComputerPanelView.DisplaySingleDive(computerPanelModel, _ =>
            {
            });
        }

        private string GetLanguageString(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            // Returns "--" unless the log version is at least 10 and the DB version at least 6;
            // for example log version 12 with DB version 5 still gives "--", while 12 with 6 reads
            // the header's language code and localizes it through FirmwareLanguage.
            if (diveLog.GetLogVersion() < 10 || diveLog.DbVersion < 6)
            {
                return "--";
            }
            return FirmwareLanguage.FromIntLocalized(diveLog.DiveLogHeader.Language);
        }
    }
}
