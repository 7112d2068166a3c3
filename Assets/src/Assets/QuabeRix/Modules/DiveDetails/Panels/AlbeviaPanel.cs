using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.PanelInterfaces;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.TELBETEC.Helpers;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;
using I2.Loc;
using CalraTo;
using static CalraTo.SettingDefinitions;
using TMPro;
using UnityEngine;

namespace Assets.QuabeRix.Modules.DiveDetails.Panels
{
    /// <summary>
    /// Shows buoyancy and gas details for the first of the given dives, behind an overlay that
    /// stays up until at least one of them is an Albevia dive.
    /// </summary>
    public class AlbeviaPanel : MonoBehaviour, IWannaDisplayTheseDives
    {
        [Header("Sections")]
        [SerializeField]
        DetailsComputerPanelSection _buoyancySection;

        [SerializeField]
        DetailsComputerPanelSection _gasSection;

        [Header("Other")]
        [SerializeField]
        GameObject _exportedContainer;

        [SerializeField]
        TMP_InputField _notesInputField;

        [SerializeField]
        GameObject _disableOverlay;

        List<DiveLog> _diveLogs = new List<DiveLog>();


        public void InitDisplayPanel()
        {
            DiveDetailsUIHelper.AddOnValidateInputActionsTo(_notesInputField);
            DiveDetailsUIHelper.AddAutoSaveTimerForOnValueChanged(_notesInputField);
            // The notes field reads and writes the Albevia notes node of whichever logs are in
            // _diveLogs, so that list must be refilled before the field is edited.
            DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode(
                _notesInputField,
                _diveLogs,
                log => { return log.DiveLogDetails.AlbeviaNotes; }
            );

            HideDisplay();
            SetSectionLabels();
            // Relabels both sections whenever the display language changes, since the titles are
            // read from localization at call time.
            Settings.displayLanguageChanged += SetSectionLabels;
        }

        void InitMobileScrollAdaptation()
        {
            InputScrollViewHelper scrollView = ScrollViewInputFieldUtils.FindClosestParentInputScrollView(
                gameObject
            );
            CameraStack cameraStack = FindObjectOfType<CameraStack>();

            if (scrollView == null || cameraStack == null)
            {
                return;
            }

            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollView, cameraStack,
                _notesInputField);
        }


        void SetSectionLabels()
        {
            // Buoyancy
            string[] buoyancyTitles = new string[5]
            {
                ScriptLocalization.dive_details.body_weight,
                ScriptLocalization.dive_details.additional_weight,
                ScriptLocalization.dive_details.suit_buoyancy,
                ScriptLocalization.dive_details.buoyancy_average,
                ScriptLocalization.dive_details.buoyancy_range
            };
            // The five titles must stay in the same order as the five values built in
            // SetBuoyancyValues.
            _buoyancySection.SetSectionLabels(ScriptLocalization.dive_details.buoyancy, buoyancyTitles);

            // Gas
            string[] gasTitles = new string[4]
            {
                ScriptLocalization.dive_details.tank_size,
                ScriptLocalization.dive_details.workload_average,
                ScriptLocalization.dive_details.workload_range,
                ScriptLocalization.dive_details.max_pressure
            };
            // The four titles must stay in the same order as the four values built in
            // SetGasValues.
            _gasSection.SetSectionLabels(ScriptLocalization.dive_details.gas, gasTitles);
        }

        public void DisplayDives(List<DiveLog> diveLogList)
        {
            // Clearing first means an empty or null selection leaves no stale logs bound to the
            // notes field.
            _diveLogs.Clear();
            HideDisplay();

            if (diveLogList.IsNullOrEmpty())
            {
                return;
            }

            // All selected logs are kept, even non-Albevia ones, so the notes binding covers the
            // whole selection.
            _diveLogs.AddRange(diveLogList);

            // If all of the dives selected are not albevia dives then there is nothing to display here...
            if (diveLogList.Where(log => DiveLogModeUtils.IsAlbeviaDive(log)).Count() <= 0)
            {
                HideDisplay();
                return;
            }

            // Only the first log is shown, even if it is not itself the Albevia dive when several
            // are selected.
            DiveLog diveLog = diveLogList.First();
            SetBuoyancyValues(diveLog);
            SetGasValues(diveLog);
            DiveDetailsUIHelper.UpdateUnattendedInputField(
                _notesInputField,
                diveLog.DiveLogDetails.AlbeviaNotes.Value
            );

            // hide the overlay since we have the requested albevia details.
            if (_disableOverlay != null)
            {
                _disableOverlay.SetActive(false);
            }
        }

