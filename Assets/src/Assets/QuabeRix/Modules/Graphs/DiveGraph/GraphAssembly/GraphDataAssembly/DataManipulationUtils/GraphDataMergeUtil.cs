/*
 * Joins the graph data of several dives into one data set per series type, laying each dive after
 * the one before it on the time axis. MergeIntoOneDataSet groups the values of every input
 * dictionary by series type and passes each group to the assembler that GraphSeriesDictionaries
 * registers for that type. The per-type methods below take such a group, skip entries of any other
 * type, and build a new object. The generic method shifts each dive by the x of the previous
 * dive's last sample. The multi-series and valid-points methods shift by the running sum of
 * LargestTimePoint. Pressure data is not joined.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using static Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.AiLineSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using UnityEngine;
using Castle.Core.Internal;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils
{
    public static class GraphDataMergeUtil
    {
        /// <summary>
        /// Combines identical series data from a list of data containers into one data store, using the sample assembler registered for each series type.
        /// </summary>
        public static Dictionary<GraphSeriesType, object> MergeIntoOneDataSet(List<Dictionary<GraphSeriesType, object>> graphSampleList)
        {
            // Series type to the values found for it, kept in input order, so dive order decides
            // the order along the time axis after merging.
            Dictionary<GraphSeriesType, List<object>> allSeriesDataSets = new Dictionary<GraphSeriesType, List<object>>();
            foreach (Dictionary<GraphSeriesType, object> sampleData in graphSampleList)
            {
                foreach (KeyValuePair<GraphSeriesType, object> kvp in sampleData)
                {
                    // The first dictionary that holds a type creates its list; later ones append
                    // to it, so a type missing from some dives just has a shorter list.
                    if (!allSeriesDataSets.ContainsKey(kvp.Key))
                    {
                        allSeriesDataSets.Add(kvp.Key, new List<object>());
                    }
                    allSeriesDataSets[kvp.Key].Add(kvp.Value);
                }
            }
            Dictionary<GraphSeriesType, object> mergedSeriesData = new Dictionary<GraphSeriesType, object>();
            foreach (KeyValuePair<GraphSeriesType, List<object>> kvp in allSeriesDataSets)
            {
                // The assembler for the type decides how the group is combined; the lookup uses
                // the series type as key, so every type in the input needs a registered assembler.
                object mergedData = GraphSeriesDictionaries.GraphSeriesSampleAssemblers[kvp.Key].MergeDataSets(allSeriesDataSets[kvp.Key]);
                // A null from the assembler leaves the type out of the result rather than storing
                // a null value.
                if (mergedData != null)
                {
                    mergedSeriesData[kvp.Key] = mergedData;
                }
            }
            return mergedSeriesData;
        }

        /// <summary>
        /// Merges a list of generic series graph data objects into one object, appending each set after the previous one on the time axis.
        /// </summary>
        public static object MergeGenericSeriesData(List<object> dataObjectList)
        {
            LineGraphGenericSeriesData graphData = new LineGraphGenericSeriesData();
            // Running end of the merged time axis: after each dive it holds the shifted x of that
            // dive's last sample.
            float timeOffset = 0;
            foreach (object data in dataObjectList)
            {
                LineGraphGenericSeriesData genericSeriesData = data as LineGraphGenericSeriesData;
                if (genericSeriesData != null)
                {
                    // Only the y of MaxValue is carried over, as the largest y seen across all
                    // dives; its x keeps the default of the new object.
                    if (genericSeriesData.MaxValue.y > graphData.MaxValue.y)
                    {
                        graphData.MaxValue.y = genericSeriesData.MaxValue.y;
                    }
                    // The shift for this dive is fixed before its samples are read, because
                    // timeOffset changes with each point. For example, dive A with x 0, 1, 2
                    // leaves the offset at 2, so dive B with x 0, 1 is stored at x 2, 3 and the
                    // offset becomes 3.
                    float previousData = timeOffset;
                    for (int i = 0; i < genericSeriesData.SamplePoints.Count; i++)
                    {
                        Vector2 point = genericSeriesData.SamplePoints[i];
                        point.x += previousData;
                        timeOffset = point.x;
                        graphData.SamplePoints.Add(point);
                    }
                    // A dive with no samples leaves timeOffset unchanged, so LargestTimePoint
                    // repeats the previous end.
                    graphData.LargestTimePoint = timeOffset;
                }
            }
            return graphData;
        }

        /// <summary>
        /// Merges a list of multi series graph data objects into one object, appending each set after the previous one on the time axis.
        /// </summary>
        public static object MergeGraphMultiSeriesListData(List<object> dataObjectList)
        {
            LineGraphMultiSeriesListData graphData = new LineGraphMultiSeriesListData();
            // Unlike the generic merge, the offset comes from each dive's LargestTimePoint, not
            // from the x of its last sample.
            float timeOffset = 0;
            foreach (object data in dataObjectList)
            {
                LineGraphMultiSeriesListData multiSeriesListData = data as LineGraphMultiSeriesListData;
                if (multiSeriesListData != null)
                {
                    if (multiSeriesListData.MaxValue > graphData.MaxValue)
                    {
                        graphData.MaxValue = multiSeriesListData.MaxValue;
                    }
                    float previousLargestTime = timeOffset;
                    // The end moves only for a dive with a positive LargestTimePoint that reaches
                    // past the current end. For example, dives with LargestTimePoint 10 and then 5
                    // give shifts of 0 and 10 and a total of 15.
                    if (multiSeriesListData.LargestTimePoint > 0 && multiSeriesListData.LargestTimePoint + previousLargestTime > graphData.LargestTimePoint)
                    {
                        graphData.LargestTimePoint = multiSeriesListData.LargestTimePoint + previousLargestTime;
                        timeOffset = multiSeriesListData.LargestTimePoint + previousLargestTime;
                    }
                    for (int j = 0; j < multiSeriesListData.MultiSeriesPoints.Count; j++)
                    {
                        for (int i = 0; i < multiSeriesListData.MultiSeriesPoints[j].Count; i++)
                        {
                            Vector2 point = multiSeriesListData.MultiSeriesPoints[j][i];
                            point.x += previousLargestTime;
                            // Sub-series j of every dive is appended to sub-series j of the
                            // result, so the new object must already hold a list at each index
                            // used here.
                            graphData.MultiSeriesPoints[j].Add(point);
                        }
                    }
                }
            }
            return graphData;
        }

        /// <summary>
        /// Returns an empty pressure data object; pressure data is not merged.
        /// </summary>
        public static object MergePressureData(List<object> dataObjectList)
        {
            // The input is ignored; callers always get a new, empty pressure object.
            return new GraphPressureData();
        }

        /// <summary>
        /// Merges a list of valid points graph data objects into one object, appending each set after the previous one on the time axis.
        /// </summary>
        public static object MergeGraphValidPointsData(List<object> dataObjectList)
        {
            GraphValidPointsData graphData = new GraphValidPointsData();
            float timeOffset = 0;
            foreach(object data in dataObjectList)
            {
                GraphValidPointsData multiSeriesListData = data as GraphValidPointsData;
                if (multiSeriesListData != null)
                {
                    if (multiSeriesListData.MaxValue > graphData.MaxValue)
                    {
                        graphData.MaxValue = multiSeriesListData.MaxValue;
                    }
                    // Same offset rule as the multi-series merge: a dive with LargestTimePoint 0
                    // or less does not move the end, so the next dive starts at the same shift.
                    float previousLargestTime = timeOffset;
                    if (multiSeriesListData.LargestTimePoint > 0)
                    {
                        if (multiSeriesListData.LargestTimePoint + previousLargestTime > graphData.LargestTimePoint)
                        {
                            graphData.LargestTimePoint = multiSeriesListData.LargestTimePoint + previousLargestTime;
                            timeOffset = multiSeriesListData.LargestTimePoint + previousLargestTime;
                        }
                    }
                    for (int j = 0; j < multiSeriesListData.SamplePoints.Count; j++)
                    {
                        Vector2 point = multiSeriesListData.SamplePoints[j];
                        point.x += previousLargestTime;
                        graphData.SamplePoints.Add(point);
                    }
                    for (int j = 0; j < multiSeriesListData.ValidDataPointSets.Count; j++)
                    {
                        // Each valid-point set is copied with its x shifted and added as a new
                        // set, so sets from different dives stay separate and are not joined by
                        // index.
                        List<Vector2> additionalData = new List<Vector2>();
                        for (int i = 0; i < multiSeriesListData.ValidDataPointSets[j].Count; i++)
                        {
                            Vector2 additionalPoint = new Vector2(multiSeriesListData.ValidDataPointSets[j][i].x + previousLargestTime, multiSeriesListData.ValidDataPointSets[j][i].y);
                            additionalData.Add(additionalPoint);
                        }
                        graphData.ValidDataPointSets.Add(additionalData);
                    }
                    // AI message points get the same time shift and keep their text, so messages
                    // stay next to the samples they mark.
                    for(int i = 0; i< multiSeriesListData.AiMessagePoints.Count; i++)
                    {
                        AiMessagePoint newPoint = new AiMessagePoint();
                        newPoint.TimePoint = multiSeriesListData.AiMessagePoints[i].TimePoint + previousLargestTime;
                        newPoint.Message = multiSeriesListData.AiMessagePoints[i].Message;
                        graphData.AiMessagePoints.Add(newPoint);
                    }
                }
            }
            return graphData;
        }
    }
}
