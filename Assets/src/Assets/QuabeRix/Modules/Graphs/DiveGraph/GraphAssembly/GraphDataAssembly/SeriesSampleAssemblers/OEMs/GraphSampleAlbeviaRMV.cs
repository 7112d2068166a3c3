/*
 * Builds an RMV series from Albevia samples for the dive graph, split into segments at samples
 * whose RMV value parses to an AI message. Each sample without RawBytes extends LargestTimePoint.
 * When AI is enabled for the dive, it then either adds a message point and closes the open
 * segment, or adds an interpreted, unit-converted value to the open segment and to SamplePoints.
 * The last open segment is closed after the loop, and merging and time offsetting use the shared
 * valid-points utilities.
 */
using DiveLogUtils = Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using static Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.AiLineSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm;
using DiveLogModels;
using CalraTo;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers.OEMs
{
    internal class GraphSampleAlbeviaRMV : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            // No bounds are seeded, so MinValue and MaxValue start from the object's defaults.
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
            // Recorded before the AI check, so the time span covers the dive even when no points
            // are added.
            if (sample.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
                sampleData.LargestTimePoint = sample.TimeSinceStartInSeconds;

            if (DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog) == false)
                return;

            string aiMessage = AlbeviaTempSampleMessages.ParseAlbeviaRMVMessage(sample.AlbeviaRMV);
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

            // A message closes the current segment so the line is broken there; an empty set is
            // never added.
            if (sampleData.CurrentSetBeingAssembled.Count > 0)
            {
                sampleData.ValidDataPointSets.Add(sampleData.CurrentSetBeingAssembled);
                sampleData.CurrentSetBeingAssembled = new List<Vector2>();
            }
        }

        private void AddDataPoint(GraphValidPointsData sampleData, DiveLogSample sample)
        {
            // The raw RMV field is interpreted first and treated as liters. When the volume
            // setting equals LengthUnits.Feet it is converted to cubic feet, so bounds and points
            // share that unit.
            float sacRate = AlbeviaUtil.GetInterpretedRMVValue(sample.AlbeviaRMV);

            if (Settings.VolumeUnit == CalraTo.SettingDefinitions.LengthUnits.Feet)
                sacRate = CalraTo.UnitConverter.LitersToCuft(sacRate);

            if (sacRate > sampleData.MaxValue)
                sampleData.MaxValue = sacRate;
            if (sacRate < sampleData.MinValue)
                sampleData.MinValue = sacRate;

            sampleData.CurrentSetBeingAssembled.Add(new Vector2(sample.TimeSinceStartInSeconds, sacRate));
            sampleData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, sacRate));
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
