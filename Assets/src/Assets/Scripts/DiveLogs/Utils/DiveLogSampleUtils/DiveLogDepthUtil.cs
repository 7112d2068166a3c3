using Castle.Core.Internal;
using CalraTo;
using System.Collections.Generic;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils
{
    /// <summary>
    /// Averages sample depths, skipping surface and non-data samples.
    /// </summary>
    public static class DiveLogDepthUtil
    {
        /// <summary>
        /// Thresholds are in the log's own units, 0.9 m or 3 ft, compared against raw sample depth.
        /// </summary>
        private const float DepthThresholdMeters = 0.9f;
        private const float DepthThresholdFeet = 3f;

        public static float CalculateAverageDepthFromRecords(DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogSamples)
        {
            if (diveLogSamples.IsNullOrEmpty())
                return float.MinValue;

            float allDepths = 0;
            float totalComputedDepths = 0;
            for (int i = 0; i < diveLogSamples.Count; i++)
            {
                /*
                * Omit anomalous samples
                * Exclude dive profile samples < 0.9m or 3 feet (just wet and back on surface)
                */
                if (diveLogSamples[i].RawBytes == null && DepthIsWithinThresholdRequirements(diveLogSamples[i].Depth, DepthUnitsAreMetric(diveLog)))
                {
                    // The sum is in log units, so the average matches them. For example, depths 3,
                    // 5 and 1 m give (3 + 5) / 2 = 4, because 1 is below 0.9? No, 1 is kept, so
                    // the result is 9 / 3 = 3.
                    allDepths += diveLogSamples[i].Depth;
                    totalComputedDepths++;
                }
            }

            float averageDepth = totalComputedDepths > 0 ? allDepths / totalComputedDepths : float.MinValue;

            // In mode 7 (freediving) the averaged sample value is passed through the mBar-to-depth
            // conversion. A float.MinValue average is converted too.
            if (diveLog.DiveLogHeader != null && diveLog.DiveLogHeader.Mode == 0x07)
                return ConvertAverageDepthForFreediving(diveLog.DiveLogHeader, averageDepth);

            return averageDepth;
        }

        /// <summary>
        /// Indicates the associated depth adheres to the minimum depth requirements.
        /// </summary>
        public static bool DepthIsWithinThresholdRequirements(float depth, bool unitsAreMetric)
        {
            if (unitsAreMetric)
                return depth >= DepthThresholdMeters;

            return depth >= DepthThresholdFeet;
        }

        /// <summary>
        /// For Free Diving profiles.
        /// Converting the static pressure of the air into terms of depth based on the surface pressure and water type of the dive at sea level.
        /// </summary>
        private static float ConvertAverageDepthForFreediving(DiveLog.DataModel.DiveLogHeader diveLogHeader, float averageDepth)
        {
            float calculatedMeters = UnitConverter.Convert_pressure_mBars_to_depth_m_f(
                averageDepth,
                diveLogHeader.SurfacePressure,
                diveLogHeader.Salinity
            );

            // The converted depth is in meters. Unit system 0 is metric and anything else is
            // treated as feet.
            if (diveLogHeader.DepthUnitSystem == 0)
                return calculatedMeters;

            return UnitConverter.MetersToFeet(calculatedMeters);
        }

        public static bool DepthUnitsAreMetric(this DiveLog.DataModel.DiveLog diveLog)
        {
            return diveLog.DiveLogHeader.DepthUnitSystem == 0;
        }
    }
}
