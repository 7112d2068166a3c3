/*
 * Reduces a list of dive logs to one DiverComputerBehaviour per run of consecutive logs that share
 * a serial number. AssembleDiverBehaviour drops old or serial-less logs and opens a new model
 * whenever the serial changes. It passes each kept log to five updaters, which add counts, sums
 * and maxima to the current model for depth and length, gradient factors, transmitters, dates,
 * deco and dive mode.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Castle.Core.Internal;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;

namespace Assets.QuabeRix.Modules.Analytics.DiverBehaviour.DiveComputerBehaviour
{
    internal static class DiveComputerBehaviourAssembler
    {
        //The algo here is like this:
        //a) Runs through all, group on SerialNumber compatibility
        //b) Sum up each analytics with big summs (this way one can make averages later when pushing to cloud
        //c) At the case of custom number, posts all different ones (but adds up to "custom" count so the same custom GF can't have 100% of dives) 
        //d) Counts Dive Styles of records
        public static List<DiverComputerBehaviour> AssembleDiverBehaviour(List<DiveLog> diveLogList)
        {
            // Grouping relies on order, because a model is opened only when the serial differs
            // from the previous kept log. Serials A, A, B, A yield three models: A with 2 dives, B
            // with 1 and A again with 1. Callers should therefore sort by serial first.
            List<DiverComputerBehaviour> diverBehaviourList = new List<DiverComputerBehaviour>();

            // Empty serials are skipped below, so the first kept log never matches
            // previousSerial's start value and opens model 0 before the index is read.
            int behaviourIterator = -1;
            string previousSerial = "";
            foreach (var diveLog in diveLogList)
            {

                // Logs with a version below 12 are ignored entirely, so a skipped log between two
                // logs with the same serial does not split their run.
                if (DiveLogMetaDataResolver.GetLogVersion(diveLog) < 12)
                {
                    continue;
                }

                string serialNumber = DiveLogSerialNumberUtil.GetSerialNumber(diveLog).ToString();
                if (serialNumber.IsNullOrEmpty())
                {
                    continue;
                }

                bool differentSerialNumber = !serialNumber.Equals(previousSerial);
                previousSerial = serialNumber;
                if (differentSerialNumber)
                {
                    DiverComputerBehaviour diverComputerBehaviour = CreateNewBehaviourModel(diveLog, serialNumber);
                    diverBehaviourList.Add(diverComputerBehaviour);
                    behaviourIterator++;
                }

                // Each updater writes its own fields of the current model, so their order does not
                // change the result.
                UpdateDiveStyleStats(diveLog, diverBehaviourList[behaviourIterator]);
                UpdateGTRStats(diveLog, diverBehaviourList[behaviourIterator]);
                UpdateOther(diveLog, diverBehaviourList[behaviourIterator]);
                UpdateDecoStats(diveLog, diverBehaviourList[behaviourIterator]);
                UpdateDiveModeCountForBehaviour(diveLog, diverBehaviourList[behaviourIterator]);
            }

            return diverBehaviourList;
        }

        private static DiverComputerBehaviour CreateNewBehaviourModel(DiveLog diveLog, string serialNumber)
        {
            // ComputerModel comes from the first log of each run.
            return new DiverComputerBehaviour
            {
                DCSerialNumber = serialNumber,
                ComputerModel = DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog),
            };
        }

        /// <summary>
        /// Depths are stored in meters whatever the log's unit. Depth and dive length are each kept
        /// as both a running maximum and a running sum.
        /// </summary>
        private static void UpdateDiveStyleStats(DiveLog diveLog, DiverComputerBehaviour behaviour)
        {
            behaviour.DiveCount += 1;

            float divemax = diveLog.DiveLogFooter.MaxDiveDepth;
            // Non-metric logs hold feet, so the depth is converted before being summed or
            // compared.
            if (!DiveLogDepthUtil.DepthUnitsAreMetric(diveLog))
            {
                divemax = divemax.FeetToMeters();
            }

            behaviour.MaxDepthInMetersSum += divemax;
            behaviour.MaxDepthInMeters = behaviour.MaxDepthInMeters > divemax ? behaviour.MaxDepthInMeters : divemax;

            var maxDivelengthinSec = diveLog.DiveLogFooter.DiveTimeInSeconds;
            behaviour.MaxLengthInSecSum += maxDivelengthinSec;
            behaviour.MaxLengthInSec = behaviour.MaxLengthInSec > maxDivelengthinSec ? behaviour.MaxLengthInSec : maxDivelengthinSec;

            int gfLow = diveLog.DiveLogHeader.GradientFactorLow;
            int gfHigh = diveLog.DiveLogHeader.GradientFactorHigh;

            // Only these three exact pairs count as preset levels. Any other pair, such as 30/70
            // on two dives, raises CustomConserv by 2 but adds the string 30/70 to CustomGFList
            // only once.
            if (gfLow == 45 && gfHigh == 95)
            {
                behaviour.LowConserv++;
                return;
            }

            if (gfLow == 40 && gfHigh == 85)
            {
                behaviour.MedConserv++;
                return;
            }

            if (gfLow == 35 && gfHigh == 75)
            {
                behaviour.HighConserv++;
                return;
            }

            behaviour.CustomConserv++;
            string customGfString = $"{gfLow}/{gfHigh}";
            if (!behaviour.CustomGFList.Contains(customGfString))
            {
                behaviour.CustomGFList.Add(customGfString);
            }
        }

        /// <summary>
        /// Counts GTR-enabled and sidemount dives. A sidemount dive whose tank profile holds more
        /// than one gas profile also counts as a gas switch.
        /// </summary>
        private static void UpdateGTRStats(DiveLog diveLog, DiverComputerBehaviour diveBehaviour)
        {
            if (DiveLogGtrUtil.GtrEnabled(diveLog))
            {
                diveBehaviour.GTRNot0++;
            }

            if (DiveLogGtrUtil.IsSidemountDive(diveLog))
            {
                diveBehaviour.SideMount++;

                if (TankProfileSerializer.ConvertStringToTankProfileData(diveLog.DiveLogDetails.TankProfileData.Value).GasProfiles.Count > 1)
                {
                    diveBehaviour.SideMountGasSwitch++;
                }
            }

            // A transmitter counts only when it is switched on and has a serial, so the total
            // ranges from 0 to 4. For example, T1 on with a serial and T2 on without one gives 1.
            int totalTransmitter = 0;
            if (diveLog.DiveLogHeader.AI_T1_On && !string.IsNullOrEmpty(diveLog.DiveLogHeader.AI_T1_SerialNumber))
            {
                totalTransmitter++;
            }

            if (diveLog.DiveLogHeader.AI_T2_On && !string.IsNullOrEmpty(diveLog.DiveLogHeader.AI_T2_SerialNumber))
            {
                totalTransmitter++;
            }

            if (diveLog.DiveLogHeader.AI_T3_On && !string.IsNullOrEmpty(diveLog.DiveLogHeader.AI_T3_SerialNumber))
            {
                totalTransmitter++;
            }

            if (diveLog.DiveLogHeader.AI_T4_On && !string.IsNullOrEmpty(diveLog.DiveLogHeader.AI_T4_SerialNumber))
            {
                totalTransmitter++;
            }

            diveBehaviour.TransmitterCountSum += totalTransmitter;
            diveBehaviour.MaxTransmitterCount = diveBehaviour.MaxTransmitterCount > totalTransmitter ? diveBehaviour.MaxTransmitterCount : totalTransmitter;
        }

        private static void UpdateOther(DiveLog diveLog, DiverComputerBehaviour diveBehaviour)
        {
            if (DiveLogDepthUtil.DepthUnitsAreMetric(diveLog))
            {
                diveBehaviour.DivesInMetric++;
            }

            uint dateInUnix = diveLog.DiveLogDetails.DiveDate.ToUnixTimeStamp();
            // A FirstDiveInUnix of 0 means unset, so the first log always sets it. LastDiveInUnix
            // starts at 0 and takes the maximum. Dates of 1000, 500 and 2000 give a first of 500
            // and a last of 2000.
            diveBehaviour.FirstDiveInUnix = diveBehaviour.FirstDiveInUnix == 0 || dateInUnix < diveBehaviour.FirstDiveInUnix ? dateInUnix : diveBehaviour.FirstDiveInUnix;
            diveBehaviour.LastDiveInUnix = dateInUnix > diveBehaviour.LastDiveInUnix ? dateInUnix : diveBehaviour.LastDiveInUnix;
        }

        private static void UpdateDecoStats(DiveLog diveLog, DiverComputerBehaviour diveBehaviour)
        {
            // A dive with any deco obligation adds to the deco count, sum and maximum and then
            // returns. Only no-deco dives feed the NDL minimum and sum.
            if (diveLog.InterpretedLogData.MaxDecoObligation > 0)
            {
                diveBehaviour.DivesWithDeco++;
                diveBehaviour.MaxDecoSum += diveLog.InterpretedLogData.MaxDecoObligation;
                diveBehaviour.MaxDecoInMin = diveLog.InterpretedLogData.MaxDecoObligation > diveBehaviour.MaxDecoInMin
                    ? diveLog.InterpretedLogData.MaxDecoObligation
                    : diveBehaviour.MaxDecoInMin;
                return;
            }

            diveBehaviour.LowestNDL = diveLog.InterpretedLogData.LowestNDL < diveBehaviour.LowestNDL ? diveLog.InterpretedLogData.LowestNDL : diveBehaviour.LowestNDL;
            diveBehaviour.LowestNDLSum += diveLog.InterpretedLogData.LowestNDL;
        }

        private static void UpdateDiveModeCountForBehaviour(DiveLog diveLog, DiverComputerBehaviour diveBehaviour)
        {
            // Display modes 0 and 5 both count as CCBO, and 6 is split by OC rec sub-mode. Any
            // other value is counted in no mode field.
            switch (diveLog.DiveLogHeader.DisplayMode)
            {
                case 0:
                case 5:
                    diveBehaviour.CCBO++;
                    return;
                case 1:
                    diveBehaviour.OCTec++;
                    return;
                case 2:
                    diveBehaviour.Gauge++;
                    return;
                case 3:
                    diveBehaviour.PPO2_Display++;
                    return;
                case 4:
                    diveBehaviour.SCBO++;
                    return;
                case 6:
                    UpdateDiveModeCountForOCRec(diveLog, diveBehaviour);
                    return;
                case 7:
                    diveBehaviour.Freedive++;
                    return;
            }
        }

        private static void UpdateDiveModeCountForOCRec(DiveLog diveLog, DiverComputerBehaviour diveBehaviour)
        {
            // Sub-modes outside 0 to 3 leave every counter unchanged.
            switch (diveLog.DiveLogHeader.OCRecSubMode)
            {
                case 0:
                    diveBehaviour.ThreeGasNx++;
                    return;
                case 1:
                    diveBehaviour.Air++;
                    return;
                case 2:
                    diveBehaviour.Nitrox++;
                    return;
                case 3:
                    diveBehaviour.OcRec++;
                    return;
                default: return;
            }
        }
    }
}
