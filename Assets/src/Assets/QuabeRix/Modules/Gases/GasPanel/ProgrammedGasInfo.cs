/*
 * Fills a read-only summary of the gas settings recorded in a dive log: programmed and used
 * open-circuit and closed-circuit gases, AI mode, active transmitters, GTR tanks and recorded SAC.
 * DisplayRecordedGasValues is the entry point and runs five display steps in a fixed order, each
 * writing one or two display fields. Programmed gases come from the dive log header, while used
 * gases come from the tank profile's gas profiles, split by circuit mode and de-duplicated. Empty
 * results show the localized none text.
 */
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.UI;
using Assets.QuabeRix.TELBETEC.Common;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;
using CalraTo;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Gases.GasPanel
{
    internal class ProgrammedGasInfo : MonoBehaviour
    {
        /// <summary>
        /// The four gas fields get their text written directly, unlike the SAC field, which uses
        /// SetDetails.
        /// </summary>
        [SerializeField] private TELBETEC_DisplayField _ocProgDisplayField;
        [SerializeField] private TELBETEC_DisplayField _ocUsedDisplayField;
        [SerializeField] private TELBETEC_DisplayField _ccProgDisplayField;
        [SerializeField] private TELBETEC_DisplayField _ccUsedDisplayField;
        [SerializeField] private TELBETEC_DisplayField _aiModeField;
        [SerializeField] private TELBETEC_DisplayField _transmitterDisplayField;
        [SerializeField] private TELBETEC_DisplayField _sacDisplayField;
        [SerializeField] private TELBETEC_DisplayField _gtrDisplayField;

        public void DisplayRecordedGasValues(DiveLog diveLog, TankProfileData tankProfileData)
        {
            DisplayGasMixes(diveLog, tankProfileData);
            DisplayAIMode(diveLog);
            DisplaySetTransmitters(diveLog);
            DisplayGtr(diveLog, tankProfileData);
            DisplaySac(diveLog, tankProfileData);
        }

        /// <summary>
        /// Programmed gases come from the header and used gases from the gas profiles, so a mix can
        /// be listed as programmed without being listed as used.
        /// </summary>
        private void DisplayGasMixes(DiveLog diveLog, TankProfileData tankProfileData)
        {
            List<string> ocGasses = DiveLogGasUtil.GetOcGasses(diveLog.DiveLogHeader);
            string ocProgrammedGases = ((ocGasses.IsNullOrEmpty()) ? I2.Loc.ScriptLocalization.common.none : string.Join(" ", ocGasses));
            _ocProgDisplayField.DisplayText.text = ocProgrammedGases;

            _ocUsedDisplayField.DisplayText.text = GetOpenCircuitGasesUsed(tankProfileData);

            List<string> ccGasses = DiveLogGasUtil.GetCcGasses(diveLog.DiveLogHeader);
            string ccProgrammedGases = ((ccGasses.IsNullOrEmpty()) ? I2.Loc.ScriptLocalization.common.none : string.Join(" ", ccGasses));
            _ccProgDisplayField.DisplayText.text = ccProgrammedGases;

            _ccUsedDisplayField.DisplayText.text = GetClosedCircuitGasesUsed(tankProfileData);
        }

        private string GetOpenCircuitGasesUsed(TankProfileData tankProfileData)
        {
            List<string> gasesUsed = new List<string>();
            // Keeps only profiles that count as open circuit. GetClosedCircuitGasesUsed takes
            // exactly the rest, so each profile lands in one of the two lists.
            for (int i = 0; i < tankProfileData.GasProfiles.Count; i++)
            {
                if (DiveLogModeUtils.IsOpenCircuit(tankProfileData.GasProfiles[i].CircuitMode, tankProfileData.GasProfiles[i].CircuitSwitchType))
                {
                    AddGasToListIfApplicable(gasesUsed, tankProfileData.GasProfiles[i]);
                }
            }

            if (!gasesUsed.IsNullOrEmpty())
            {
                return string.Join(" ", gasesUsed);
            }

            return I2.Loc.ScriptLocalization.common.none;
        }

        private string GetClosedCircuitGasesUsed(TankProfileData tankProfileData)
        {
            List<string> gasesUsed = new List<string>();
            for (int i = 0; i < tankProfileData.GasProfiles.Count; i++)
            {
                if (!DiveLogModeUtils.IsOpenCircuit(tankProfileData.GasProfiles[i].CircuitMode, tankProfileData.GasProfiles[i].CircuitSwitchType))
                {
                    AddGasToListIfApplicable(gasesUsed, tankProfileData.GasProfiles[i]);
                }
            }

            if (!gasesUsed.IsNullOrEmpty())
            {
                return string.Join(" ", gasesUsed);
            }

            return I2.Loc.ScriptLocalization.common.none;
        }

        /// <summary>
        /// Adds each mix text only once, in first-seen order; two open-circuit profiles on the same
        /// O2/He mix appear a single time.
        /// </summary>
        private void AddGasToListIfApplicable(List<string> gasesUsed, DiveGasProfile gasProfile)
        {
            string gasAsString = DiveLogGasUtil.GetGasAsString(gasProfile.O2Percent, gasProfile.HePercent);
            if (!gasesUsed.Contains(gasAsString))
            {
                gasesUsed.Add(gasAsString);
            }
        }

        private void DisplayAIMode(DiveLog diveLog)
        {
            bool isAIEnabled = DiveLogAIUtil.IsAIEnabled(diveLog);
            _aiModeField.DisplayText.text = (isAIEnabled ? I2.Loc.ScriptLocalization.common.on : I2.Loc.ScriptLocalization.common.off);
        }

        private void DisplaySetTransmitters(DiveLog diveLog)
        {
            System.Collections.Generic.List<DiveTransmitterModel> transmitterProfileForDive = TankTransmitterProfileRetriever.GetTransmitterProfileForDive(diveLog);
            List<string> transmitterInfos = new List<string>();
            // Only transmitters that are on are listed, one per line.
            foreach (DiveTransmitterModel transmitter in transmitterProfileForDive)
            {
                if (transmitter.IsOn)
                {
                    transmitterInfos.Add(DiveLogGasUtil.GetDisplayableTankInfo(diveLog, transmitter));
                }
            }

            string transmittersText = ((transmitterInfos.IsNullOrEmpty()) ? I2.Loc.ScriptLocalization.common.none : string.Join("\n", transmitterInfos));
            _transmitterDisplayField.DisplayText.text = transmittersText;
        }

        private void DisplayGtr(DiveLog diveLog, TankProfileData tankProfileData)
        {
            string gtrString = GetGTRString(diveLog, tankProfileData);
            // GTR text is shown only when AI and GTR are both enabled in the log and at least one
            // GTR tank title was produced; in every other case SetNoGTR picks the fallback text.
            if (tankProfileData == null || !DiveLogAIUtil.IsAIEnabled(diveLog) || !DiveLogGtrUtil.GtrEnabled(diveLog) || gtrString.IsNullOrEmpty())
            {
                SetNoGTR(diveLog);
                return;
            }

            // The arrangement is labelled single tank unless the log is a sidemount dive.
            string tankArrangement = "(" + I2.Loc.ScriptLocalization.dive_details.single_tank + ")";
            if (DiveLogGtrUtil.IsSidemountDive(diveLog))
            {
                tankArrangement = "(" + I2.Loc.ScriptLocalization.dive_details.sidemount + ")";
            }

            _gtrDisplayField.DisplayText.text = gtrString + " " + tankArrangement;
        }

        private void SetNoGTR(DiveLog diveLog)
        {
            // Tells GTR switched off apart from GTR switched on with nothing to show, for example
            // when AI is off or no GTR tanks are listed.
            string gtrStatus = (DiveLogGtrUtil.GtrEnabled(diveLog) ? I2.Loc.ScriptLocalization.dive_details.not_available : I2.Loc.ScriptLocalization.common.off);
            _gtrDisplayField.DisplayText.text = gtrStatus;
        }

        private string GetGTRString(DiveLog diveLog, TankProfileData tankProfile)
        {
            // Each entry is an index into TankData. The titles of those tanks' transmitters are
            // joined with " + ", and an empty list gives an empty string, which then selects the
            // fallback.
            List<int> gtrTanks = DiveLogGtrUtil.GetGTRTanks(diveLog);
            List<string> tankTitles = new List<string>();
            for (int i = 0; i < gtrTanks.Count; i++)
            {
                string displayableTankTitle = DiveLogByteUtil.GetDisplayableTankTitle(tankProfile.TankData[gtrTanks[i]].DiveTransmitter);
                tankTitles.Add(displayableTankTitle);
            }

            return string.Join(" + ", tankTitles);
        }

        private void DisplaySac(DiveLog diveLog, TankProfileData tankProfileData)
        {
            // The recorded average SAC is shown only when AI and GTR are enabled and the log
            // footer holds a positive value.
            if (tankProfileData == null || !DiveLogAIUtil.IsAIEnabled(diveLog) || !DiveLogGtrUtil.GtrEnabled(diveLog) || diveLog.DiveLogFooter.AverageSacPSIPerMin <= 0f)
            {
                _sacDisplayField.SetDetails(I2.Loc.ScriptLocalization.dive_computer.sac, I2.Loc.ScriptLocalization.dive_details.not_available);
                return;
            }

            // With more than one gas profile, the single recorded average is not shown; the field
            // reports a gas switch instead.
            if (tankProfileData.GasProfiles.Count > 1)
            {
                _sacDisplayField.SetDetails(I2.Loc.ScriptLocalization.dive_details.sac_recorded, I2.Loc.ScriptLocalization.dive_details.gas_switch_detected);
                return;
            }

            // The footer's PSI-per-minute value is passed to PressureText, and the unit label is
            // built from the current tank unit setting.
            string sacText = DiveLogByteUtil.PressureText(diveLog.DiveLogFooter.AverageSacPSIPerMin);
            string sacUnit = UIStandards.ApplyUnitsColour(SettingDefinitions.FriendlyTankUnit(Settings.TankUnit) + "/min");
            _sacDisplayField.SetDetails(I2.Loc.ScriptLocalization.dive_details.sac_recorded, sacText + " " + sacUnit);
        }
    }
}
