/*
 * Turns the graph data of many dives into range data: for each sample index, the largest, smallest
 * and average value across the dives, each labelled with the dive it came from or the number of
 * dives averaged. ConvertGraphDataToRangeData first passes the input through
 * GraphDataInterpolator.AdjustDataForSmallestSampleRate. It then visits every GraphSeriesType and
 * sends it to a collector for its category. The generic and valid-points collectors gather one
 * sample list per dive; the multi-series and pressure collectors gather one group per sub-series
 * or tank. All of them hand their lists to CreateRangeDataFromSamplePoints. The results come back
 * as one GraphableDataContainer per output dictionary.
 */
using System;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using static Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.AiLineSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using Castle.Core.Internal;
using I2.Loc;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils
{
    public static class GraphDataRangeConverter
    {
        /// <summary>
        /// Converts a list of dive data points to a maximum/minimum/average list of range data
        /// </summary>
        public static List<GraphableDataContainer> ConvertGraphDataToRangeData(List<GraphableDataContainer> dataSet)
        {
            // Output dictionaries by sub-series position. Index 0 always exists and holds the
            // single-series types and the first sub-series or tank; more dictionaries are added as
            // needed.
            List<Dictionary<GraphSeriesType, object>> rangeData = new List<Dictionary<GraphSeriesType, object>>();
            rangeData.Add(new Dictionary<GraphSeriesType, object>());
            // The collectors below read the adjusted list returned here, not the caller's original
            // one.
            dataSet = GraphDataInterpolator.AdjustDataForSmallestSampleRate(dataSet);
            foreach (GraphSeriesType enumType in Enum.GetValues(typeof(GraphSeriesType)))
            {
                // The categories are checked in this order and the first one that contains the
                // type wins, so a type in none of them adds nothing.
                if (GraphSeriesCategoryResolver.GenericDataSeries.Contains(enumType))
                {
                    GraphRangeData generatedRangeData = CreateRangeFromGenericSeriesData(dataSet, enumType);
                    if (generatedRangeData != null)
                    {
                        rangeData[0].Add(enumType, generatedRangeData);
                    }
                }
                else if (GraphSeriesCategoryResolver.MultiDataSeries.Contains(enumType))
                {
                    List<GraphRangeData> generatedRangeDataList = CreateRangeFromMultiSeriesData(dataSet, enumType);
                    if (generatedRangeDataList.IsNullOrEmpty() == false)
                    {
                        for (int i = 0; i < generatedRangeDataList.Count; i++)
                        {
                            // The range of sub-series i goes into dictionary i, adding
                            // dictionaries up to that index. For example, a type with three
                            // sub-series fills dictionaries 0, 1 and 2.
                            if (rangeData.Count < i + 1)
                            {
                                rangeData.Add(new Dictionary<GraphSeriesType, object>());
                            }
                            rangeData[i].Add(enumType, generatedRangeDataList[i]);
                        }
                    }
                }
                else if (GraphSeriesCategoryResolver.ValidDataSeries.Contains(enumType))
                {
                    GraphRangeData generatedRangeData = CreateRangeFromValidSeriesData(dataSet, enumType);
                    if (generatedRangeData != null)
                    {
                        rangeData[0].Add(enumType, generatedRangeData);
                    }
                }
                else if (GraphSeriesCategoryResolver.PressureDataSeries.Contains(enumType))
                {
                    List<GraphRangeData> generatedRangeDataList = CreateRangeFromPressureSeriesData(dataSet, enumType);
                    // Unlike the multi-series branch, only a null list is rejected. Null entries
                    // inside the list are stored as they are.
                    if (generatedRangeDataList != null)
                    {
                        for (int i = 0; i < generatedRangeDataList.Count; i++)
                        {
                            if (rangeData.Count < i + 1)
                            {
                                rangeData.Add(new Dictionary<GraphSeriesType, object>());
                            }
                            rangeData[i].Add(enumType, generatedRangeDataList[i]);
                        }
                    }
                }
            }
            // One container per dictionary. The dive number argument is null because range data
            // mixes several dives.
            List<GraphableDataContainer> generatedData = new List<GraphableDataContainer>();
            foreach(Dictionary<GraphSeriesType, object> dataObject in rangeData)
            {
                generatedData.Add(new GraphableDataContainer(dataObject, null));
            }
            return generatedData;
        }

        /// <summary>
        /// Creates Range data points from list of data samples for the multi series data captured for Graphing
        /// </summary>
        private static GraphRangeData CreateRangeDataFromSamplePoints(List<List<Vector2>> dataToRange, List<string> diveNumbers, int largestSampleCount)
        {
            // Null is returned when there are no sample lists or no dive numbers. dataToRange and
            // diveNumbers must run in parallel, because diveNumbers[i] labels list i.
            if (dataToRange.IsNullOrEmpty() || diveNumbers.IsNullOrEmpty())
                return null;

            GraphRangeData rangeData = new GraphRangeData();
            // One range column per sample index, up to largestSampleCount. Lists shorter than j
            // take no part in column j.
            for (int j = 0; j < largestSampleCount; j++)
            {
                // The maximum starts at 0 and the minimum at 100000, so a column whose values are
                // all negative reports a maximum of 0 and a column whose values are all above
                // 100000 reports a minimum of 100000; in both cases the dive number stays empty.
                float maxValue = 0;
                string maxDiveNumber = "";
                float minValue = 100000;
                string minDiveNumber = "";
                float averageNumber = 0;
                int divesAveraged = 0;
                // The column's time is the x of the first dive that has a sample at j. It stays -1
                // if no dive reaches j.
                float largestTime = -1;
                for (int i = 0; i < dataToRange.Count; i++)
                {
                    if (j < dataToRange[i].Count)
                    {
                        Vector2 point = dataToRange[i][j];
                        if (largestTime < 0)
                        {
                            largestTime = point.x;
                        }
                        divesAveraged++;
                        averageNumber += point.y;
                        // Strict comparisons keep the first dive on a tie, so the earlier dive in
                        // the list is the one named.
                        if (point.y > maxValue)
                        {
                            maxValue = point.y;
                            maxDiveNumber = diveNumbers[i];
                        }
                        if (point.y < minValue)
                        {
                            minValue = point.y;
                            minDiveNumber = diveNumbers[i];
                        }
                    }
                }
                // Each column adds a point and a text label to each of the three series: maximum,
                // average and minimum. The labels show the value rounded to two decimals with the
                // dive number or the count of dives.
                rangeData.MaxSeriesPoints.Add(new Vector2(largestTime, maxValue));
                rangeData.SeriesMessages_1.Add(new AiMessagePoint()
                {
                    TimePoint = largestTime,
                    Message = String.Format("{0} ({1} #{2})", Math.Round(maxValue, 2), ScriptLocalization.dive_common.dive, maxDiveNumber)
                });
                // For example, dives A (0,5),(1,7) and B (0,3) give column 0 a maximum of 5 from
                // A, a minimum of 3 from B and an average of 4 over 2 dives; column 1 has only A,
                // so all three are 7. With no dive at j this is 0/0, which is NaN for a float.
                float averaged = averageNumber / divesAveraged;
                rangeData.AverageSeriesPoints.Add(new Vector2(largestTime, averaged));
                rangeData.SeriesMessages_2.Add(new AiMessagePoint()
                {
                    TimePoint = largestTime,
                    Message = String.Format("{0} ({1} {2})", Math.Round(averaged, 2), divesAveraged, ScriptLocalization.dive_list.dives)
                });
                rangeData.MinimumSeriesPoints.Add(new Vector2(largestTime, minValue));
                rangeData.SeriesMessages_3.Add(new AiMessagePoint()
                {
                    TimePoint = largestTime,
                    Message = String.Format("{0} ({1} #{2})", Math.Round(minValue, 2), ScriptLocalization.dive_common.dive, minDiveNumber)
                });
                // These running maxima are replaced afterwards by the callers that set MaxValue or
                // LargestTimePoint themselves.
                rangeData.LargestTimePoint = largestTime > rangeData.LargestTimePoint ? largestTime : rangeData.LargestTimePoint;
                rangeData.MaxValue = maxValue > rangeData.MaxValue ? maxValue : rangeData.MaxValue;
            }
            return rangeData;
        }

        /// <summary>
        /// Creates a range data series from a list of graph data for generic single series data
        /// </summary>
        private static GraphRangeData CreateRangeFromGenericSeriesData(List<GraphableDataContainer> graphDataList, GraphSeriesType targetSeries)
        {
            // One sample list per dive that holds generic data for the series, with the matching
            // dive number at the same index.
            List<List<Vector2>> dataToRange = new List<List<Vector2>>();
            List<string> diveNumbers = new List<string>();
            int largestSampleCount = 0;
            float largestTimePoint = 0;
            float largestValue = 0;
            foreach (GraphableDataContainer graphData in graphDataList)
            {
                if (graphData.GraphableData.ContainsKey(targetSeries))
                {
                    LineGraphGenericSeriesData seriesData = graphData.GraphableData[targetSeries] as LineGraphGenericSeriesData;
                    if (seriesData != null)
                    {
                        dataToRange.Add(seriesData.SamplePoints);
                        diveNumbers.Add(graphData.DiveNumber);
                        largestTimePoint = seriesData.LargestTimePoint > largestTimePoint ? seriesData.LargestTimePoint : largestTimePoint;
                        largestSampleCount = seriesData.SamplePoints.Count > largestSampleCount ? seriesData.SamplePoints.Count : largestSampleCount;
                        largestValue = seriesData.MaxValue.y > largestValue ? seriesData.MaxValue.y : largestValue;
                    }
                }
            }
            // largestSampleCount is the longest dive, so every sample index of every dive gets a
            // column.
            GraphRangeData rangeData = CreateRangeDataFromSamplePoints(dataToRange, diveNumbers, largestSampleCount);
            if (rangeData == null)
                return null;
            // Both values are replaced by the maxima read from the dives' own data, not from the
            // range columns.
            rangeData.MaxValue = largestValue;
            rangeData.LargestTimePoint = largestTimePoint;
            return rangeData;
        }

        /// <summary>
        /// Creates a range data series from a list of graph data for multi series data
        /// </summary>
        private static List<GraphRangeData> CreateRangeFromMultiSeriesData(List<GraphableDataContainer> graphDataList, GraphSeriesType targetSeries)
        {
            // Group i collects sub-series i of every dive, so each group becomes one range result.
            List<List<List<Vector2>>> dataToRange = new List<List<List<Vector2>>>();
            List<List<string>> diveNumbers = new List<List<string>>();
            int largestSampleCount = 0;
            float largestValue = 0;
            foreach (GraphableDataContainer graphData in graphDataList)
            {
                if (graphData.GraphableData.ContainsKey(targetSeries))
                {
                    LineGraphMultiSeriesListData seriesData = graphData.GraphableData[targetSeries] as LineGraphMultiSeriesListData;
                    if (seriesData != null && !seriesData.MultiSeriesPoints.IsNullOrEmpty())
                    {
                        for (int i = 0; i < seriesData.MultiSeriesPoints.Count; i++)
                        {
                            // The first dive with more sub-series than seen so far opens the new
                            // groups. A dive with fewer sub-series simply adds nothing to the
                            // higher groups.
                            if (i > dataToRange.Count - 1)
                            {
                                dataToRange.Add(new List<List<Vector2>>());
                                diveNumbers.Add(new List<string>());
                            }
                            dataToRange[i].Add(seriesData.MultiSeriesPoints[i]);
                            // Each group keeps its own dive numbers, so position i in a group
                            // matches the dive of its series i.
                            diveNumbers[i].Add(graphData.DiveNumber);
                        }
                        // The column count is taken only from sub-series 0 of each dive and is
                        // shared by every group, so any longer sub-series is cut off at that
                        // length.
                        largestSampleCount = seriesData.MultiSeriesPoints[0].Count > largestSampleCount ? seriesData.MultiSeriesPoints[0].Count : largestSampleCount;
                        largestValue = seriesData.MaxValue > largestValue ? seriesData.MaxValue : largestValue;
                    }
                }
            }
            // Each group can yield null when it holds no lists; null entries keep their place in
            // the list and are skipped below.
            List<GraphRangeData> rangeDataList = new List<GraphRangeData>();
            for (int i = 0; i < dataToRange.Count; i++)
            {
                rangeDataList.Add(CreateRangeDataFromSamplePoints(dataToRange[i], diveNumbers[i], largestSampleCount));
            }
            for (int i = 0; i < rangeDataList.Count; i++)
            {
                if (rangeDataList[i] != null)
                {
                    // Group i takes subtype i of the series, so the series needs at least as many
                    // subtypes as there are groups.
                    List<GraphSeriesSubtype> subTypes = GraphSeriesCategoryResolver.GetSeriesSubtypeForSeries(targetSeries);
                    rangeDataList[i].SubType = subTypes[i];
                    // The same largest value across all dives and sub-series goes to every group,
                    // which gives all of them one common scale.
                    rangeDataList[i].MaxValue = largestValue;
                }
            }
            return rangeDataList;
        }

        /// <summary>
        /// Creates a range data series from a list of graph data for pressure data
        /// </summary>
        private static List<GraphRangeData> CreateRangeFromPressureSeriesData(List<GraphableDataContainer> graphDataList, GraphSeriesType targetSeries)
        {
            // Group i collects tank i of every dive, like the multi-series collector but with a
            // sample count kept for each tank.
            List<List<List<Vector2>>> dataToRange = new List<List<List<Vector2>>>();
            List<List<string>> diveNumbers = new List<List<string>>();
            // Sample counts are kept per tank, so each tank's range covers its own longest dive.
            // This differs from the multi-series case, where every group uses the count of
            // sub-series 0.
            List<int> tankSampleCounts = new List<int>();
            float largestValue = 0;
            foreach (GraphableDataContainer graphData in graphDataList)
            {
                if (graphData.GraphableData.ContainsKey(targetSeries))
                {
                    GraphPressureData seriesData = graphData.GraphableData[targetSeries] as GraphPressureData;
                    if (seriesData != null)
                    {
                        for(int i = 0; i< seriesData.TankInfo.Count; i++)
                        {
                            // A tank index opens its group even when this dive's samples for it
                            // are empty, so groups line up with tank numbers.
                            if(i >= dataToRange.Count)
                            {
                                dataToRange.Add(new List<List<Vector2>>());
                                diveNumbers.Add(new List<string>());
                                tankSampleCounts.Add(0);
                            }
                            List<Vector2> validSeries = seriesData.TankInfo[i].SamplePoints;
                            // Empty tank series are left out together with their dive number,
                            // which keeps the group's lists and dive numbers in step.
                            if (!validSeries.IsNullOrEmpty())
                            {
                                dataToRange[i].Add(validSeries);
                                diveNumbers[i].Add(graphData.DiveNumber);
                                tankSampleCounts[i] = validSeries.Count > tankSampleCounts[i] ? validSeries.Count : tankSampleCounts[i];
                                largestValue = seriesData.TankInfo[i].MaxValue > largestValue ? seriesData.TankInfo[i].MaxValue : largestValue;
                            }
                        }
                        // Dive numbers are kept per tank alongside that tank's samples, so each
                        // tank list stays in step with its dive numbers.
                    }
                }
            }
            List<GraphRangeData> rangeDataList = new List<GraphRangeData>();
            for (int i = 0; i < dataToRange.Count; i++)
            {
                // A tank with no samples in any dive gives null, and that null stays at the tank's
                // position in the list.
                rangeDataList.Add(CreateRangeDataFromSamplePoints(dataToRange[i], diveNumbers[i], tankSampleCounts[i]));
                // The subtype follows the tank index, and the largest value across all tanks is
                // shared as the common scale.
                if (rangeDataList[i] != null)
                {
                    List<GraphSeriesSubtype> subTypes = GraphSeriesCategoryResolver.GetSeriesSubtypeForSeries(targetSeries);
                    rangeDataList[i].SubType = subTypes[i];
                    rangeDataList[i].MaxValue = largestValue;
                }
            }
            return rangeDataList;
        }

        /// <summary>
        /// Creates a range data series from a list of graph data for valid point data
        /// </summary>
        private static GraphRangeData CreateRangeFromValidSeriesData(List<GraphableDataContainer> graphDataList, GraphSeriesType targetSeries)
        {
            // Same collection as the generic case, but from the SamplePoints of valid-points data,
            // leaving out dives whose list is empty.
            List<List<Vector2>> dataToRange = new List<List<Vector2>>();
            List<string> diveNumbers = new List<string>();
            int largestSampleCount = 0;
            float largestTimePoint = 0;
            float largestValue = 0;
            foreach (GraphableDataContainer graphData in graphDataList)
            {
                if (graphData.GraphableData.ContainsKey(targetSeries))
                {
                    GraphValidPointsData seriesData = graphData.GraphableData[targetSeries] as GraphValidPointsData;
                    if (seriesData != null)
                    {
                        List<Vector2> validSeries = seriesData.SamplePoints;
                        if(!validSeries.IsNullOrEmpty())
                        {
                            dataToRange.Add(validSeries);
                            diveNumbers.Add(graphData.DiveNumber);
                            largestSampleCount = validSeries.Count > largestSampleCount ? validSeries.Count : largestSampleCount;
                            largestValue = seriesData.MaxValue > largestValue ? seriesData.MaxValue : largestValue;
                        }
                    }
                }
            }
            // Only SamplePoints are ranged; the valid-point sets and AI messages of the dives are
            // not read here.
            GraphRangeData rangeData = CreateRangeDataFromSamplePoints(dataToRange, diveNumbers, largestSampleCount);
            if (rangeData == null)
                return null;
            // MaxValue is the largest MaxValue among the dives that added samples.
            rangeData.MaxValue = largestValue;
            rangeData.LargestTimePoint = largestTimePoint;
            return rangeData;
        }
    }
}
