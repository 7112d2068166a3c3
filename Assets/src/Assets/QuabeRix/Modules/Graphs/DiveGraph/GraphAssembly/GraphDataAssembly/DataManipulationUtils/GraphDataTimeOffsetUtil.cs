/*
 * Shifts the x (time) values of the graph's series data so that each data set starts at a given
 * time. The amount to move is worked out from each set's current start. OffsetDataSetTimePoints
 * sends each series to its registered assembler's OffsetDataSetTime, and those come back to the
 * typed helpers here. Each helper changes the given object in place, returns that same object, and
 * returns input of another type unchanged. Pressure data is shifted tank by tank through
 * OffsetGraphValidPointsData. After a shift, every helper except the pressure one resets or moves
 * LargestTimePoint.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Castle.Core.Internal;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils
{
    public static class GraphDataTimeOffsetUtil
    {
        /// <summary>
        /// The assembler is found with the dictionary indexer, so a series type without a
        /// registered assembler throws. Series whose offset result is null are left out of the
        /// returned dictionary.
        /// </summary>
        public static Dictionary<GraphSeriesType, object> OffsetDataSetTimePoints(Dictionary<GraphSeriesType, object> dataSet, float byAmount)
        {
            var offsetDataSet = new Dictionary<GraphSeriesType, object>();
            foreach (var kvp in dataSet)
            {
                var assembler = GraphSeriesDictionaries.GraphSeriesSampleAssemblers[kvp.Key];
                var offsetData = assembler.OffsetDataSetTime(kvp.Value, byAmount);
                if (offsetData != null)
                {
                    offsetDataSet.Add(kvp.Key, offsetData);    
                }
            }

            return offsetDataSet;
        }

        /// <summary>
        /// Here timeToAdd is the new start time, not an amount to add. With a first sample at x =
        /// 10 and timeToAdd = 100, delta is 90 and every point moves by 90. A delta of zero returns
        /// the data untouched.
        /// </summary>
        public static object OffsetGenericSeriesData(object dataObject, float timeToAdd)
        {
            var genericSeriesData = dataObject as LineGraphGenericSeriesData;
            if (genericSeriesData == null)
            {
                return dataObject;
            }

            var startingPoint = genericSeriesData.SamplePoints.FirstOrDefault().x;
            var delta = timeToAdd - startingPoint;
            if (delta == 0)
            {
                return genericSeriesData;
            }
            for (int i = 0; i < genericSeriesData.SamplePoints.Count; i++)
            {
                var toAdd = genericSeriesData.SamplePoints[i];
                toAdd.x += delta;
                genericSeriesData.SamplePoints[i] = toAdd;
            }

            // The largest time point is taken from the last sample, which assumes the samples are
            // in time order. MaxValue moves with the points so the max-depth milestone stays lined
            // up.
            genericSeriesData.LargestTimePoint = genericSeriesData.SamplePoints.LastOrDefault().x;
            genericSeriesData.MaxValue.x += delta;
            return genericSeriesData;
        }

        /// <summary>
        /// Moves all sub-series by one shared delta so they stay aligned with each other. Empty
        /// sub-series are skipped.
        /// </summary>
        public static object OffsetGraphMultiSeriesListData(object dataObject, float timeToAdd)
        {
            var dataSeriesList = dataObject as LineGraphMultiSeriesListData;
            if (dataSeriesList == null)
            {
                return dataObject;
            }

            if (dataSeriesList.MultiSeriesPoints.IsNullOrEmpty())
            {
                return dataObject;
            }

            // Only the first point of the first sub-series sets the start used for the delta.
            var startingPoint = dataSeriesList.MultiSeriesPoints[0].FirstOrDefault().x;
            var delta = timeToAdd - startingPoint;
            if (delta == 0)
            {
                return dataSeriesList;
            }

            for (int i = 0; i < dataSeriesList.MultiSeriesPoints.Count; i++)
            {
                if (dataSeriesList.MultiSeriesPoints[i].IsNullOrEmpty())
                {
                    continue;
                }

                for (int j = 0; j < dataSeriesList.MultiSeriesPoints[i].Count; j++)
                {
                    var toAdd = dataSeriesList.MultiSeriesPoints[i][j];
                    toAdd.x += delta;
                    dataSeriesList.MultiSeriesPoints[i][j] = toAdd;
                }
            }

            // LargestTimePoint is the end of the sub-series that ends last.
            dataSeriesList.LargestTimePoint = dataSeriesList.MultiSeriesPoints.Max(points => points.IsNullOrEmpty() ? 0 : points.Last().x);
            return dataSeriesList;
        }

        /// <summary>
        /// Each tank is shifted on its own, so each tank's earliest point moves to timeToAdd. Tanks
        /// that began at different times end up with the same start.
        /// </summary>
        public static object OffsetGraphPressureData(object dataObject, float timeToAdd)
        {
            var pressureData = dataObject as GraphPressureData;
            if (pressureData == null)
            {
                return dataObject;
            }

            for (int i = 0; i < pressureData.TankInfo.Count; i++)
            {
                pressureData.TankInfo[i] = (GraphValidPointsData) OffsetGraphValidPointsData(pressureData.TankInfo[i], timeToAdd);
            }
            return pressureData;
        }

        /// <summary>
        /// Moves the samples, every valid-point segment and the AI message times by the same delta.
        /// The segments and message points keep their y values and messages.
        /// </summary>
        public static object OffsetGraphValidPointsData(object dataObject, float timeToAdd)
        {
            var pointsData = dataObject as GraphValidPointsData;
            if (pointsData == null)
            {
                return dataObject;
            }

            var startingPoint = pointsData.SamplePoints.FirstOrDefault().x;
            var aiOffset = pointsData.AiMessagePoints.Count > 0 ? pointsData.AiMessagePoints[0].TimePoint : startingPoint;
            // The earlier of the first sample and the first AI message sets the start, so neither
            // one lands before timeToAdd; without messages the first sample sets it.
            var startingPointToUse = startingPoint <= aiOffset ? startingPoint : aiOffset;
            var delta = timeToAdd - startingPointToUse;
            if (delta == 0)
            {
                return pointsData;
            }
            for (int i = 0; i < pointsData.SamplePoints.Count; i++)
            {
                var toAdd = pointsData.SamplePoints[i];
                toAdd.x += delta;
                pointsData.SamplePoints[i] = toAdd;
            }

            // The valid segments get the delta from the samples and messages and are not used to
            // find the start, so their relative position is kept.
            for (int i = 0; i < pointsData.ValidDataPointSets.Count; i++)
            {
                for (int j = 0; j < pointsData.ValidDataPointSets[i].Count; j++)
                {
                    var newValue = new Vector2(pointsData.ValidDataPointSets[i][j].x + delta, pointsData.ValidDataPointSets[i][j].y);
                    pointsData.ValidDataPointSets[i][j] = newValue;
                }
            }

            for (int i = 0; i < pointsData.AiMessagePoints.Count; i++)
            {
                var newPoint = new AiLineSeries.AiMessagePoint()
                {
                    TimePoint = pointsData.AiMessagePoints[i].TimePoint + delta, 
                    Message = pointsData.AiMessagePoints[i].Message,
                };
                pointsData.AiMessagePoints[i] = newPoint;
            }

            // LargestTimePoint is reset to the last sample's x, which is not necessarily the
            // latest message time.
            pointsData.LargestTimePoint = pointsData.SamplePoints.LastOrDefault().x;
            return pointsData;
        }

        /// <summary>
        /// Unlike the other helpers, the start is taken from the stored OffsetValue and not from
        /// the first event. All events and LargestTimePoint then move by the difference.
        /// </summary>
        public static object OffsetEventData(object dataObject, float timeToAdd)
        {
            var pointsData = dataObject as GraphEventData;
            if (pointsData == null)
            {
                return dataObject;
            }

            float startingPoint = pointsData.OffsetValue;
            var delta = timeToAdd - startingPoint;
            if (delta == 0)
            {
                return pointsData;
            }
            
            for (int i = 0; i < pointsData.EventDataObjectList.Count; i++)
            {
                var newValue = delta + pointsData.EventDataObjectList[i].TimePoint;
                pointsData.EventDataObjectList[i].TimePoint = newValue;
                // After the shift, OffsetValue holds the new start, so the next shift is measured
                // from it. It is only updated when at least one event exists.
                pointsData.OffsetValue = timeToAdd;
            }

            pointsData.LargestTimePoint += delta;
            return pointsData;
        }
    }
}
