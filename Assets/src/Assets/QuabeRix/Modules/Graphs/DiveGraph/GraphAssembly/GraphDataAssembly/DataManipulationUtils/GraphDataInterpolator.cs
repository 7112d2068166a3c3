/*
 * Resamples every dive's series onto one shared, finest time spacing so that dives logged at
 * different intervals can be graphed together. AdjustDataForSmallestSampleRate reads each dive's
 * spacing from its Depth series and picks the smallest. It then sends each series to a helper
 * chosen by GraphSeriesCategoryResolver's category sets, and every helper ends in
 * InterpolateSampleList, which builds the new point list. The helpers replace point lists on the
 * existing series objects rather than copying them, so the input containers' series change too and
 * are shared with the returned containers.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils
{
    public static class GraphDataInterpolator
    {
        /// <summary>
        /// Returns the input list itself when there is at most one dive or fewer than two distinct
        /// spacings; otherwise it returns new containers that keep each DiveNumber. A series whose
        /// key is in none of the four category sets is dropped from the new container.
        /// </summary>
        public static List<GraphableDataContainer> AdjustDataForSmallestSampleRate(List<GraphableDataContainer> graphDataList)
        {
            if (graphDataList.Count <= 1)
                return graphDataList;

            var smallestSampleRates = GetSampleRates(graphDataList);

            if (smallestSampleRates.Count <= 1)
                return graphDataList;

            // Spacings are seconds between points, so the minimum is the finest; dives logged
            // every 2 s and every 10 s give 2.
            var smallestSample = smallestSampleRates.Min();

            var dataToInterplate = new List<GraphableDataContainer>();

            foreach (var dive in graphDataList)
            {
                var interpolatedDive = new Dictionary<GraphSeriesType, object>();

                foreach (var series in dive.GraphableData)
                {
                    if (GraphSeriesCategoryResolver.GenericDataSeries.Contains(series.Key))
                    {
                        object interpolatedData = InterpolateGenericSeriesData(series.Value, smallestSample);
                        interpolatedDive.Add(series.Key, interpolatedData);
                    }
                    if (GraphSeriesCategoryResolver.MultiDataSeries.Contains(series.Key))
                    {
                        var interpolatedData = InterpolateMultiSeriesData(series.Value, smallestSample);
                        interpolatedDive.Add(series.Key, interpolatedData);
                    }
                    if (GraphSeriesCategoryResolver.PressureDataSeries.Contains(series.Key))
                    {
                        var interpolatedData = InterpolatePressureSeriesData(series.Value, smallestSample);
                        interpolatedDive.Add(series.Key, interpolatedData);
                    }
                    if (GraphSeriesCategoryResolver.ValidDataSeries.Contains(series.Key))
                    {
                        var interpolatedData = InterpolateValidPointsSeriesData(series.Value, smallestSample);
                        interpolatedDive.Add(series.Key, interpolatedData);
                    }
                }
                dataToInterplate.Add(new GraphableDataContainer(interpolatedDive, dive.DiveNumber));
            }

            return dataToInterplate;
        }

        /// <summary>
        /// Collects the distinct gap between the first two Depth points of each dive. A dive adds
        /// nothing if its Depth series is missing, is not generic series data, or has two or fewer
        /// points. Only the first gap is read, so uneven later spacing goes unnoticed.
        /// </summary>
        private static List<float> GetSampleRates(List<GraphableDataContainer> graphDataList)
        {
            var sampleRatesFound = new List<float>();

            foreach (var dive in graphDataList)
            {
                if (dive.GraphableData.ContainsKey(GraphSeriesType.Depth))
                {
                    var depthData = dive.GraphableData[GraphSeriesType.Depth] as LineGraphGenericSeriesData;
                    if (depthData != null && depthData.SamplePoints.Count > 2)
                    {
                        var sampleRateTime = depthData.SamplePoints[1].x - depthData.SamplePoints[0].x;
                        if (sampleRatesFound.Contains(sampleRateTime) == false)
                            sampleRatesFound.Add(sampleRateTime);
                    }
                }
            }

            return sampleRatesFound;
        }

        /// <summary>
        /// Returns the smallest multiplier from 1 to 3 for which the dive spacing times it divides
        /// evenly by the target, or 0 if none does. Spacing 10 with target 2 gives 1, spacing 3
        /// with target 2 gives 2 (6 % 2 == 0), and spacing 5 with target 4 gives 0. The caller only
        /// checks for 0.
        /// </summary>
        private static int GetSampleIntervalForSampleRate(float diveSampleRate, float targetSampleRate)
        {
            for (int i = 1; i <= 3; i++)
                if ((diveSampleRate * i) % targetSampleRate == 0)
                    return i;

            return 0;
        }

        private static List<Vector2> InterpolateSampleList(List<Vector2> samplesToInterpolate, float targetSampleRate)
        {
            if (samplesToInterpolate.Count < 2)
                return samplesToInterpolate;

            //Work out the interval
            var diveSampleRate = samplesToInterpolate[1].x - samplesToInterpolate[0].x;
            // Lists already as fine as the target, or finer, are returned unchanged.
            if (diveSampleRate <= targetSampleRate)
                return samplesToInterpolate;
            var interval = GetSampleIntervalForSampleRate(diveSampleRate, targetSampleRate);
            if (interval == 0)
                return samplesToInterpolate;

            //Do interpolation
            var interpolatedSampleList = new List<Vector2>();
            // The first point is copied as is; new points then fall at i × target for i from 1,
            // counted from time zero rather than from the first point's x.
            interpolatedSampleList.Add(samplesToInterpolate[0]);

            // Output length is count × (spacing / target), truncated; 5 points every 10 s with
            // target 2 give 25.
            int interpolatedTimePoints = (int)(samplesToInterpolate.Count * (diveSampleRate / targetSampleRate));

            // Index of the first source point at or after the current target time. It only moves
            // forward, so source points must be in ascending time order.
            int previousSampleIndex = 1;

            for (int i = 1; i < interpolatedTimePoints; i++)
            {
                while (previousSampleIndex < samplesToInterpolate.Count &&
                       samplesToInterpolate[previousSampleIndex].x < targetSampleRate * i)
                    previousSampleIndex++;

                // Target times past the last source point are skipped, and every later iteration
                // skips as well.
                if (previousSampleIndex >= samplesToInterpolate.Count)
                    continue;

                // When this expression is zero, the original source point is copied instead of a
                // blended one and the index steps past it; target 2, spacing 10 and i = 5 give 10
                // % 10 * 5 = 0.
                if ((targetSampleRate * i) % diveSampleRate * i == 0)
                {
                    interpolatedSampleList.Add(samplesToInterpolate[previousSampleIndex]);
                    previousSampleIndex++;
                    continue;
                }

                // The blend weight comes from how far the target time lies before the next source
                // point. Points (0, 0) and (10, 20) with target time 4 give timeDelta 6,
                // percentage 0.4 and value 8; Mathf.Lerp clamps the weight to 0–1.
                float timeDelta = samplesToInterpolate[previousSampleIndex].x - (targetSampleRate * i);
                float percentage = 1 - (timeDelta / diveSampleRate);

                float interpolatedValue = Mathf.Lerp(samplesToInterpolate[previousSampleIndex - 1].y,
                                                        samplesToInterpolate[previousSampleIndex].y, percentage);

                interpolatedSampleList.Add(new Vector2(i * targetSampleRate, interpolatedValue));
            }

            return interpolatedSampleList;
        }

        /// <summary>
        /// Puts the resampled list on the same object and returns that object; other types, and
        /// series with two or fewer points, come back untouched.
        /// </summary>
        private static object InterpolateGenericSeriesData(object dataSet, float targetSampleRate)
        {
            var cast = dataSet as LineGraphGenericSeriesData;

            if (cast != null)
            {
                if (cast.SamplePoints.Count <= 2)
                    return dataSet;

                cast.SamplePoints = InterpolateSampleList(cast.SamplePoints, targetSampleRate);
                return cast;
            }

            return dataSet;
        }

        /// <summary>
        /// Each sub-list is resampled in place, except sub-lists of two or fewer points.
        /// </summary>
        private static object InterpolateMultiSeriesData(object dataSet, float targetSampleRate)
        {
            var cast = dataSet as LineGraphMultiSeriesListData;

            if (cast != null)
            {
                for (int i = 0; i < cast.MultiSeriesPoints.Count; i++)
                {
                    if (cast.MultiSeriesPoints[i].Count <= 2)
                        continue;

                    cast.MultiSeriesPoints[i] = InterpolateSampleList(cast.MultiSeriesPoints[i], targetSampleRate);
                }
                return cast;
            }

            return dataSet;
        }

        private static object InterpolatePressureSeriesData(object dataSet, float targetSampleRate)
        {
            var cast = dataSet as GraphPressureData;

            if (cast != null)
            {
                // The return value is not needed, because each tank's SamplePoints list is
                // replaced on the tank object itself.
                for (int i = 0; i < cast.TankInfo.Count; i++)
                    InterpolateValidPointsSeriesData(cast.TankInfo[i], targetSampleRate);
                return cast;
            }

            return dataSet;
        }

        /// <summary>
        /// Only SamplePoints is resampled; ValidDataPointSets and CurrentSetBeingAssembled keep
        /// their original points.
        /// </summary>
        private static object InterpolateValidPointsSeriesData(object dataSet, float targetSampleRate)
        {
            var cast = dataSet as GraphValidPointsData;

            if (cast != null)
            {
                if (cast.SamplePoints.Count <= 2)
                    return dataSet;

                cast.SamplePoints = InterpolateSampleList(cast.SamplePoints, targetSampleRate);
                return cast;
            }

            return dataSet;
        }
    }
}
