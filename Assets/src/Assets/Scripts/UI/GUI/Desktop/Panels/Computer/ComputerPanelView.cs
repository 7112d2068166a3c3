/*
 * Renders a dive computer's settings and metadata as two label/value column pairs on a desktop
 * panel. DisplaySingleDive hides the overlay, then picks one of three group 2 layouts from the
 * dive mode and deco model. Each layout first calls SetCommonComputerInfo to fill group 1, then
 * builds parallel label and value arrays and joins each with newlines into a single Text. The
 * label block is coloured once as a whole, while each value is coloured on its own. Disable and
 * DisplaySingleDive share only the overlay's active state.
 */
using System;
using Assets.Scripts.Utility;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Computer
{
    /// <summary>
    /// Fills two label/value text pairs: group 1 holds fields common to every dive, group 2 varies
    /// with dive mode and deco model.
    /// </summary>
    public class ComputerPanelView : MonoBehaviour
    {
        /// <summary>
        /// All four Text references are written on every DisplaySingleDive call whatever the
        /// layout, so each one must be assigned in the Inspector.
        /// </summary>
        public Text CompInfoGroup1LabelsDesktopText;
        public Text CompInfoGroup1ValuesText;
        public Text CompInfoGroup2LabelsDesktopText;
        public Text CompInfoGroup2ValuesText;

        /// <summary>
        /// The Header attribute only groups the field in the Inspector. The overlay is switched on
        /// by Disable and off by DisplaySingleDive.
        /// </summary>
        [Header("Disable Overlay")]
        public GameObject DisableOverlay;

        /// <summary>
        /// Dive mode 7 takes priority over the deco model, so a dive in that mode never shows deco
        /// fields even if DecoModel is 3. onEditAction is not used here.
        /// </summary>
        public void DisplaySingleDive(ComputerPanelModel model, Action<ComputerPanelModel> onEditAction)
        {
            // Clears any overlay left by Disable before new data is shown.
            DisableOverlay.SetActive(false);
            // For example, a dive with DiveMode 7 and DecoModel 3 takes this branch and gets the
            // seven-row layout, because the mode is tested first.
            if (model.DiveMode == 7)
            {
                SetComputerInfoFreeDive(model);
            }
            else if (model.DecoModel == 3)
            {
                // Reached only when DiveMode is not 7 and DecoModel is 3, and gives a nine-row
                // group 2.
                SetComputerInfoDCIEMDeco(model);
            }
            else
            {
                // Any other combination, including unknown deco model values, falls through to the
                // eleven-row layout.
                SetComputerInfoGenericDeco(model);
            }
        }


        #region Private interface

        /// <summary>
        /// Same as the generic layout but without the conservatism row and the end surface GF row.
        /// </summary>
        private void SetComputerInfoDCIEMDeco(ComputerPanelModel data)
        {
            // Group 1 is filled first, then group 2 replaces its Text contents outright, so a
            // panel that showed a longer layout earlier keeps no leftover rows.
            SetCommonComputerInfo(data);

            // Group 2 has a different layout for DCIEM

            // Left labels
            String[] group2texts = {
                    I2.Loc.ScriptLocalization.dive_details.mode + ": ",
                    I2.Loc.ScriptLocalization.dive_details.sample_rate + ": ",
                    I2.Loc.ScriptLocalization.dive_computer.recorded_units_label + ": ",
                    I2.Loc.ScriptLocalization.dive_computer.salinity_setting_label + ": ",
                    I2.Loc.ScriptLocalization.dive_details.deco_model + ": ",
                    I2.Loc.ScriptLocalization.dive_details.cns_start + ":  ",
                    I2.Loc.ScriptLocalization.dive_details.cns_end + ":  ",
                    I2.Loc.ScriptLocalization.dive_details.timezone_offset + ": ",
                    I2.Loc.ScriptLocalization.dive_details.daylight_savings + ": ",
            };
            // Labels and values are separate Text components joined by newlines, so row N of the
            // label array must match row N of the value array in every layout.
            CompInfoGroup2LabelsDesktopText.text = UIStandards.ApplyTitleColour(string.Join("\n", group2texts));

            // Values
            String[] content = {
                    UIStandards.ApplyValueColour(data.DiveModeName),
                    GetSampleSecondsString(data.SampleRateMs),
                    UIStandards.ApplyValueColour(data.RecordedDepthUnits),
                    UIStandards.ApplyValueColour(data.Salinity),
                    UIStandards.ApplyValueColour(DecoModelUtil.DecoModelString(data.DecoModel)),
                    UIStandards.ApplyValueColour(data.CNSStartPercent.ToString()),
                    UIStandards.ApplyValueColour(data.CNSEndPercent.ToString()),
                    UIStandards.ApplyValueColour((data.TimezoneOffsetMinutes / 60.0f).ToString() + UIStandards.ApplyUnitsColour("h")),
                    UIStandards.ApplyValueColour(data.DaylightSavings? I2.Loc.ScriptLocalization.common.on : I2.Loc.ScriptLocalization.common.off),
            };
            // The sample rate entry is not wrapped in ApplyValueColour here because
            // GetSampleSecondsString already colours its own output. The timezone row divides
            // minutes by 60.0f, so an offset of -330 minutes shows as -5.5 with an "h" unit,
            // formatted in the current culture, unlike the sample rate.
            CompInfoGroup2ValuesText.text = string.Join("\n", content);
        }
    
        /// <summary>
        /// This layout has no deco model, conservatism or CNS rows.
        /// </summary>
        private void SetComputerInfoFreeDive(ComputerPanelModel data)
        {
            // Group 1 stays the same for this layout; only group 2 loses the deco-related rows.
            SetCommonComputerInfo(data);

            // Left labels
            String[] groupTexts = {
                    I2.Loc.ScriptLocalization.dive_details.mode + ": ",
                    I2.Loc.ScriptLocalization.dive_details.sample_rate + ": ",
                    I2.Loc.ScriptLocalization.dive_computer.recorded_units_label + ": ",
                    I2.Loc.ScriptLocalization.dive_computer.salinity_setting_label + ": ",
                    I2.Loc.ScriptLocalization.dive_details.timezone_offset + ": ",
                    I2.Loc.ScriptLocalization.dive_details.daylight_savings + ": ",
                    I2.Loc.ScriptLocalization.dive_details.end_surface_gf + ": ",
            };
            // Seven labels here must line up with the seven values below.
            CompInfoGroup2LabelsDesktopText.text = UIStandards.ApplyTitleColour(string.Join("\n", groupTexts));

            // Values
            String surfaceGfString = UIStandards.ApplyValueColour(I2.Loc.ScriptLocalization.dive_details.not_available);
            // A negative EndSurfaceGf means no value, so "not available" is shown instead of a
            // percentage.
            if (data.EndSurfaceGf >= 0)
            {
                // Zero counts as a real value, so an EndSurfaceGf of 0 shows as 0%, and 85 shows
                // as 85%.
                surfaceGfString = UIStandards.ApplyValueColour(data.EndSurfaceGf.ToString()) + UIStandards.ApplyUnitsColour("%");
            }
 
            // Here the end surface GF string, already coloured above, is passed through
            // ApplyValueColour a second time, while the generic layout adds it as it is.
            String[] content = {
                    UIStandards.ApplyValueColour(data.DiveModeName),
                    GetSampleSecondsString(data.SampleRateMs),
                    UIStandards.ApplyValueColour(data.RecordedDepthUnits),
                    UIStandards.ApplyValueColour(data.Salinity),
                    UIStandards.ApplyValueColour((data.TimezoneOffsetMinutes / 60.0f).ToString() + UIStandards.ApplyUnitsColour("h")),
                    UIStandards.ApplyValueColour(data.DaylightSavings? I2.Loc.ScriptLocalization.common.on : I2.Loc.ScriptLocalization.common.off),
                    UIStandards.ApplyValueColour(surfaceGfString),
            };
            // Values are joined without an outer colour, since every entry carries its own colour
            // markup.
            CompInfoGroup2ValuesText.text = string.Join("\n", content);
        }

        /// <summary>
        /// Layout used for every deco model except 3 when the dive is not in mode 7.
        /// </summary>
        private void SetComputerInfoGenericDeco(ComputerPanelModel data)
        {
            // Group 1 is written first, the same as in the other two layouts.
            SetCommonComputerInfo(data);

            // Left labels
            String[] groupTexts = {
                    I2.Loc.ScriptLocalization.dive_details.mode + ": ",
                    I2.Loc.ScriptLocalization.dive_details.sample_rate + ": ",
                    I2.Loc.ScriptLocalization.dive_computer.recorded_units_label + ": ",
                    I2.Loc.ScriptLocalization.dive_computer.salinity_setting_label + ": ",
                    I2.Loc.ScriptLocalization.dive_details.deco_model + ": ",
                    I2.Loc.ScriptLocalization.dive_details.conservatism + ": ",
                    I2.Loc.ScriptLocalization.dive_details.cns_start + ":  ",
                    I2.Loc.ScriptLocalization.dive_details.cns_end + ":  ",
                    I2.Loc.ScriptLocalization.dive_details.timezone_offset + ": ",
                    I2.Loc.ScriptLocalization.dive_details.daylight_savings + ": ",
                    I2.Loc.ScriptLocalization.dive_details.end_surface_gf + ": ",
            };
            // These eleven labels are matched row by row with the eleven values below, so adding a
            // row means adding it to both arrays at the same position.
            CompInfoGroup2LabelsDesktopText.text = UIStandards.ApplyTitleColour(string.Join("\n", groupTexts));

            // Values
            String surfaceGfString = UIStandards.ApplyValueColour(I2.Loc.ScriptLocalization.dive_details.not_available);
            // The same rule as the free dive layout applies: a negative EndSurfaceGf shows the
            // localised "not available" text in value colour.
            if (data.EndSurfaceGf >= 0)
            {
                // The number and the percent sign get separate colours, so the unit can be styled
                // apart from the value.
                surfaceGfString = UIStandards.ApplyValueColour(data.EndSurfaceGf.ToString()) + UIStandards.ApplyUnitsColour("%");
            }

            // Conservatism is passed to ApplyValueColour directly, with no conversion, unlike the
            // CNS percentages, which go through ToString first.
            String[] content = {
                    UIStandards.ApplyValueColour(data.DiveModeName),
                    GetSampleSecondsString(data.SampleRateMs),
                    UIStandards.ApplyValueColour(data.RecordedDepthUnits),
                    UIStandards.ApplyValueColour(data.Salinity),
                    UIStandards.ApplyValueColour(DecoModelUtil.DecoModelString(data.DecoModel)),
                    UIStandards.ApplyValueColour(data.Conservatism),
                    UIStandards.ApplyValueColour(data.CNSStartPercent.ToString()),
                    UIStandards.ApplyValueColour(data.CNSEndPercent.ToString()),
                    UIStandards.ApplyValueColour((data.TimezoneOffsetMinutes / 60.0f).ToString() + UIStandards.ApplyUnitsColour("h")),
                    UIStandards.ApplyValueColour(data.DaylightSavings? I2.Loc.ScriptLocalization.common.on : I2.Loc.ScriptLocalization.common.off),
                    surfaceGfString,
            };
            // The timezone and daylight savings rows match the other layouts, so only the deco
            // rows differ between the three layouts.
            CompInfoGroup2ValuesText.text = string.Join("\n", content);
        }
        
        /// <summary>
        /// A negative rate shows as a plain "--" with no colour. Invariant culture keeps the
        /// decimal point fixed whatever the system locale.
        /// </summary>
        public static string GetSampleSecondsString(float sampleRateMs)
        {
            // Only values below zero take the "--" branch, so a rate of exactly 0 goes through the
            // conversion and is shown with an "s" unit. The method is static and public, so other
            // views can format a sample rate without an instance of this panel.
            return sampleRateMs < 0 ? "--" :
                UIStandards.ApplyValueColour(UnitConverter.MsToSeconds(sampleRateMs).ToString(System.Globalization.CultureInfo.InvariantCulture)) + UIStandards.ApplyUnitsColour("s");
        }
        
        /// <summary>
        /// Group 1 has the same twelve rows for every layout.
        /// </summary>
        private void SetCommonComputerInfo(ComputerPanelModel data)
        {
           // Left labels
            String[] content = {
                    I2.Loc.ScriptLocalization.common.model + ": ",
                    I2.Loc.ScriptLocalization.dive_details.serial_number + ": ",
                    I2.Loc.ScriptLocalization.dive_details.firmware_version + ": ",
                    I2.Loc.ScriptLocalization.dive_details.log_version + ": ",
                    I2.Loc.ScriptLocalization.dive_details.db_version + ": ",
                    I2.Loc.ScriptLocalization.common.computer_language + ": ",
                    I2.Loc.ScriptLocalization.dive_details.controller_oem + ": ",
                    I2.Loc.ScriptLocalization.dive_details.battery_type + ": ",
                    I2.Loc.ScriptLocalization.dive_details.bat_start + ": ",
                    I2.Loc.ScriptLocalization.dive_details.bat_end + ": ",
                    I2.Loc.ScriptLocalization.dive_details.surface_pressure + ": ",
                    I2.Loc.ScriptLocalization.dive_computer.label_data_format + ": "
            };
            // The whole label block is coloured in one call, so every row gets the same title
            // colour. Its twelve rows must stay in the same order as the twelve values below.
            CompInfoGroup1LabelsDesktopText.text = UIStandards.ApplyTitleColour(string.Join("\n", content));

            // Values
            String[] values = {
                    UIStandards.ApplyValueColour(data.ComputerModelName),
                    UIStandards.ApplyValueColour(data.SerialNumber.ToString("X")),
                    UIStandards.ApplyValueColour(UIStandards.ApplyUnitsColour("v") + data.FirmwareVersion.ToString("X")),
                    UIStandards.ApplyValueColour(UIStandards.ApplyUnitsColour("v") + data.Logversion.ToString()),
                    UIStandards.ApplyValueColour(UIStandards.ApplyUnitsColour("v") + data.DbVersion.ToString()),
                    UIStandards.ApplyValueColour(data.Language),
                    UIStandards.ApplyValueColour(data.Oem),
                    UIStandards.ApplyValueColour(data.BatteryType),
                    UIStandards.ApplyValueColour(string.Format("{0:0.00}", data.BatteryStartVolts) + UIStandards.ApplyUnitsColour("v")),
                    UIStandards.ApplyValueColour(string.Format("{0:0.00}", data.BatteryEndVolts) + UIStandards.ApplyUnitsColour("v")),
                    UnitFormatter.GetSurfacePressure(data.SurfacePressure),
                    UIStandards.ApplyValueColour(data.DataFormat)
            };

            // Serial number and firmware version are shown in uppercase hexadecimal, so a serial
            // of 255 appears as FF, while log and database versions are shown in decimal. Each "v"
            // prefix is coloured as a unit inside the value colour. Battery volts use two
            // decimals, so 3.6 shows as 3.60 with the current culture's separator. Surface
            // pressure comes from UnitFormatter as it is and gets no extra value colour here.
            CompInfoGroup1ValuesText.text = string.Join("\n", values);
        }

        #endregion Private interface

        /// <summary>
        /// Shows the overlay over the panel. DisplaySingleDive hides it again.
        /// </summary>
        public void Disable()
        {
            // Disable does not clear the texts, so the last dive's values stay under the overlay
            // until DisplaySingleDive is called again.
            DisableOverlay.SetActive(true);
        }
    }
}
