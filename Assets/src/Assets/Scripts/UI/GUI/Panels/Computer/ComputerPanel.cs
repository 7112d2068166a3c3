/*
 * Fills the dive computer details view from the first dive of a list. The view has computer,
 * battery, time zone, dive and deco sections, each with localized labels and colour-formatted
 * values in matching order. InitDisplayPanel must run first: it subscribes to language changes so
 * labels are rebuilt, sets the labels once, and hides the debug and deco sections. DisplayDives
 * shows the select-a-dive overlay first, then, for a non-null first dive, disables the overlay and
 * writes values. The last dive shown is kept so the mode-dependent deco section can be rebuilt on
 * a language change.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.PanelInterfaces;
using Assets.Scripts.Utility;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.Scripts.UI.GUI.Panels.Computer;
using UIMapping = Assets.Scripts.Utility.UIMapping;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

namespace Assets.Scripts.UI.GUI.Panels.Computer
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class ComputerPanel : MonoBehaviour, IWannaDisplayTheseDives
    {
        [SerializeField] private DetailsComputerPanelSection _computerSection;
        [SerializeField] private DetailsComputerPanelSection _batterySection;
        [SerializeField] private DetailsComputerPanelSection _debugSection;
        [SerializeField] private DetailsComputerPanelSection _timeZoneSection;
        [SerializeField] private DetailsComputerPanelSection _diveSection;
        [SerializeField] private DetailsComputerPanelSection _decoSection;
        [SerializeField] private Assets.QuabeRix.Modules.DiveDetails.Panels.DetailsDisableOverlay _disableOverlay;

        /// <summary>
        /// Last dive written by DisplayDives; while it is null, the deco refresh on a language
        /// change does nothing.
        /// </summary>
        private DiveLog _lastDiveAssessed;

        /// <summary>
        /// Display mode numbers compared with DiveLogHeader.DisplayMode in SetDecoSection to drop
        /// rows.
        /// </summary>
        private const int DiveModeFreeDive = 7;
        private const int DiveModePpo2Display = 3;

        public void InitDisplayPanel()
        {
            // Only labels are rebuilt on a language change; values such as on/off or
            // metric/imperial keep their old language until the next DisplayDives.
            Settings.displayLanguageChanged += SetSectionLabels;
            SetSectionLabels();
            // The deco section stays hidden until SetDecoSection first receives a dive; the debug
            // section is not shown again anywhere in this class.
            _debugSection.gameObject.SetActive(false);
            _decoSection.gameObject.SetActive(false);
        }

        private void SetSectionLabels()
        {
            SetComputerSectionLabels();
            SetBatterySectionLabels();
            SetTimeZoneSectionLabels();
            SetDiveSectionLabels();
            // Deco labels are built together with its values, so the refresh needs the stored
            // dive.
            SetDecoSection(_lastDiveAssessed);
        }

        private void ModifyVerticalLayoutForMobile()
        {
            var verticalLayoutGroup = GetComponent<VerticalLayoutGroup>();
            if (verticalLayoutGroup == null)
            {
                return;
            }
            verticalLayoutGroup.spacing = 10;
        }

        public void DisplayDives(List<DiveLog> diveLogList)
        {
            // The overlay goes up before validation, so an empty or null list, or a null first
            // dive, leaves the panel in the select-a-dive state with earlier values and the stored
            // dive untouched.
            HideDisplay();

            // Covers both a null list and an empty one.
            if (diveLogList.IsNullOrEmpty())
            {
                return;
            }
            DiveLog diveLog = diveLogList.First();

            if (diveLog == null) { return; }

            _lastDiveAssessed = diveLog;

            PopulateComputerPanelUI(diveLog);
        }
        
        private void PopulateComputerPanelUI(DiveLog diveLog)
        {
            // Removes the overlay before filling; with no overlay assigned, the call is skipped.
            _disableOverlay?.Disable();

            SetComputerSectionValues(diveLog);
            SetBatterySectionValues(diveLog);
            SetDebugSection(diveLog);
            SetTimeZoneSection(diveLog);
            SetDiveSection(diveLog);
            SetDecoSection(diveLog);
        }

        #region Computer

        private void SetComputerSectionLabels()
        {
            var computerLabels = new string[]
            {
                I2.Loc.ScriptLocalization.common.model + ": ",
                I2.Loc.ScriptLocalization.dive_details.serial_number + ": ",
                I2.Loc.ScriptLocalization.dive_details.controller_oem + ": ",
                I2.Loc.ScriptLocalization.dive_details.firmware_version + ": ",
                I2.Loc.ScriptLocalization.common.computer_language + ": ",
                I2.Loc.ScriptLocalization.dive_computer.label_data_format + ": ",
                I2.Loc.ScriptLocalization.dive_details.log_version + ": ",
                I2.Loc.ScriptLocalization.dive_details.db_version + ": ",
            };

            // Label order must match SetComputerSectionValues entry by entry.
            _computerSection.SetSectionLabels(I2.Loc.ScriptLocalization.dc_bt.computer, computerLabels);

        }

        private void SetComputerSectionValues(DiveLog diveLog)
        {
            // Each value gets the value colour; version rows prefix a 'v' in the unit colour, e.g.
            // firmware 52 shows as v52.
            var computerInfoValues = new string[]
            {
                UIStandards.ApplyValueColour(diveLog.FinalLog.FriendlyProductName()),
                UIStandards.ApplyValueColour(diveLog.GetSerialNumberToHex()),
                UIStandards.ApplyValueColour(GetOemName(diveLog)),
                UIStandards.ApplyValueColour(UIStandards.ApplyUnitsColour("v") + diveLog.DiveLogHeader.FirmwareVersion.ToString()),
                UIStandards.ApplyValueColour(GetLanguageString(diveLog)),
                UIStandards.ApplyValueColour(diveLog.InterpretedLogData.DiveLogDataFormat),
                UIStandards.ApplyValueColour(UIStandards.ApplyUnitsColour("v") + diveLog.GetLogVersion().ToString()),
                UIStandards.ApplyValueColour(UIStandards.ApplyUnitsColour("v") + diveLog.DbVersion.ToString()),
            };

            _computerSection.SetSectionValues(computerInfoValues);
        }

        private string GetOemName(DiveLog diveLog)
        {
            // OEM and language need log version 10 or more and database version 6 or more; e.g.
            // log version 12 with database version 5 gives '--'.
            if (diveLog.GetLogVersion() < 10 || diveLog.DbVersion < 6)
            {
                return "--";
            }
            
            return UIMapping.Oem.FromInt(diveLog.DiveLogHeader.Oem);
        }
        
        private string GetLanguageString(DiveLog diveLog)
        {
            if (diveLog.GetLogVersion() < 10 || diveLog.DbVersion < 6)
            {
                return "--";
            }

            return UIMapping.FirmwareLanguage.FromIntLocalized(diveLog.DiveLogHeader.Language);
        }

        #endregion

        #region Battery

        private void SetBatterySectionLabels()
        {
            var batteryLabels = new string[]
            {
                I2.Loc.ScriptLocalization.dive_details.battery_type + ": ",
                I2.Loc.ScriptLocalization.dive_details.bat_start + ": ",
                I2.Loc.ScriptLocalization.dive_details.bat_end + ": ",
            };

            _batterySection.SetSectionLabels(I2.Loc.ScriptLocalization.dc_bt.battery, batteryLabels);
        }

        private void SetBatterySectionValues(DiveLog diveLog)
        {
            // Header voltage is the start reading and footer voltage the end one, matching the
            // label order; both show two decimals, e.g. 3.5 becomes 3.50v, with the current
            // culture's decimal sign.
            var batteryValues = new string[]
            {
                UIStandards.ApplyValueColour(diveLog.DiveLogHeader.GetBatteryType()),
                UIStandards.ApplyValueColour($"{diveLog.DiveLogHeader.InternalBatteryVoltage:0.00}" + UIStandards.ApplyUnitsColour("v")),
                UIStandards.ApplyValueColour($"{diveLog.DiveLogFooter.InternalBatteryVoltage:0.00}" + UIStandards.ApplyUnitsColour("v")),
            };

            _batterySection.SetSectionValues(batteryValues);
        }

        #endregion

        private void SetDebugSection(DiveLog diveLog)
        {
        }

        #region Timezone

        private void SetTimeZoneSectionLabels()
        {
            var timezoneLabels = new string[]
            {
                I2.Loc.ScriptLocalization.dive_details.timezone_offset + ": ",
                I2.Loc.ScriptLocalization.dive_details.daylight_savings + ": "
            };

            _timeZoneSection.SetSectionLabels(I2.Loc.ScriptLocalization.dive_stats.date_time, timezoneLabels);
        }

        private void SetTimeZoneSection(DiveLog diveLog)
        {
            // Offset minutes become hours as a float, e.g. -210 shows as -3.5h, formatted with the
            // current culture.
            var timezoneValues = new string[]
            {
                UIStandards.ApplyValueColour((diveLog.DiveLogHeader.TimeZoneOffsetInMinutes / 60f).ToString() + UIStandards.ApplyUnitsColour("h")),
                UIStandards.ApplyValueColour(diveLog.DiveLogHeader.DayLightSavings ? I2.Loc.ScriptLocalization.common.on : I2.Loc.ScriptLocalization.common.off),
            };

            _timeZoneSection.SetSectionValues(timezoneValues);
        }

        #endregion

        #region Dive

        private void SetDiveSectionLabels()
        {
            var diveLabels = new string[]
            {
                I2.Loc.ScriptLocalization.dive_details.mode + ": ",
                I2.Loc.ScriptLocalization.dive_details.sample_rate + ": ",
                I2.Loc.ScriptLocalization.dive_computer.recorded_units_label + ": ",
                I2.Loc.ScriptLocalization.dive_computer.salinity_setting_label + ": ",
                I2.Loc.ScriptLocalization.dive_details.surface_pressure + ": ",
                I2.Loc.ScriptLocalization.dive_details.surface_interval + ": "
            };

            _diveSection.SetSectionLabels(I2.Loc.ScriptLocalization.dive_common.dive, diveLabels);
        }

        private void SetDiveSection(DiveLog diveLog)
        {
            // Sample rate, surface pressure and surface interval are not wrapped here; their
            // helpers format them. SurfaceTime is read as minutes and passed on as seconds, e.g.
            // 90 becomes 5400.
            var diveValues = new string[]
            {
                UIStandards.ApplyValueColour(GetDiveModeText(diveLog)),
                GetSampleSecondsString(diveLog.DiveLogHeader.SampleRateMs),
                UIStandards.ApplyValueColour(diveLog.DepthUnitsAreMetric() ? I2.Loc.ScriptLocalization.settings.metric : I2.Loc.ScriptLocalization.settings.imperial),
                UIStandards.ApplyValueColour(diveLog.DiveLogHeader.Salinity.GetSalinityString()),
                UnitFormatter.GetSurfacePressure(diveLog.DiveLogHeader.SurfacePressure),
                UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(TimeSpan.FromMinutes(diveLog.DiveLogHeader.SurfaceTime).TotalSeconds),
            };
            
            _diveSection.SetSectionValues(diveValues);
        }

        private string GetDiveModeText(DiveLog diveLog)
        {
            // Log version 0 gives '--'; otherwise the name depends on display mode, sub-mode and
            // log version together.
            if (diveLog.GetLogVersion() == 0)
            {
                return "--";
            }
            return DiveLogModeUtils.GetModeName(diveLog.DiveLogHeader.DisplayMode, diveLog.DiveLogHeader.OCRecSubMode, diveLog.GetLogVersion());
        }

        #endregion

        #region Deco

        private void SetDecoSection(DiveLog diveLog)
        {
            if (diveLog == null)
            {
                return;
            }

            // Shown as soon as any dive reaches this method.
            _decoSection.gameObject.SetActive(true);

            int diveMode = diveLog.DiveLogHeader.DisplayMode;

            // CNS start and end rows are always present and mode rows follow. A free dive gets
            // three rows (CNS, CNS, end GF), PPO2 display gets three (CNS, CNS, deco model), and
            // any other mode gets five.
            List<string> rowLabels = new List<string>
            {
                I2.Loc.ScriptLocalization.dive_details.cns_start + ":  ",
                I2.Loc.ScriptLocalization.dive_details.cns_end + ":  ",
            };

            List<string> rowValues = new List<string>
            {
                UIStandards.ApplyValueColour(diveLog.DiveLogHeader.CnsPercent.ToString()),
                UIStandards.ApplyValueColour(diveLog.DiveLogFooter.CnsPercent.ToString())
            };

            if (diveMode != DiveModeFreeDive)
            {
                rowLabels.Add(I2.Loc.ScriptLocalization.dive_details.deco_model);
                rowValues.Add(UIStandards.ApplyValueColour(DecoModelUtil.DecoModelString(diveLog.DiveLogHeader.DecoModel)));
            }
            
            if (diveMode != DiveModePpo2Display)
            {
                rowLabels.Add(I2.Loc.ScriptLocalization.dive_details.end_surface_gf);
                string gfText = UIStandards.ApplyValueColour(I2.Loc.ScriptLocalization.dive_details.not_available);
                // A negative peak end GF counts as no value and shows the localized not-available
                // text; 0 or more shows e.g. 85%.
                if (diveLog.InterpretedLogData.PeakEndGF99 >= 0)
                {
                    gfText = UIStandards.ApplyValueColour(diveLog.InterpretedLogData.PeakEndGF99.ToString()) + UIStandards.ApplyUnitsColour("%");
                }
                
                rowValues.Add(gfText);

                if (diveMode != DiveModeFreeDive)
                {
                    rowLabels.Add(I2.Loc.ScriptLocalization.dive_details.conservatism);
                    // The conservatism text is added as returned, without extra value colouring.
                    rowValues.Add(DecoModelUtil.GetConservatismString(diveLog));
                }
            }
            
            // Labels and values come from lists grown in step, so their counts always match.
            _decoSection.SetSectionLabels(I2.Loc.ScriptLocalization.dive_computer.deco, rowLabels.ToArray());
            _decoSection.SetSectionValues(rowValues.ToArray());
        }

        #endregion

        public static string GetSampleSecondsString(float sampleRateMs)
        {
            // Written as not-less-than-zero so a NaN rate is still formatted and only negative
            // rates give '--'. Seconds use the invariant culture, so the decimal sign is a period
            // on every device.
            if (!(sampleRateMs < 0f))
            {
                return UIStandards.ApplyValueColour(UnitConverter.MsToSeconds(sampleRateMs).ToString(CultureInfo.InvariantCulture)) + UIStandards.ApplyUnitsColour("s");
            }
            return "--";
        }
        
        public void HideDisplay()
        {
            // Only shows the overlay; section contents and the stored dive are left as they are.
            _disableOverlay?.ShowPleaseSelectDive();
        }
    }
}
