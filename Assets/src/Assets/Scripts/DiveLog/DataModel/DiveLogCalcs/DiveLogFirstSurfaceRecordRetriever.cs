/*
 * Finds the sample where a dive reaches the surface. A backward scan locates the last sample
 * deeper than 0.9 after unit conversion, and the first later sample with a non-negative raw depth
 * is returned, else the final sample.
 */
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Utility;

namespace Assets.Scripts.DiveLog.DataModel.DiveLogCalcs
{
    public static class DiveLogFirstSurfaceRecordRetriever
    {
        public static DiveLogSample GetFirstSurfacingDiveLogSample(DiveLog diveLog, List<DiveLogSample> diveLogSamples)
        {
            int lastSampleIndexBelowDepthThreshold = GetLastSampleIndexBelowDepthThreshold(diveLog, diveLogSamples);
            if (lastSampleIndexBelowDepthThreshold > 0)
            {
                for (int index = lastSampleIndexBelowDepthThreshold + 1; index < diveLogSamples.Count; index++)
                {
                    // Returns the first sample after the threshold index whose depth is
                    // non-negative.
                    if ((diveLogSamples[index].Depth >= 0))
                    {
                        return diveLogSamples[index];
                    }
                }
            }
            // Reached when no sample past index 0 exceeds the threshold, or when none after it is
            // non-negative; an empty list throws here.
            return diveLogSamples.Last();
        }

        public static int GetLastSampleIndexBelowDepthThreshold(DiveLog diveLog, List<DiveLogSample> diveLogSamples)
        {
            // Stops before index 0, so the first sample is never tested and a result of 0 cannot
            // occur.
            for( int index = diveLogSamples.Count - 1; index > 0; index-- )
            {
                float depth = UnitConverter.ConvertDepth(diveLogSamples[index].Depth, diveLog.DiveLogHeader.DepthUnitSystem, 0);
                if ( depth > 0.9f )
                {   // limit to .9m / 3ft
                    return index;
                }
            }

            return -1;
        }
    }
}