        void SetBuoyancyValues(DiveLog diveLog)
        {
            bool isMetric = Settings.WeightUnit == LengthUnits.METRIC;
            // The same weight unit string is used for every buoyancy row; the per-unit rows append
            // a coloured "F".
            string unitsKg = UIStandards.ApplyUnitsColour(UnitFormatter.GetWeightUnitString((int)Settings.WeightUnit));
            string unitsPerKg = UIStandards.ApplyUnitsColour(UnitFormatter.GetWeightUnitString((int)Settings.WeightUnit))
            + " "
            + UIStandards.ApplyUnitsColour("F");

            // Buoyancy
            float averageBuoyancy = AlbeviaUtil.GetAdjustedBuoyancyInKg(
                diveLog.InterpretedLogData.AlbeviaAverageBuoyancy, diveLog
            );
            // Stored buoyancy is in kilograms and is converted to pounds only for non-metric
            // display.
            float localAverageBuoyancy = isMetric ? averageBuoyancy : UnitConverter.KgToPounds(averageBuoyancy);

            float minBuoyancy = AlbeviaUtil.GetAdjustedBuoyancyInKg(diveLog.InterpretedLogData.AlbeviaMinBuoyancy, diveLog);
            float localMinBuoyancy = isMetric ? minBuoyancy : UnitConverter.KgToPounds(minBuoyancy);

            float maxBuoyancy = AlbeviaUtil.GetAdjustedBuoyancyInKg(diveLog.InterpretedLogData.AlbeviaMaxBuoyancy, diveLog);
            float localmaxBuoyancy = isMetric ? maxBuoyancy : UnitConverter.KgToPounds(maxBuoyancy);

            // When we save these values...we convert the variation to kg's.
            // if we are not using metrics we want to convert back to lbs
            float localSuitBuoyancy = isMetric ?
            diveLog.DiveLogHeader.AlbeviaExposureSuitBuoyancy
            : UnitConverter.KgToPounds(diveLog.DiveLogHeader.AlbeviaExposureSuitBuoyancy);

            // Weights
            // When we save these values...we convert the variation to kg's.
            // if we are not using metrics we want to convert back to lbs
            float localBodyWeight = isMetric ?
            diveLog.DiveLogHeader.AlbeviaBodyWeight
            : UnitConverter.KgToPounds(diveLog.DiveLogHeader.AlbeviaBodyWeight);

            // When we save these values...we convert the variation to kg's.
            // if we are not using metrics we want to convert back to lbs
            float localAdditionalWeight = isMetric ?
            diveLog.DiveLogHeader.AlbeviaAdditionalWeight
            : UnitConverter.KgToPounds(diveLog.DiveLogHeader.AlbeviaAdditionalWeight);

            // Assemble the section
            string[] buoyancyValues = new string[5]
            {
                 string.Format("{0} {1}",localBodyWeight, unitsKg),
                 string.Format("{0} {1}",localAdditionalWeight, unitsKg),
                 string.Format("{0} {1}",localSuitBuoyancy, unitsPerKg),
                 string.Format("{0} {1}",System.Math.Round(localAverageBuoyancy, 2), unitsPerKg),
                 string.Format("{0} {1} - {2} {3}",System.Math.Round(localMinBuoyancy, 2), unitsPerKg, System.Math.Round(localmaxBuoyancy, 2), unitsPerKg)
            };
            _buoyancySection.SetSectionValues(buoyancyValues);
        }

        public void SetGasValues(DiveLog diveLog)
        {
            string units = UIStandards.ApplyUnitsColour(
                UnitFormatter.GetVolumeUnitString((int)Settings.VolumeUnit)
            );

            string flowUnits =
            UIStandards.ApplyUnitsColour(
                UnitFormatter.GetVolumeFlowUnitString((int)Settings.VolumeUnit)
            );


            // Gas
            float localTankSize = diveLog.DiveLogHeader.AlbeviaTankSize;
            float localRMV = AlbeviaUtil.GetInterpretedRMVValue(diveLog.DiveLogFooter.AlbeviaDiveAverageRMV);
            float localMinRmv = diveLog.InterpretedLogData.AlbeviaMinRMV;
            float localMaxRmv = diveLog.InterpretedLogData.AlbeviaMaxRMV;

            // Tank size and average flow are rounded after conversion; min and max are rounded
            // when formatted, so all show two places.
            if (Settings.VolumeUnit == LengthUnits.IMPERIAL)
            {
                localTankSize = (float)System.Math.Round(UnitConverter.LitersToCuft(localTankSize), 2);
                localRMV = (float)System.Math.Round(UnitConverter.LitersToCuft(localRMV), 2);
                localMinRmv = UnitConverter.LitersToCuft(localMinRmv);
                localMaxRmv = UnitConverter.LitersToCuft(localMaxRmv);
            }

            // Assemble the section
            string[] gasValues = new string[4]
            {
                string.Format("{0} {1}",localTankSize, units),
                string.Format("{0} {1}",localRMV, flowUnits),
                string.Format("{0} {1} - {2} {3}", System.Math.Round(localMinRmv, 2), flowUnits, System.Math.Round(localMaxRmv, 2), flowUnits),
                 string.Format("{0} {1}",UnitConverter.ConvertTankUnits(diveLog.InterpretedLogData.AlbeviaMaxPressure, Settings.TankUnit), UIStandards.ApplyUnitsColour(FriendlyTankUnit(Settings.TankUnit))),
            };
            _gasSection.SetSectionValues(gasValues);
        }

        /// <summary>
        /// Hiding only raises the overlay; the section values underneath are left as they were.
        /// </summary>
        public void HideDisplay()
        {
            if (_disableOverlay != null)
            {
                _disableOverlay.SetActive(true);
            }
        }
    }
}
