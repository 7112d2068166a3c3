/*
 * Builds a remaining-gas-percent series from Albevia samples, broken into segments at samples
 * whose value parses to an AI message. Samples with RawBytes are skipped, and for the rest
 * LargestTimePoint is extended. When AI is enabled for the dive, each sample either adds a message
 * point and closes the open segment, or adds its raw percent to the open segment and to
 * SamplePoints. The final open segment is closed after the loop, and merging and time offsetting
 * use the shared valid-points utilities.
 */
using DiveLogUtils = Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using static Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.AiLineSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using DiveLogModels;
using CalraTo;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers.OEMs
{
    internal class GraphSampleAlbeviaPercentAir : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            // No bounds are seeded here, so MinValue keeps the object's default and MaxValue grows
            // from it.
            var seriesData = new GraphValidPointsData();
            foreach (var sample in diveLogRecords)
            {
                if (sample.RawBytes != null)
                    continue;

                SetSampleDataPoint(seriesData, diveLog, sample);
            }

            if (seriesData.CurrentSetBeingAssembled.Count > 0)
                seriesData.ValidDataPointSets.Add(seriesData.CurrentSetBeingAssembled);

            return seriesData;
        }

        private void SetSampleDataPoint(GraphValidPointsData sampleData, DiveLog diveLog, DiveLogSample sample)
        {
            // Set before the AI check, so the time axis covers the dive even when AI is off and no
            // points are added.
            if (sample.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
                sampleData.LargestTimePoint = sample.TimeSinceStartInSeconds;

            if (DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog) == false)
                return;

            string aiMessage = AlbeviaTempSampleMessages.ParseAlbeviaGasPercentMessage(sample.AlbeviaGasPercentRemaining);
            if (string.IsNullOrEmpty(aiMessage) == false)
            {
                AddMessage(sampleData, sample, aiMessage);
            }
            else
            {
                AddDataPoint(sampleData, sample);
            }
        }
        private void AddMessage(GraphValidPointsData sampleData, DiveLogSample sample, string message)
        {
            sampleData.AiMessagePoints.Add(new AiLineSeries.AiMessagePoint() { TimePoint = sample.TimeSinceStartInSeconds, Message = message });

            // Closing the segment here makes the line break at the message; an empty open set is
            // never added.
            if (sampleData.CurrentSetBeingAssembled.Count > 0)
            {
                sampleData.ValidDataPointSets.Add(sampleData.CurrentSetBeingAssembled);
                sampleData.CurrentSetBeingAssembled = new List<Vector2>();
            }
        }
        private void AddDataPoint(GraphValidPointsData sampleData, DiveLogSample sample)
        {
            // The percent is used as logged, with no unit conversion, and only the upper bound is
            // tracked.
            if (sample.AlbeviaGasPercentRemaining > sampleData.MaxValue)
                sampleData.MaxValue = sample.AlbeviaGasPercentRemaining;

            sampleData.CurrentSetBeingAssembled.Add(new Vector2(sample.TimeSinceStartInSeconds, sample.AlbeviaGasPercentRemaining));
            sampleData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, sample.AlbeviaGasPercentRemaining));
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            return GraphDataMergeUtil.MergeGraphValidPointsData(dataObjectList);
        }

        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return GraphDataTimeOffsetUtil.OffsetGraphValidPointsData(dataObject, offsetBy);
        }
    }
}
