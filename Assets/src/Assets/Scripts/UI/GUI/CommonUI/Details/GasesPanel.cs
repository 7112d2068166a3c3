/*
 * Drives the dive-details gases section: four tank widgets, a SAC widget, open- and closed-circuit
 * gas lists and an editable gas notes field. InitDisplayPanel wires each widget's edit callbacks
 * to the shared _diveLogs list and hides the panel. DisplayDives then refills that list, builds a
 * GasesPanelModel from the first dive and pushes it to the widgets, or hides the panel when there
 * is nothing to show. Pressure edits go through ConvertPressureToStorage before reaching the logs.
 * SAC rows load raw dive records from the local cache for a log that has none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.PanelInterfaces;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.UI.GUI.CommonUI.Details.Gases;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.Modules.Units;
using Assets.QuabeRix.TELBETEC.Helpers;
using Castle.Core.Internal;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.UI.GUI.CommonUI.Details
{
    public partial class GasesPanel : MonoBehaviour, IWannaDisplayTheseDives, IWantTheCacheForTheseDives
    {
        #region Unity Inspector References
        
        /// <summary>
        /// _tank1 to _tank4 get Tanks[0] to Tanks[3] in DisplayModel and the callbacks for the
        /// Tank1 to Tank4 pressure nodes in InitializeTanks.
        /// </summary>
        [Header("Widgets")]
        [SerializeField]
        private TankPanelWidget _tank1;
        [SerializeField]
        private TankPanelWidget _tank2;
        [SerializeField]
        private TankPanelWidget _tank3;
        [SerializeField]
        private TankPanelWidget _tank4;
        [SerializeField]
        private SacWidget _sacWidget;
        
        [Header("Programmed Gases")]
        [SerializeField]
        private TextMeshProUGUI _ocGasInfoValuesText;
        [SerializeField]
        private TextMeshProUGUI _ccGasInfoValuesText;

        [Header("Notes")]
        [SerializeField]
        private TMP_InputField _gasNotesInputField;

        [Header("Disable Overlay")] 
        [SerializeField]
        private GameObject _disableOverlay;

        #endregion

        /// <summary>
        /// The same list instance is handed to every edit binding built in InitializeTanks and
        /// BindFields, so it is cleared and refilled in place rather than reassigned.
        /// </summary>
        private List<DiveLog.DataModel.DiveLog> _diveLogs = new List<DiveLog.DataModel.DiveLog>();
        /// <summary>
        /// Set through SetLocalCache; CreateSacModel reads it when a log has no records, so it must
        /// be set before SAC data is built for such a log.
        /// </summary>
        private ILocalCache _localCache;

        /// <summary>
        /// Must run before DisplayDives: it registers the pressure and notes bindings and the SAC
        /// dropdown listener, then keeps the panel hidden until dives arrive.
        /// </summary>
        public void InitDisplayPanel()
        {
            InitializeTanks();
            
            BindFields();
            
            HideDisplay();
        }
        
        /// <summary>
        /// Each callback is built from the shared log list, a selector for that tank's start or end
        /// pressure node and ConvertPressureToStorage as the value converter; each widget receives
        /// its own tank's pair.
        /// </summary>
        private void InitializeTanks()
        {
            var onTank1StartPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
               logDetails => logDetails.DiveLogDetails.Tank1PressureStart,
               ConvertPressureToStorage);

           var onTank1EndPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
               logDetails => logDetails.DiveLogDetails.Tank1PressureEnd,
               ConvertPressureToStorage);
           
           _tank1.Initialize(onTank1StartPressureUpdate, onTank1EndPressureUpdate);
            
            var onTank2StartPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
               logDetails => logDetails.DiveLogDetails.Tank2PressureStart,
               ConvertPressureToStorage);

           var onTank2EndPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
               logDetails => logDetails.DiveLogDetails.Tank2PressureEnd,
               ConvertPressureToStorage);

           _tank2.Initialize(onTank2StartPressureUpdate, onTank2EndPressureUpdate);

            var onTank3StartPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
                logDetails => logDetails.DiveLogDetails.Tank3PressureStart,
                ConvertPressureToStorage);

            var onTank3EndPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
               logDetails => logDetails.DiveLogDetails.Tank3PressureEnd,
               ConvertPressureToStorage);

            _tank3.Initialize(onTank3StartPressureUpdate, onTank3EndPressureUpdate);

            var onTank4StartPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
                logDetails => logDetails.DiveLogDetails.Tank4PressureStart,
                ConvertPressureToStorage);

            var onTank4EndPressureUpdate = DiveDetailsXMLNodeUtil.GetCustomNodeEditBindingAction(_diveLogs,
               logDetails => logDetails.DiveLogDetails.Tank4PressureEnd,
               ConvertPressureToStorage);

            _tank4.Initialize(onTank4StartPressureUpdate, onTank4EndPressureUpdate);
        }

        /// <summary>
        /// Passes the user's text with the tank unit from Settings and the current culture to the
        /// converter, producing the culture-invariant psi string written to the pressure node.
        /// </summary>
        private string ConvertPressureToStorage(string value)
        {
            return UnitConverter.ConvertUserGasInput_ToCultureInvariantPsiStringForStorage(value, Settings.TankUnit, CultureInfo.CurrentCulture);
        }
        
        /// <summary>
        /// _sacWidget.Initialize is called here so its dropdown listener is registered once, before
        /// any DisplayModel call.
        /// </summary>
        private void BindFields()
        {
            DiveDetailsUIHelper.AddAutoSaveTimerForOnValueChanged(_gasNotesInputField);
            DiveDetailsUIHelper.AddOnValidateInputActionsTo(_gasNotesInputField);
            _sacWidget.Initialize();
            
            DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode(_gasNotesInputField, _diveLogs, log => log.DiveLogDetails.GasNotes);
        }

        /// <summary>
        /// Gives the notes field and all eight pressure fields drag handling inside the nearest
        /// parent scroll view; does nothing if either that scroll view or a CameraStack cannot be
        /// found.
        /// </summary>
        private void InitMobileScrollAdaptation()
        {
            var scrollViewHelper = ScrollViewInputFieldUtils.FindClosestParentInputScrollView(gameObject);
            CameraStack cameraStack = FindObjectOfType<CameraStack>();

            if (scrollViewHelper == null || cameraStack == null)
            {
                return;
            }
            
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollViewHelper, cameraStack, _gasNotesInputField);
        
            _tank1.SetMobileScrollFix(scrollViewHelper, cameraStack);
            _tank2.SetMobileScrollFix(scrollViewHelper, cameraStack);
            _tank3.SetMobileScrollFix(scrollViewHelper, cameraStack);
            _tank4.SetMobileScrollFix(scrollViewHelper, cameraStack);
        }

        public void SetLocalCache(ILocalCache cache)
        {
            _localCache = cache;
        }
        
        /// <summary>
        /// Only the first log and the first sample list are displayed. The panel is hidden when no
        /// logs are given, when the first log is null or when its samples are empty. _diveLogs is
        /// cleared first, so after an empty call the bindings see no logs from the previous
        /// selection.
        /// </summary>
        public void DisplayDives(List<DiveLog.DataModel.DiveLog> diveLogList, List<List<DiveLogSample>> diveLogRecordList)
        {
            _diveLogs.Clear();
            if (diveLogList.IsNullOrEmpty())
            { 
                HideDisplay();
                return;
            }

            _diveLogs.AddRange(diveLogList);
            DiveLog.DataModel.DiveLog diveLog = diveLogList.First();
            List<DiveLogSample> diveLogRecords = diveLogRecordList.First();
            
            if (diveLog == null || diveLogRecords.IsNullOrEmpty())
            {
                HideDisplay();
                return;
            }

            GasesPanelModel data = GetGasPanelDataModel(diveLog, diveLogRecords);
            DisplayModel(data);
        }

        /// <summary>
        /// Builds the tank rows in order Tank 1 to Tank 4, the order DisplayModel hands them to
        /// _tank1 to _tank4. tankPressureData needs at least four entries, with index i serving
        /// tank i+1. Each pressure comes from DecideBetweenDetailsAndComputerPressureString, given
        /// the stored details value and the computer-derived text.
        /// </summary>
        private TankModel[] GetTankArray(DiveLog.DataModel.DiveLog diveLog, TankPressureModel[] tankPressureData)
        {
            TankModel tank1Model = new TankModel()
            {
                Name = DiveLogUtil.GetTankTitleText(ScriptLocalization.dive_details.tank_1, diveLog.DiveLogHeader.AI_T1_Name, diveLog.DiveLogHeader.AI_T1_On),
                SerialNumberString = DiveLogDisplayFieldFormatter.GetT1AiSerialNumber(diveLog),
                StartPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank1PressureStart.Value, tankPressureData[0].startPressureText),
                EndPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank1PressureEnd.Value, tankPressureData[0].endPressureText),
                DiveId = diveLog.DiveID
            };
            
            TankModel tank2Model = new TankModel()
            {
                Name = DiveLogUtil.GetTankTitleText(ScriptLocalization.dive_details.tank_2, diveLog.DiveLogHeader.AI_T2_Name, diveLog.DiveLogHeader.AI_T2_On),
                SerialNumberString = DiveLogDisplayFieldFormatter.GetT2AiSerialNumber(diveLog),
                StartPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank2PressureStart.Value, tankPressureData[1].startPressureText),
                EndPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank2PressureEnd.Value, tankPressureData[1].endPressureText),
                DiveId = diveLog.DiveID
            };

            TankModel tank3Model = new TankModel()
            {
                Name = DiveLogUtil.GetTankTitleText(ScriptLocalization.dive_details.tank_3, diveLog.DiveLogHeader.AI_T3_Name, diveLog.DiveLogHeader.AI_T3_On),
                SerialNumberString = DiveLogDisplayFieldFormatter.GetT3AiSerialNumber(diveLog),
                StartPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank3PressureStart.Value, tankPressureData[2].startPressureText),
                EndPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank3PressureEnd.Value, tankPressureData[2].endPressureText),
                DiveId = diveLog.DiveID
            };

            TankModel tank4Model = new TankModel()
            {
                Name = DiveLogUtil.GetTankTitleText(ScriptLocalization.dive_details.tank_4, diveLog.DiveLogHeader.AI_T4_Name, diveLog.DiveLogHeader.AI_T4_On),
                SerialNumberString = DiveLogDisplayFieldFormatter.GetT4AiSerialNumber(diveLog),
                StartPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank4PressureStart.Value, tankPressureData[3].startPressureText),
                EndPressureInSettingsUnits = DiveLogDisplayFieldFormatter.DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank4PressureEnd.Value, tankPressureData[3].endPressureText),
                DiveId = diveLog.DiveID
            };

            return new TankModel[] {tank1Model, tank2Model, tank3Model, tank4Model};
        }
        
        /// <summary>
        /// Returns four SAC models in tank order. Each call passes the footer's GTR mode alongside
        /// that tank's GasTankReference value, so at most one tank can count as computer recorded.
        /// It also passes the psi values and the user-entered details strings.
        /// </summary>
        private List<SacModel> GetSingleDiveSacData(DiveLog.DataModel.DiveLog diveLog, TankPressureModel[] tankPressureData)
        {
            List<SacModel> sacList = new List<SacModel>();

            SacModel sacModel = CreateSacModel(
                diveLog, 
                "T1", 
                diveLog.DiveLogHeader.AI_T1_Name, 
                diveLog.DiveLogHeader.AI_T1_On, 
                diveLog.DiveLogFooter.GTR_Mode, 
                (int)GasTankReference.Tank1, 
                tankPressureData[0].startPressurePsi, 
                tankPressureData[0].endPressurePsi,
                diveLog.DiveLogDetails.Tank1PressureStart.Value,
                diveLog.DiveLogDetails.Tank1PressureEnd.Value
            );
            sacList.Add(sacModel);
            
            sacModel = CreateSacModel(
                diveLog, 
                "T2", 
                diveLog.DiveLogHeader.AI_T2_Name, 
                diveLog.DiveLogHeader.AI_T2_On, 
                diveLog.DiveLogFooter.GTR_Mode, 
                (int)GasTankReference.Tank2, 
                tankPressureData[1].startPressurePsi, 
                tankPressureData[1].endPressurePsi,
                diveLog.DiveLogDetails.Tank2PressureStart.Value,
                diveLog.DiveLogDetails.Tank2PressureEnd.Value
            );
            sacList.Add(sacModel);
            
            sacModel = CreateSacModel(
                diveLog, 
                "T3", 
                diveLog.DiveLogHeader.AI_T3_Name, 
                diveLog.DiveLogHeader.AI_T3_On, 
                diveLog.DiveLogFooter.GTR_Mode, 
                (int)GasTankReference.Tank3, 
                tankPressureData[2].startPressurePsi, 
                tankPressureData[2].endPressurePsi,
                diveLog.DiveLogDetails.Tank3PressureStart.Value,
                diveLog.DiveLogDetails.Tank3PressureEnd.Value
            );
            sacList.Add(sacModel);
            
            sacModel = CreateSacModel(
                diveLog, 
                "T4", 
                diveLog.DiveLogHeader.AI_T4_Name, 
                diveLog.DiveLogHeader.AI_T4_On, 
                diveLog.DiveLogFooter.GTR_Mode, 
                (int)GasTankReference.Tank4, 
                tankPressureData[3].startPressurePsi, 
                tankPressureData[3].endPressurePsi,
                diveLog.DiveLogDetails.Tank4PressureStart.Value,
                diveLog.DiveLogDetails.Tank4PressureEnd.Value
            );
            sacList.Add(sacModel);
            
            return sacList;
        }

        /// <summary>
        /// The default title such as 'T1' goes to GetTankTitleText with the tank name and on flag.
        /// The recorded flag decides both the rate string and the label SacWidget shows.
        /// </summary>
        private SacModel CreateSacModel(DiveLog.DataModel.DiveLog diveLog, string title, string tankName, bool isTankOn, int gtrMode, int gtrTank, int startPressurePsi, int endPressurePsi, string detailsTankPressureStart, string detailsTankPressureEnd)
        {
            title = DiveLogUtil.GetTankTitleText(title, tankName, isTankOn);
            bool isComputerRecordedSac = IsComputerRecorded(gtrMode, gtrTank, detailsTankPressureStart, detailsTankPressureEnd);

            // The first tank handled for a log without records fills diveLog.DiveLogRecords from
            // the cache, which modifies the log itself; the remaining tanks of that log then reuse
            // those records.
            if (diveLog.DiveLogRecords == null || !diveLog.DiveLogRecords.Any())
            {
                diveLog.DiveLogRecords = _localCache.GetRawDiveLogRecords(diveLog.DiveID);
            }
            
            string sacRate = DiveLogDisplayFieldFormatter.GetSacRateString(
                isComputerRecordedSac,
                startPressurePsi, 
                endPressurePsi, 
                detailsTankPressureStart,
                detailsTankPressureEnd,
                diveLog
            );

            return new SacModel
            {
                Title = title,
                AverageSacRateString = sacRate,	
                IsComputerRecorded = isComputerRecordedSac,
                TankIsOn = isTankOn,
            };
        }

        /// <summary>
        /// Determines if a computer recorded SAC. This is defined by whether the FS was equal to the pressure group tank
        /// and if the details are empty - if the value was valid they would be user-entered details.
        /// </summary>
        private static bool IsComputerRecorded(int gtrMode, int gtrTank, string detailsTankPressureStart, string detailsTankPressureEnd)
        {
            // True only when gtrMode selects this tank and both details strings are null or empty.
            // E.g. with gtrMode equal to (int)GasTankReference.Tank2 and empty details, T2 gives
            // true and T1 false. Typing any start or end pressure for T2 makes T2 false too.
            bool compAndPressureGroupTanksAreEqual = gtrMode == gtrTank;
            bool userInputDetailsAreNonEmpty = !string.IsNullOrEmpty(detailsTankPressureStart) || !string.IsNullOrEmpty(detailsTankPressureEnd);
            
            return compAndPressureGroupTanksAreEqual && !userInputDetailsAreNonEmpty;
        }

        /// <summary>
        /// Parses both strings as invariant floats and returns start minus end rounded to two
        /// decimals, e.g. '3000' and '750.25' give 2249.75. It returns -1 when either string fails
        /// to parse, including text with a thousands separator such as '3,000', which
        /// NumberStyles.Float rejects. Negative results fall in the range TankPanelWidget shows as
        /// not applicable.
        /// </summary>
        private float GetChangeInPressure(string startPressureString, string endPressureString)
        {
            if (!float.TryParse(startPressureString, NumberStyles.Float, CultureInfo.InvariantCulture, out float startPressure))
            {
                return -1;
            }
            
            if (!float.TryParse(endPressureString, NumberStyles.Float, CultureInfo.InvariantCulture, out float endPressure))
            {
                return -1;
            }

            return (float)Math.Round(startPressure - endPressure, 2);
        }
        
        /// <summary>
        /// Tanks must hold at least four entries.
        /// </summary>
        private void DisplayModel(GasesPanelModel data)
        {
            DiveDetailsUIHelper.SetInteractables(true, _gasNotesInputField);
            
            DiveDetailsUIHelper.UpdateUnattendedInputField(_gasNotesInputField, data.GasNotes);
            
            // Gases are listed one per line and coloured as values; an empty list gives empty
            // text.
            _ocGasInfoValuesText.text = UIStandards.ApplyValueColour(string.Join("\n", data.OcGases));
            _ccGasInfoValuesText.text = UIStandards.ApplyValueColour(string.Join("\n", data.CcGases));

            _tank1.DisplayModel(data.Tanks[0]);
            _tank2.DisplayModel(data.Tanks[1]);
            _tank3.DisplayModel(data.Tanks[2]);
            _tank4.DisplayModel(data.Tanks[3]);
            _sacWidget.DisplayModel(data.SacModels);
            
            // The overlay is optional; when assigned, it covers the panel while it is hidden and
            // is removed here.
            if (_disableOverlay != null)
            {
                _disableOverlay.SetActive(false);
            }
        }
        
        /// <summary>
        /// Used at init and whenever DisplayDives finds no usable dive; turns off editing of every
        /// tank field and the notes, and shows the overlay if one is assigned.
        /// </summary>
        public void HideDisplay()
        {
            _tank1.Disable();
            _tank2.Disable();
            _tank3.Disable();
            _tank4.Disable();
            
            DiveDetailsUIHelper.SetInteractables(false, _gasNotesInputField);
            
            if (_disableOverlay != null)
            {
                _disableOverlay.SetActive(true);
            }
        }
    }
}
