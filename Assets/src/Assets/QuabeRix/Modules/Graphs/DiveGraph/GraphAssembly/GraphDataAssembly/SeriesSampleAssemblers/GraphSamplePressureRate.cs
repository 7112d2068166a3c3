/*
 * Derives a consumption rate per tank from the pressure series built by GraphSamplePressure. Each
 * usable tank's pressure is differenced over about one minute and negated, so falling pressure
 * gives a positive rate. The rates are then smoothed with a moving average over the last few
 * minutes. Tanks with fewer than two points, or more than 30 seconds between their first two
 * points, get no series, so series indexes need not match tank indexes.
 */
using System;
using System.Collections.Generic;
using DiveLogModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSamplePressureRate : ICreateGraphDataPoints
    {
        GraphSamplePressure _pressureDataAssembler = new GraphSamplePressure(); 
        /// <summary>
        /// Moving-average window length in minutes; multiplied by samples per minute to give the
        /// number of rates averaged.
        /// </summary>
        int _minutesToAverageOver = 3;
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var pressureDataObject = _pressureDataAssembler.CreateSampleDataObject(diveLog, diveLogRecords) as GraphModels.SeriesModels.GraphPressureData;
            // The as-cast yields null when the pressure assembler returns another type, and null
            // is then returned instead of an empty series.
            if(pressureDataObject == null)
            {
                return null;
            }
            var sampleData = new GraphCore.DataModels.LineGraphMultiSeriesListData();

            // Starts high so that the first counted rate replaces it; with no counted rate,
            // MinValue stays 1000.
            sampleData.MinValue = 1000f;

            for(int i = 0; i < pressureDataObject.TankInfo.Count; i++)
            {
                var tankData = pressureDataObject.TankInfo[i].SamplePoints;
                if(tankData.Count < 2)
                {
                    continue;
                }
                // The spacing is read from the first two points only and used for the whole tank.
                var secondsPerSample = tankData[1].x - tankData[0].x;
                if (secondsPerSample > 30)
                {
                    continue;
                }

                var tankSeries = new List<Vector2>();
                sampleData.MultiSeriesPoints.Add(tankSeries);

                // Truncated: 10 s spacing gives 6 samples per minute, and 7 s gives 8 (60/7 ≈
                // 8.57).
                int numberOfSamplesPerMinute = (int)(60f / secondsPerSample);

                var averagedSamplesForTank = new List<float>();

                for (int j = 0; j  < tankData.Count; j++)
                {
                    int previousIndex = j - numberOfSamplesPerMinute;
                    if(previousIndex < 0)
                    {
                        previousIndex = 0;
                    }
                    // Early samples fall back to index 0, so the rates in the first minute cover a
                    // shorter span. At j = 0 the time difference is zero, so no rate is taken for
                    // that sample.
                    float pressureDifference = tankData[j].y - tankData[previousIndex].y;
                    float timeDifferenceInSamples = tankData[j].x - tankData[previousIndex].x;
                    if (timeDifferenceInSamples == 0f)
                    {
                        continue;
                    }
                    
                    // Pressure units per second; e.g. 200 at 0 s and 197 at 60 s gives -(-3/60) =
                    // 0.05.
                    float pressureRate = (pressureDifference / timeDifferenceInSamples) * -1f;
                    averagedSamplesForTank.Add(pressureRate);
                    // The window holds at most samples-per-minute times the minutes setting, which
                    // is 18 rates at 10 s spacing, and the oldest rate is dropped first.
                    if(averagedSamplesForTank.Count > (numberOfSamplesPerMinute * _minutesToAverageOver))
                    {
                        averagedSamplesForTank.RemoveAt(0);
                    }
                    float averagedRate = 0f;
                    for(int l = 0; l < averagedSamplesForTank.Count; l++)
                    {
                        averagedRate += averagedSamplesForTank[l];
                    }
                    averagedRate /= averagedSamplesForTank.Count;

                    tankSeries.Add(new Vector2(tankData[j].x, averagedRate));

                    // Early rates, taken over shortened spans, are plotted but do not set the y
                    // range.
                    if (j >= numberOfSamplesPerMinute)
                    {
                        sampleData.MaxValue = averagedRate > sampleData.MaxValue ? averagedRate : sampleData.MaxValue;
                        sampleData.MinValue = averagedRate < sampleData.MinValue ? averagedRate : sampleData.MinValue;
                    }
                }
            }

            return sampleData;
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            return DataManipulationUtils.GraphDataMergeUtil.MergeGraphMultiSeriesListData(dataObjectList);
        }
        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return DataManipulationUtils.GraphDataTimeOffsetUtil.OffsetGraphMultiSeriesListData(dataObject, offsetBy);
        }
    }
}
