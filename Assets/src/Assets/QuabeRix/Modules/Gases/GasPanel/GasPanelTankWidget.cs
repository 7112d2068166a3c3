/*
 * Shows and edits one dive tank's data inside a gas panel: start and end pressures, pressure
 * change, transmitter, the gas mix assigned to the tank, its average depth and a calculated SAC.
 * Init stores the tank index and a save callback, then wires the input fields and the dropdown.
 * DisplayTankData caches the shared TankProfileData and DiveLog and fills every field. Each edit
 * is turned into a PSI string, written into the tank's entry in TankData and into the dive log
 * details, then passed to the save callback. Pressures are kept in PSI and converted to the
 * current tank unit only for display.
 */
using Assets.Scripts;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.QuabeRix.Modules.Gases.Util.Models;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI.Mobile.Details;
using Assets.Scripts.Utility;
using Assets.QuabeRix.TELBETEC.Common;
using Assets.QuabeRix.TELBETEC.Helpers;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;
using CalraTo;
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.QuabeRix.Modules.Gases.GasPanel
{
    internal class GasPanelTankWidget : MonoBehaviour
    {
        [SerializeField] private PanelToggle _panelToggle;
        [SerializeField] private TextMeshProUGUI _title;

        [SerializeField] private TELBETEC_InputField _startPressureInput;
        [SerializeField] private TELBETEC_InputField _endPressureInput;
        [SerializeField] private TELBETEC_DisplayField _pressureChange;
        [SerializeField] private TELBETEC_DisplayField _transmitter;
        [SerializeField] private TMP_Dropdown _gasMixDropdown;
        [SerializeField] private TELBETEC_DisplayField _averageDepth;
        [SerializeField] private TELBETEC_DisplayField _calculatedSac;

        /// <summary>
        /// Receives the whole TankProfileData after an edit changes it; it may be null, because
        /// every call goes through ?.Invoke.
        /// </summary>
        private Action<TankProfileData> _saveTankDataAction;

        /// <summary>
        /// Shared profile data set by DisplayTankData. The edit listeners read and change
        /// TankData[_tankIndex] in it, so DisplayTankData must run before any edit arrives.
        /// </summary>
        private TankProfileData _tankProfileData;
        private DiveLog _diveLog;
        /// <summary>
        /// Zero-based position of this widget's tank in TankData.
        /// </summary>
        private int _tankIndex;

        /// <summary>
        /// Coloured tank unit label cached by DisplayTankData, so it is already set when
        /// PopulateGasPressures builds its labels from it.
        /// </summary>
        private string _pressureUnit;

        /// <summary>
        /// Opens the panel toggle and binds the listeners, then hides the widget's GameObject until
        /// DisplayTankData shows it again.
        /// </summary>
        public void Init(int index, Action<TankProfileData> saveTankDataAction)
        {
            _tankIndex = index;
            _saveTankDataAction = saveTankDataAction;
            _panelToggle.OpenPanel();
            BindDropdownsForChange();
            HidePanel();
        }

        /// <summary>
        /// Hooks both pressure input fields into mobile scroll view drag handling.
        /// </summary>
        public void InitMobileFieldDragComponent(InputScrollViewHelper scrollViewHelper, CameraStack cameraStack)
        {
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollViewHelper, cameraStack, _startPressureInput.InputField);
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollViewHelper, cameraStack, _endPressureInput.InputField);
        }

        private void BindDropdownsForChange()
        {
            // Start pressure edits are turned into a PSI string. Only a value that differs from
            // the stored one is written to the tank, mirrored into the dive log details and saved,
            // so re-entering the same text triggers no save.
            _startPressureInput.BindEditFunction(delegate (string value)
            {
                string pressurePSI = ForceValueToPSI(value);
                if (_tankProfileData.TankData[_tankIndex].StartPressurePSI != pressurePSI)
                {
                    _tankProfileData.TankData[_tankIndex].StartPressurePSI = pressurePSI;
                    OldDiveLogDetailsGasTemporaryLifetimeSupport.UpdateOldStartPressureForTankIndex(_diveLog.DiveLogDetails, pressurePSI, _tankIndex);
                    _saveTankDataAction?.Invoke(_tankProfileData);
                }
            });
            _endPressureInput.BindEditFunction(delegate (string value)
            {
                string pressurePSI = ForceValueToPSI(value);
                if (_tankProfileData.TankData[_tankIndex].EndPressurePSI != pressurePSI)
                {
                    _tankProfileData.TankData[_tankIndex].EndPressurePSI = pressurePSI;
                    OldDiveLogDetailsGasTemporaryLifetimeSupport.UpdateOldEndPressureForTankIndex(_diveLog.DiveLogDetails, pressurePSI, _tankIndex);
                    _saveTankDataAction?.Invoke(_tankProfileData);
                }
            });
            // The dropdown value is a position in GasProfiles. The change is applied only when
            // that profile's profileIndex differs from the tank's current one, and the full
            // redisplay that follows refreshes average depth and SAC for the new mix.
            _gasMixDropdown.onValueChanged.AddListener(delegate (int value)
            {
                if (_tankProfileData.TankData[_tankIndex].GasProfile.profileIndex != _tankProfileData.GasProfiles[value].profileIndex)
                {
                    _tankProfileData.TankData[_tankIndex].GasProfile = _tankProfileData.GasProfiles[value];
                    _saveTankDataAction?.Invoke(_tankProfileData);
                    DisplayTankData(_tankProfileData, _diveLog);
                }
            });
        }

        /// <summary>
        /// Turns typed pressure text into the PSI string stored in tank data. In PSI mode the text
        /// is returned unchanged. Any other unit is treated as bar: the text is parsed with the
        /// current culture, converted, and written back with the invariant culture. Text that fails
        /// to parse gives an empty string.
        /// </summary>
        private string ForceValueToPSI(string value)
        {
            if (Settings.TankUnit == SettingDefinitions.TankUnits.PSI)
            {
                return value;
            }

            if (float.TryParse(value, out var valueInNumberFormat))
            {
                return UnitConverter.ConvertTankUnitsToPSIFromSource(valueInNumberFormat, SettingDefinitions.TankUnits.Bar).ToString(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// The order matters: _pressureUnit and _tankProfileData are assigned before the helpers
        /// that read them, and the GameObject is activated last.
        /// </summary>
        public void DisplayTankData(TankProfileData tankProfileData, DiveLog diveLog)
        {
            DiveLogTankData diveLogTankData = tankProfileData.TankData[_tankIndex];
            _pressureUnit = UIStandards.ApplyUnitsColour(Settings.TankUnit.ToString());
            _tankProfileData = tankProfileData;
            _diveLog = diveLog;
            UpdateTitle(diveLogTankData);
            UpdateTransmitterInfo(diveLogTankData);
            PopulateGasPressures(diveLogTankData);
            PopulateGasMixesOptions(tankProfileData.GasProfiles);
            UpdateGasMixInfo(diveLogTankData);
            base.gameObject.SetActive(value: true);
        }

        private void UpdateTitle(DiveLogTankData tankData)
        {
            // The index is shown one-based, so tank 0 is labelled as tank 1.
            string tankTitle = string.Format(I2.Loc.ScriptLocalization.dive_details.f_tank_0, _tankIndex + 1);
            // The transmitter name is added in parentheses only when a transmitter exists and is
            // on; otherwise the title ends with a trailing space.
            string transmitterName = ((tankData.DiveTransmitter != null && tankData.DiveTransmitter.IsOn) ? ("(" + tankData.DiveTransmitter.Name + ")") : "");
            _title.text = tankTitle + " " + transmitterName;
        }

        private void UpdateTransmitterInfo(DiveLogTankData tankData)
        {
            string transmitterText = I2.Loc.ScriptLocalization.common.none;
            if (tankData.DiveTransmitter != null && tankData.DiveTransmitter.IsOn)
            {
                transmitterText = DiveLogByteUtil.GetDisplayableTankTitle(tankData.DiveTransmitter);
            }

            _transmitter.SetDetails(I2.Loc.ScriptLocalization.dive_details.transmitter, transmitterText);
        }

        private void PopulateGasPressures(DiveLogTankData tankData)
        {
            // Stored PSI strings are converted to the current tank unit and rounded to two
            // decimals, both for display and for the change check below.
            float pressure = GasUtil.ConvertPSIPressureStringToSettingsUnit(tankData.StartPressurePSI);
            pressure = (float)Math.Round(pressure, 2);

            _startPressureInput.SetLabelText(I2.Loc.ScriptLocalization.dive_details.start_pressure + " (" + _pressureUnit + ")");
            _startPressureInput.SetInputFieldText(GetDisplayablePressureText(pressure));

            float endPressure = (float)Math.Round(GasUtil.ConvertPSIPressureStringToSettingsUnit(tankData.EndPressurePSI), 2);

            _endPressureInput.SetLabelText(I2.Loc.ScriptLocalization.dive_details.end_pressure + " (" + _pressureUnit + ")");
            _endPressureInput.SetInputFieldText(GetDisplayablePressureText(endPressure));

            string pressureChangeText = I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;
            // A change is shown only when both values are non-negative and the start is not below
            // the end. For example, start 200 and end 50 show 150 with the unit, while start 50
            // and end 200 show the not-applicable text.
            if (pressure >= 0f && endPressure >= 0f && pressure >= endPressure)
            {
                pressureChangeText = Math.Round(pressure - endPressure, 2).ToString(CultureInfo.CurrentCulture) + " " + _pressureUnit;
            }

            _pressureChange.SetDetails(I2.Loc.ScriptLocalization.dive_details.pressure_change, pressureChangeText);
        }

        private string GetDisplayablePressureText(float pressure)
        {
            // The negated comparison makes NaN give an empty field, just as negative values do.
            if (!(pressure >= 0f))
            {
                return "";
            }

            return pressure.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Rebuilds the options as one entry per gas profile, in list order, so option positions
        /// match GasProfiles positions. Each entry is the circuit mode name, then the O2/He
        /// percentages, then the time range, e.g. the mode name followed by 32/0 (start - end).
        /// </summary>
        private void PopulateGasMixesOptions(System.Collections.Generic.List<DiveGasProfile> gasProfiles)
        {
            _gasMixDropdown.ClearOptions();
            System.Collections.Generic.List<string> options = new System.Collections.Generic.List<string>();
            for (int i = 0; i < gasProfiles.Count; i++)
            {
                string circuitModeName = DiveLogModeUtils.GetCircuitModeName(DiveLogModeUtils.GetDiveModeValueFromCircuitSetting(gasProfiles[i].CircuitMode, gasProfiles[i].CircuitSwitchType));
                string gasMixName = $"{circuitModeName} {gasProfiles[i].O2Percent}/{gasProfiles[i].HePercent}";
                string startTime = UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(gasProfiles[i].StartTimeInSeconds);
                string endTime = UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(gasProfiles[i].EndTimeInSeconds);
                string timeRange = $"{startTime} - {endTime}";
                options.Add(gasMixName + " (" + timeRange + ")");
            }

            _gasMixDropdown.AddOptions(options);
            // Selects the option by profileIndex, which relies on profileIndex matching the
            // profile's position in GasProfiles. SetValueWithoutNotify keeps this from firing the
            // change listener, which would otherwise save and redisplay again.
            _gasMixDropdown.SetValueWithoutNotify(_tankProfileData.TankData[_tankIndex].GasProfile.profileIndex);
        }

        private void UpdateGasMixInfo(DiveLogTankData tankData)
        {
            // The "#.0" format gives one decimal and drops a leading zero, so 12.34 shows as
            // "12.3" and 0 shows as ".0".
            string depth = UnitConverter.ConvertDepth(tankData.GasProfile.AverageDepthInMeters, 0, (int)Settings.LengthUnit).ToString("#.0");
            string lengthUnitString = UIStandards.ApplyUnitsColour(UnitFormatter.GetLengthUnitString((int)Settings.LengthUnit));
            _averageDepth.SetDetails(I2.Loc.ScriptLocalization.dive_details.average_depth, depth + " " + lengthUnitString);
            // SAC needs both pressures: a null or empty PSI string on either side shows not
            // applicable instead of calculating.
            if (tankData.StartPressurePSI.IsNullOrEmpty() || tankData.EndPressurePSI.IsNullOrEmpty())
            {
                _calculatedSac.SetDetails(I2.Loc.ScriptLocalization.dive_details.sac_calculated, I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation);
                return;
            }

            double sac = Math.Round(GasUtil.CalculateSacValueFromTankData(tankData), 2);
            string sacUnit = UIStandards.ApplyUnitsColour(SettingDefinitions.FriendlyTankUnit(Settings.TankUnit) + "/min");
            string sacText = sac.ToString(CultureInfo.CurrentCulture) + " " + sacUnit;
            // A negative calculated SAC is also shown as not applicable.
            if (sac < 0.0)
            {
                sacText = I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;
            }

            _calculatedSac.SetDetails(I2.Loc.ScriptLocalization.dive_details.sac_calculated, sacText);
        }

        /// <summary>
        /// Only deactivates the GameObject; DisplayTankData reactivates it.
        /// </summary>
        public void HidePanel()
        {
            base.gameObject.SetActive(value: false);
        }
    }
}
