/*
 * Drives the gases panel. It fills GasesPanelView with data for the selected dive and turns the
 * view's edit callbacks into writes on the XML nodes of the selected dives in the local cache.
 * Initialize must run first. It stores the cache and the selection, subscribes ReloadDisplay to
 * cache invalidation, settings, language and selection changes, and hands the view nine edit
 * actions. Each tank action converts the typed text to a PSI string before a shared per-dive loop
 * applies it. The tank and SAC helpers build models for four tanks from the dive log and per-tank
 * pressure data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.Sonar;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using I2.Loc;
using UnityEngine;
using static Assets.Scripts.Utility.DiveLogDisplayFieldFormatter;
using static Assets.Scripts.UI.GUI.CommonUI.Details.DetailsUiHelper;

namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    [RequireComponent(typeof(GasesPanelView))]
    public partial class GasesPanelController: MonoBehaviour
    {
        /// <summary>
        /// Assigned in the Inspector. RequireComponent makes sure a GasesPanelView exists on the
        /// same GameObject, but it does not fill this field.
        /// </summary>
        public GasesPanelView GasesPanelView;
        private ILocalCache _localCache;
        private SelectionState _selectionState;

        /// <summary>
        /// Call this once per controller. Every call adds another set of handlers, and the lambda
        /// subscriptions cannot be removed by reference.
        /// </summary>
        public void Initialize(ILocalCache localCache, SelectionState selectionState){
            _localCache = localCache;
            _selectionState = selectionState;

            _localCache.Invalidated += (s, e) => ReloadDisplay();
            Settings.SettingsChanged += ReloadDisplay;
            Settings.displayLanguageChanged += ReloadDisplay;
            _selectionState.OnDivesSelected += (list) => ReloadDisplay();

            // The argument order must match GasesPanelView.Initialize: four start-pressure
            // actions, then four end-pressure actions, then the notes action. Swapping two of them
            // would write a start pressure into an end node.
            GasesPanelView.Initialize(
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank1PressureStart)),
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank2PressureStart)),
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank3PressureStart)),
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank4PressureStart)),
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank1PressureEnd)),
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank2PressureEnd)),
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank3PressureEnd)),
                GenerateOnEditedActionForTank(_localCache, _selectionState, (log => log.DiveLogDetails.Tank4PressureEnd)),
                GenerateOnEditedActionForXmlNode(_localCache, _selectionState, (log => log.DiveLogDetails.GasNotes))
                );
        }

        /// <summary>
        /// The adjustment ignores the dive log and its records. It only converts the typed text
        /// into the stored PSI string, using Settings.TankUnit as read at edit time and the current
        /// culture. An empty conversion result leaves the node unchanged.
        /// </summary>
        private Action<string> GenerateOnEditedActionForTank(ILocalCache localCache, SelectionState selectionState, Func<DiveLog.DataModel.DiveLog, XMLNode> getXmlNodeAction)
        {
            return GenerateOnEditedActionForXmlNodeWithAdjustment(localCache, selectionState, getXmlNodeAction, (diveLog, diveLogRecords, editedValue) =>
            {
                return UnitConverter.ConvertUserGasInput_ToCultureInvariantPsiStringForStorage(editedValue, Settings.TankUnit, 
                    CultureInfo.CurrentCulture);
            });
        }

        /// <summary>
        /// Fill in the blanks, for the equivalent PSI, if possible using the gas display units. IE If the edited value is in Bar then we should fill in the equivalent PSI
        /// </summary>
        private Action<string> GenerateOnEditedActionForXmlNodeWithAdjustment(ILocalCache localCache, SelectionState selectionState, Func<DiveLog.DataModel.DiveLog, XMLNode> getXmlNodeAction, Func<DiveLog.DataModel.DiveLog, List<DiveLogRecord>, string, string> getAdjustedValueFunc)
        {
            // The returned action applies one edited value to every selected dive. For each dive
            // it fetches the dive log and its displayable records from the cache.
            return (editedValue) =>
            {
                foreach (var diveId in selectionState.SelectedDives)
                {
                    var diveLog = _localCache.GetDiveLog(diveId);
                    var diveLogRecords = _localCache.GetDisplayableDiveLogRecords(diveId);
                    // The selector picks which details node is edited, for example
                    // Tank2PressureEnd, so this one loop serves all nine fields.
                    var targetNode = getXmlNodeAction(diveLog);

                    //if they clear the field, do it straight away
                    if (string.IsNullOrEmpty(editedValue))
                    {
                        // An empty edit skips the adjustment entirely. The node is cleared,
                        // stamped and saved straight to the cache, and the loop moves on to the
                        // next dive.
                        targetNode.Value = string.Empty;
                        targetNode.UpdateTimestamp();

                        localCache.UpdateDiveLogDetails(diveLog.DiveLogDetails);
                        continue;
                    }

                    var adjustedValue = getAdjustedValueFunc(diveLog, diveLogRecords, editedValue);
                    if (string.IsNullOrEmpty(adjustedValue))
                    {
                        // An empty adjusted value counts as rejected input, and the node keeps its
                        // old value. Only when handling the first selected dive is the display
                        // reloaded, which puts the stored value back in place of the rejected
                        // text.
                        if (_selectionState.SelectedDives[0] == diveId)
                            ReloadDisplay();

                        continue;
                    }

                    UpdateXmlNode(localCache, diveLog, targetNode, adjustedValue);
                }
            };
        }

        private void ReloadDisplay()
        {
            // Only zero or one selected dive has a case. With two or more, nothing runs and the
            // panel keeps what it last showed. Every subscription made in Initialize lands here.
            switch (_selectionState.SelectedDives.Count)
            {
                case 0:
                    GasesPanelView.Disable();
                    break;
                case 1:
                    DisplaySingleDive(
                        _localCache.GetDiveLog(_selectionState.SelectedDives[0]),
                        _localCache.GetDisplayableDiveLogRecords(_selectionState.SelectedDives[0]));
                    break;
            }
        }

        #region Tank and SAC related Methods
        /// <summary>
        /// Builds the four TankModels in a fixed order, pairing details nodes Tank1 to Tank4 with
        /// tankPressureData[0] to [3]. The array must hold at least four entries, or indexing
        /// throws. Each pressure string comes from DecideBetweenDetailsAndComputerPressureString,
        /// given the manually entered details value and the computer's pressure text. Each name
        /// combines the localized tank title with the header's tank name and on flag.
        /// </summary>
        private TankModel[] GetTankArray(DiveLog.DataModel.DiveLog diveLog,
            TankPressureModel[] tankPressureData)
        {
            var t1 = new TankModel
            {
                Name = 
                    FileFormats.Import.DiveLogParser.Utility.DiveLogUtil.GetTankTitleText(ScriptLocalization.dive_details.tank_1, 
                        diveLog.DiveLogHeader.AI_T1_Name, diveLog.DiveLogHeader.AI_T1_On),
                    
                SerialNumberString = GetT1AiSerialNumber(diveLog),
                StartPressureInSettingsUnits =
                    DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank1PressureStart.Value,
                        tankPressureData[0].startPressureText),
                EndPressureInSettingsUnits = DecideBetweenDetailsAndComputerPressureString(
                    diveLog.DiveLogDetails.Tank1PressureEnd.Value, tankPressureData[0].endPressureText),
                DiveId = diveLog.DiveID
            };
            var t2 = new TankModel
            {
                Name =
                    FileFormats.Import.DiveLogParser.Utility.DiveLogUtil.GetTankTitleText(
                        ScriptLocalization.dive_details.tank_2, diveLog.DiveLogHeader.AI_T2_Name,
                        diveLog.DiveLogHeader.AI_T2_On),
                SerialNumberString = GetT2AiSerialNumber(diveLog),
                StartPressureInSettingsUnits =
                    DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank2PressureStart.Value,
                        tankPressureData[1].startPressureText),
                EndPressureInSettingsUnits = DecideBetweenDetailsAndComputerPressureString(
                    diveLog.DiveLogDetails.Tank2PressureEnd.Value, tankPressureData[1].endPressureText),
                DiveId = diveLog.DiveID
            };
            var t3 = new TankModel
            {
                Name =
                    FileFormats.Import.DiveLogParser.Utility.DiveLogUtil.GetTankTitleText(ScriptLocalization.dive_details.tank_3,
                        diveLog.DiveLogHeader.AI_T3_Name, diveLog.DiveLogHeader.AI_T3_On),
                SerialNumberString = GetT3AiSerialNumber(diveLog),
                StartPressureInSettingsUnits =
                    DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank3PressureStart.Value,
                        tankPressureData[2].startPressureText),
                EndPressureInSettingsUnits = DecideBetweenDetailsAndComputerPressureString(
                    diveLog.DiveLogDetails.Tank3PressureEnd.Value, tankPressureData[2].endPressureText),
                DiveId = diveLog.DiveID
            };
            var t4 = new TankModel
            {
                Name =
                    FileFormats.Import.DiveLogParser.Utility.DiveLogUtil.GetTankTitleText(ScriptLocalization.dive_details.tank_4,
                        diveLog.DiveLogHeader.AI_T4_Name, diveLog.DiveLogHeader.AI_T4_On),
                SerialNumberString = GetT4AiSerialNumber(diveLog),
                StartPressureInSettingsUnits =
                    DecideBetweenDetailsAndComputerPressureString(diveLog.DiveLogDetails.Tank4PressureStart.Value,
                        tankPressureData[3].startPressureText),
                EndPressureInSettingsUnits = DecideBetweenDetailsAndComputerPressureString(
                    diveLog.DiveLogDetails.Tank4PressureEnd.Value, tankPressureData[3].endPressureText),
                DiveId = diveLog.DiveID
            };

            return new[]
            {
                t1, t2, t3, t4
            };
        }

        /// <summary>
        /// Makes one SacModel per tank, in order T1 to T4. The gtrTank values passed are 1, 2, 4
        /// and 8. IsComputerRecorded compares each of them for equality with the footer's GTR_Mode,
        /// so a mode of 4 can match only T3.
        /// </summary>
        private List<SacModel> GetSingleDiveSacData(DiveLog.DataModel.DiveLog diveLog, TankPressureModel[] tankPressureData)
        {
            var sacModels = new List<SacModel>();
            var sacModel = CreateSacModel(diveLog,
                "T1",
                diveLog.DiveLogHeader.AI_T1_Name,
                diveLog.DiveLogHeader.AI_T1_On,
                diveLog.DiveLogFooter.GTR_Mode,
                1,
                tankPressureData[0].startPressurePsi,
                tankPressureData[0].endPressurePsi,
                diveLog.DiveLogDetails.Tank1PressureStart.Value,
                diveLog.DiveLogDetails.Tank1PressureEnd.Value);
            sacModels.Add(sacModel);
            sacModel = CreateSacModel(diveLog,
                "T2",
                diveLog.DiveLogHeader.AI_T2_Name,
                diveLog.DiveLogHeader.AI_T2_On,
                diveLog.DiveLogFooter.GTR_Mode,
                2,
                tankPressureData[1].startPressurePsi,
                tankPressureData[1].endPressurePsi,
                diveLog.DiveLogDetails.Tank2PressureStart.Value,
                diveLog.DiveLogDetails.Tank2PressureEnd.Value);
            sacModels.Add(sacModel);
            sacModel = CreateSacModel(diveLog,
                "T3",
                diveLog.DiveLogHeader.AI_T3_Name,
                diveLog.DiveLogHeader.AI_T3_On,
                diveLog.DiveLogFooter.GTR_Mode,
                4,
                tankPressureData[2].startPressurePsi,
                tankPressureData[2].endPressurePsi,
                diveLog.DiveLogDetails.Tank3PressureStart.Value,
                diveLog.DiveLogDetails.Tank3PressureEnd.Value);
            sacModels.Add(sacModel);
            sacModel = CreateSacModel(diveLog,
                "T4",
                diveLog.DiveLogHeader.AI_T4_Name,
                diveLog.DiveLogHeader.AI_T4_On,
                diveLog.DiveLogFooter.GTR_Mode,
                8,
                tankPressureData[3].startPressurePsi,
                tankPressureData[3].endPressurePsi,
                diveLog.DiveLogDetails.Tank4PressureStart.Value,
                diveLog.DiveLogDetails.Tank4PressureEnd.Value);
            sacModels.Add(sacModel);

            return sacModels;
        }

        /// <summary>
        /// The short title, such as "T1", is replaced by DiveLogUtil.GetTankTitleText using the
        /// tank name and on flag. GetSacRateString then receives the computer-recorded flag, the
        /// computer's start and end PSI, both details strings and the dive log.
        /// </summary>
        private SacModel CreateSacModel(DiveLog.DataModel.DiveLog diveLog,
            string title,
            string tankName,
            bool isTankOn,
            int gtrMode,
            int gtrTank,
            int startPressurePsi,
            int endPressurePsi,
            string detailsTankPressureStart,
            string detailsTankPressureEnd)
        {
            title = 
                FileFormats.Import.DiveLogParser.Utility.DiveLogUtil.GetTankTitleText(title, tankName, isTankOn);
            var isComputerRecorded = IsComputerRecorded(gtrMode, gtrTank, detailsTankPressureStart,
                detailsTankPressureEnd);

            // When the dive log has no records, the raw records are fetched from the cache and
            // stored on the passed dive log itself. Later tanks of the same call reuse them
            // instead of fetching again.
            if (diveLog.DiveLogRecords == null || !diveLog.DiveLogRecords.Any())
            {
                diveLog.DiveLogRecords = _localCache.GetRawDiveLogRecords(diveLog.DiveID);
            }
            var avgTankSacString = GetSacRateString(isComputerRecorded, startPressurePsi, endPressurePsi,
                detailsTankPressureStart, detailsTankPressureEnd, diveLog);

            return new SacModel
            {
                Title = title,
                AverageSacRateString = avgTankSacString,
                IsComputerRecorded = isComputerRecorded,
                TankIsOn = isTankOn
            };
        }

        /// <summary>
        /// A tank counts as computer recorded only when the GTR mode equals this tank's value and
        /// neither details pressure is filled in. Any manual start or end value overrides it. For
        /// example, mode 2 with tank 2 and both strings empty gives true, while the same with end
        /// "1500" gives false.
        /// </summary>
        private static bool IsComputerRecorded(int gtrMode, int gtrTank, string detailsTankPressureStart,
            string detailsTankPressureEnd)
        {
            var isGtr = gtrMode == gtrTank;
            var detailsTank = !string.IsNullOrEmpty(detailsTankPressureStart) ||
                              !string.IsNullOrEmpty(detailsTankPressureEnd);
            return isGtr && !detailsTank;
        }

        /// <summary>
        /// Parses both strings with the invariant culture and returns start minus end rounded to
        /// two places. It returns -1 when either string fails to parse. For example, "3000" and
        /// "750.5" give 2249.5, and an end larger than the start gives a negative drop.
        /// </summary>
        private float GetChangeInPressure(string startPressureString, string endPressureString)
        {
            if (!float.TryParse(startPressureString, NumberStyles.Float, CultureInfo.InvariantCulture,
                out var startPressure))
            {
                return -1;
            }

            if (!float.TryParse(endPressureString, NumberStyles.Float, CultureInfo.InvariantCulture,
                out var endPressure))
            {
                return -1;
            }

            return (float) Math.Round(startPressure - endPressure, 2);
        }
        #endregion
    }
}
