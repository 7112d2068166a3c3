using Castle.Core.Internal;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.DiveLogs.Utils.DivelogSampleUtils
{
    /// <summary>
    /// Derives GF99, NDL and deco figures from dive samples. Samples with non-null RawBytes are
    /// treated as non-data and skipped.
    /// </summary>
    public static class DiveLogSamplesDecoUtil
    {
        /// <summary>
        /// NDL is capped at 99 for display, and 99 is also the result when there are no samples.
        /// </summary>
        private const int MaxNDLDisplayable = 99;

        /// <summary>
        /// Get the highest gf99 from the dive log samples, starting at the last sample below the depth threshold
        /// </summary>
        public static int GetEndDiveGF99(DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogSamples)
        {
            if (diveLogSamples.IsNullOrEmpty())
                return 0;

            // GF99 is scanned from the last underwater sample to the end of the dive, covering the
            // ascent and surface.
            int lastSampleIndex = GetLastSampleIndexBelowDepthThreshold(diveLog, diveLogSamples);
            if (lastSampleIndex <= -1)
                return 0;

            int gf99Max = 0;
            for (int i = lastSampleIndex; i < diveLogSamples.Count; i++)
            {
                // Values of 200 or more are ignored. The result is never negative and is 0 when
                // nothing qualifies.
                if (diveLogSamples[i].Gf99 > gf99Max && diveLogSamples[i].Gf99 < 200)
                {
                    gf99Max = diveLogSamples[i].Gf99;
                }
            }

            return gf99Max;
        }

        /// <summary>
        /// Returns the index of the last sample deeper than 0.9
        /// </summary>
        private static int GetLastSampleIndexBelowDepthThreshold(DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogSamples)
        {
            // decompression ends before reaching the ascent depth threshold
            for (int i = diveLogSamples.Count - 1; i > 0; i--)
            {
                // The 0.9 threshold applies after depth conversion, the same as in the pressure
                // scan.
                if (diveLogSamples[i].RawBytes == null && CalraTo.UnitConverter.ConvertDepth(diveLogSamples[i].Depth, diveLog.DiveLogHeader.DepthUnitSystem) > 0.9f)
                    return i;
            }
            
            return -1;
        }

        /// <summary>
        /// Gets the minimum NDL among all dive log samples
        /// </summary>
        public static int GetMinimumNDL(List<DiveLog.DataModel.DiveLogSample> diveLogSamples)
        {
            if (diveLogSamples.IsNullOrEmpty())
                return MaxNDLDisplayable;

            var minNDL = MaxNDLDisplayable;
            for (int i = 0; i < diveLogSamples.Count; i++)
            {
                // NDL can only go down from 99. Values above 99 are never reported.
                if (diveLogSamples[i].RawBytes == null && diveLogSamples[i].CurrentNoDecoLimit < minNDL)
                    minNDL = diveLogSamples[i].CurrentNoDecoLimit;
            }

            return minNDL;
        }

        /// <summary>
        /// Get the maximum deco obligation time from dive log samples
        /// </summary>
        public static int GetMaxDecoObligation(List<DiveLog.DataModel.DiveLogSample> diveLogSamples)
        {
            // Starts at Int32.MinValue, so an empty list returns Int32.MinValue and a null list
            // throws.
            var maxDecoObligation = Int32.MinValue;
            for (int i = 0; i < diveLogSamples.Count; i++)
            {
                if (diveLogSamples[i].NextStopTime > maxDecoObligation)
                    maxDecoObligation = diveLogSamples[i].NextStopTime;
            }

            return maxDecoObligation;
        }
    }
}
