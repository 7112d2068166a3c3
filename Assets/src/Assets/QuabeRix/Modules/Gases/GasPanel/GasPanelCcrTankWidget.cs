/*
 * Edits the start and end pressure of one CCR tank, chosen by index: 0 is the diluent and 1 is the
 * oxygen tank. Init stores the index and the save callback, binds the edit handlers and hides the
 * widget. DisplayTankData must run before any edit: it supplies the shared TankProfileData and
 * shows stored PSI values in the settings unit. Each edit writes the converted PSI string back
 * into that profile and passes the whole profile to the callback. The pressure change is shown
 * only when both pressures are known and start is not below end.
 */
using System;
using System.Globalization;

using Assets.Scripts.DiveLogs;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Assets.Scripts.QuabeRix.Modules.Gases.Util.Models;
using Assets.Scripts.UI.GUI.Mobile.Details;
using Assets.QuabeRix.Modules.OEMs.CCR;
using Assets.QuabeRix.TELBETEC.Common;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.Scripts;

using I2.Loc;


using TMPro;

using UnityEngine;
using UnityEngine.UI;

using DiveLogUtils = Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using GasUtil = Assets.Scripts.Utility.GasUtil;

namespace Assets.QuabeRix.Modules.Gases.GasPanel
{
    internal class GasPanelCcrTankWidget : MonoBehaviour
    {
        [SerializeField]
        private PanelToggle _panelToggle;

        [SerializeField]
        private TextMeshProUGUI _title;

        [SerializeField]
        private TELBETEC_InputField _startPressureInput;

        [SerializeField]
        private TELBETEC_InputField _endPressureInput;

        [SerializeField]
        private TELBETEC_DisplayField _pressureChange;

        private Action<TankProfileData> _saveTankDataAction;
        private TankProfileData _tankProfileData;

        /// <summary>
        /// Picks the entry in CcrTankData and the title. Values other than 0 or 1 leave the title
        /// text unchanged.
        /// </summary>
        private int _tankIndex;
        private string _pressureUnit;

        public void Init(int index, Action<TankProfileData> saveTankDataAction)
        {
            _tankIndex = index;
            _saveTankDataAction = saveTankDataAction;

            // The toggle is opened while the object is then deactivated, so when DisplayTankData
            // reactivates it the panel appears in its open state.
            _panelToggle.OpenPanel();
            BindDropdownsForChange();
            HidePanel();
        }

        private void BindDropdownsForChange()
        {
            _startPressureInput.BindEditFunction(value =>
            {
                // Edits write into the shared profile and save the whole profile each time; this
                // needs DisplayTankData to have set _tankProfileData first. The value is typed in the
                // settings unit and stored in PSI.
                _tankProfileData.CcrTankData[_tankIndex].StartPressurePSI = UnitConverter.ConvertUserGasInput_ToCultureInvariantPsiStringForStorage(value, Settings.TankUnit, CultureInfo.CurrentCulture);
                _saveTankDataAction?.Invoke(_tankProfileData);
            });
            _endPressureInput.BindEditFunction(value =>
            {
                _tankProfileData.CcrTankData[_tankIndex].EndPressurePSI = UnitConverter.ConvertUserGasInput_ToCultureInvariantPsiStringForStorage(value, Settings.TankUnit, CultureInfo.CurrentCulture);
                _saveTankDataAction?.Invoke(_tankProfileData);
            });
        }

        public void InitMobileFieldDragComponent(InputScrollViewHelper scrollViewHelper, CameraStack cameraStack)
        {
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollViewHelper, cameraStack, _startPressureInput.InputField);
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollViewHelper, cameraStack, _endPressureInput.InputField);
        }

        /// <summary>
        /// CcrTankData is indexed before the profile is stored, so the list must hold more than
        /// _tankIndex entries or this throws. The unit label is rebuilt on every call, so a changed
        /// tank unit shows on the next display.
        /// </summary>
        public void DisplayTankData(TankProfileData tankProfileData)
        {
            var tankData = tankProfileData.CcrTankData[_tankIndex];

            _pressureUnit = UIStandards.ApplyUnitsColour(Settings.TankUnit.ToString());
            _tankProfileData = tankProfileData;
            UpdateTitle();
            PopulateGasPressures(tankData);
            gameObject.SetActive(true);
        }

        private void UpdateTitle()
        {
            // Two separate checks rather than else-if; any other index keeps whatever title was
            // set before.
            if (_tankIndex == 0)
            {
                _title.text = CcrTankLabels.DiluentPressureName;
            }

            if (_tankIndex == 1)
            {
                _title.text = CcrTankLabels.O2PressureName;
            }
        }

        private void PopulateGasPressures(DiveLogTankData tankData)
        {
            float startPressureInSettingsUnit = GasUtil.ConvertPSIPressureStringToSettingsUnit(tankData.StartPressurePSI);
            // Rounded to two decimals for display, e.g. 206.8427 becomes 206.84; later edits
            // re-store whatever the user types, not this rounded value.
            startPressureInSettingsUnit = (float)Math.Round(startPressureInSettingsUnit, 2);
            _startPressureInput.SetLabelText(ScriptLocalization.dive_details.start_pressure + " (" + _pressureUnit + ")");
            _startPressureInput.SetInputFieldText(GetDisplayablePressureText(startPressureInSettingsUnit));

            float endPressureInSettingsUnit = GasUtil.ConvertPSIPressureStringToSettingsUnit(tankData.EndPressurePSI);
            endPressureInSettingsUnit = (float)Math.Round(endPressureInSettingsUnit, 2);
            _endPressureInput.SetLabelText(ScriptLocalization.dive_details.end_pressure + " (" + _pressureUnit + ")");
            _endPressureInput.SetInputFieldText(GetDisplayablePressureText(endPressureInSettingsUnit));

            string pressureChangeText = ScriptLocalization.dive_computer.not_applicable_abbreviation;
            // Negative values mean the pressure is unknown and show as N/A. For example, start 200
            // and end 50 gives "150" plus the unit, while start 50 and end 200 gives N/A.
            if (startPressureInSettingsUnit >= 0 && endPressureInSettingsUnit >= 0 && startPressureInSettingsUnit >= endPressureInSettingsUnit)
            {
                // The difference is rounded again because float subtraction can add digits beyond
                // the two kept on each input.
                pressureChangeText = Math.Round((startPressureInSettingsUnit - endPressureInSettingsUnit), 2).ToString() + " " + _pressureUnit;
            }
            _pressureChange.SetDetails(ScriptLocalization.dive_details.pressure_change, pressureChangeText);
        }

        private string GetDisplayablePressureText(float pressure)
        {
            // Only negative values become N/A; zero is shown as "0".
            return pressure >= 0 ? pressure.ToString() : ScriptLocalization.dive_computer.not_applicable_abbreviation;
        }

        public void HidePanel()
        {
            gameObject.SetActive(false);
        }
    }
}
