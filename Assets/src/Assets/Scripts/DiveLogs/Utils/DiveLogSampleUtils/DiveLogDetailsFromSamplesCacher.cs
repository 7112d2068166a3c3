/*
 * Computes summary values from a dive's samples and stores them on the log: temperatures, average
 * depth, deco figures and vendor-specific cached values. Each helper writes into
 * InterpretedLogData. Tank profile data is built separately by AssembleTankData and saved as a
 * serialized string with a refreshed timestamp.
 */
using System.Collections.Generic;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Assets.Scripts.DiveLogs.Utils.DivelogSampleUtils;
using DiveLogModels;
using Assets.QuabeRix.Modules.OEMs.Albevia;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class DiveLogDetailsFromSamplesCacher
    {
        /// <summary>
        /// A null log returns with nothing written. A null or empty sample list still reaches the
        /// temperature step, which returns sentinel values instead of throwing.
        /// </summary>
        public static void CacheDiveLogDataFromSamples(DiveLog diveLog, List<DiveLogSample> samples )
        {
            if (diveLog == null)
            {
                return;
            }

            DiveLogSampleAverageTemperatureCalculator.SetDiveTemperaturesOnLog(diveLog, samples);
            CalculateAverageDepth(diveLog, samples);
            AssembleDecoData(diveLog, samples);
            // Runs last, after the common fields are set on the log.
            AlbeviaUtil.CacheSampleValuesToDiveLog(diveLog, samples);
        }


        private static void CalculateAverageDepth(DiveLog diveLog, List<DiveLogSample> samples)
        {
            float averageDepth = DiveLogDepthUtil.CalculateAverageDepthFromRecords(diveLog, samples);
            diveLog.InterpretedLogData.AverageDepth = averageDepth;
        }

        private static void AssembleDecoData(DiveLog diveLog, List<DiveLogSample> diveLogSamples)
        {
            ///When we're retrieving the average for 'End GF99', we want to average the peaks
            ///when we reach the surface.
            int averageGf99At0Depth = DiveLogSamplesDecoUtil.GetEndDiveGF99(diveLog, diveLogSamples);
            // The GF99 value is stored as an int, so any fraction from the helper's average is
            // already dropped.
            diveLog.InterpretedLogData.PeakEndGF99 = averageGf99At0Depth;

            int lowestNDlValue = DiveLogSamplesDecoUtil.GetMinimumNDL(diveLogSamples);
            diveLog.InterpretedLogData.LowestNDL = lowestNDlValue;

            int maxDecoObligation = DiveLogSamplesDecoUtil.GetMaxDecoObligation(diveLogSamples);
            diveLog.InterpretedLogData.MaxDecoObligation = maxDecoObligation;
        }

        /// <summary>
        /// Not called by CacheDiveLogDataFromSamples, so tank data must be built by a separate
        /// call.
        /// </summary>
        public static void AssembleTankData(DiveLog diveLog, List<DiveLogSample> samples)
        {
            TankProfileData tankProfileData = new TankProfileData();

            // Gas profiles are built first because both tank assemblers take them as input.
            tankProfileData.GasProfiles = GasProfileRetriever.CreateGasProfilesForDive(diveLog, samples);
            tankProfileData.TankData = DiveLogTankDataAssembler.AssembleTankData(diveLog, samples, tankProfileData.GasProfiles);
            tankProfileData.CcrTankData = DiveLogTankDataAssembler.AssembleCcrTankData(diveLog, samples, tankProfileData.GasProfiles);

            //Convert to a string and save the result to our log
            diveLog.DiveLogDetails.TankProfileData.Value = TankProfileSerializer.ConvertTankProfileToString(tankProfileData);

            // The timestamp is updated only after the new string is assigned, so it marks when the
            // stored value last changed.
            diveLog.DiveLogDetails.TankProfileData.UpdateTimestamp();
        }
    }
}
