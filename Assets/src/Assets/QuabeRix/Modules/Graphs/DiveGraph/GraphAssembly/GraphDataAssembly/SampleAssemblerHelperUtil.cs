/*
 * Shared helpers that let series assemblers update the latest sample time and the peak value of a
 * LineGraphGenericSeriesData while they add points.
 */
using DiveLogModels;
using UnityEngine;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly
{
    internal static class SampleAssemblerHelperUtil
    {
        public static void UpdateGenericSeriesLargestTimePoint(LineGraphGenericSeriesData seriesData,
            DiveLogSample sample)
        {
            if (sample.TimeSinceStartInSeconds > seriesData.LargestTimePoint)
            {
                seriesData.LargestTimePoint = sample.TimeSinceStartInSeconds;
            }
        }

        public static void UpdateGenericSeriesMaxValue(LineGraphGenericSeriesData seriesData,
            DiveLogSample sample, float targetValue)
        {
            // The strict comparison keeps the earliest time when a peak value repeats. x and y are
            // written together, so the stored time belongs to the stored value.
            if (targetValue > seriesData.MaxValue.y)
            {
                seriesData.MaxValue.x = sample.TimeSinceStartInSeconds;
                seriesData.MaxValue.y = targetValue;
            }
        }
    }
}
