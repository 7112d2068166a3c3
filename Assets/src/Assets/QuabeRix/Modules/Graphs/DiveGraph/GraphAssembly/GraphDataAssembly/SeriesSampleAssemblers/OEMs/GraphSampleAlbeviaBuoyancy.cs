/*
 * Builds a buoyancy series from Albevia samples, split into segments wherever a sample carries an
 * AI message instead of a value. For each sample without RawBytes, SetSampleDataPoint first
 * extends LargestTimePoint. Then, if AI is enabled for the dive, it either records a message point
 * and closes the open segment, or appends a converted value to the open segment and to
 * SamplePoints. The last open segment is closed after the loop, and merging and time offsetting go
 * to the shared valid-points utilities.
 */
using DiveLogUtils = Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using static Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.AiLineSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm;
using Castle.Core.Internal;
using DiveLogModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers.OEMs
{
    public class GraphSampleAlbeviaBuoyancy : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var seriesData = new GraphValidPointsData();
            // Both bounds start at 0.5, so the range always includes it even when every value lies
            // on one side.
            seriesData.MinValue = 0.5f;
            seriesData.MaxValue = 0.5f; //Kg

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
            // Updated before the AI check, so the time span covers the whole dive even when no
            // points are added.
            if (sample.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
                sampleData.LargestTimePoint = sample.TimeSinceStartInSeconds;

            if (DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog) == false)
                return;

            string aiMessage = AlbeviaTempSampleMessages.ParseAlbeviaBuoyancyMessage(sample.AlbeviaBuoyancyGrams);

            if (string.IsNullOrEmpty(aiMessage) == false)
            {
                AddMessage(sampleData, sample, aiMessage);
            }
            else
            {
                AddDataPoint(sampleData, diveLog, sample);
            }
        }

        private void AddMessage(GraphValidPointsData sampleData, DiveLogSample sample, string message)
        {
            sampleData.AiMessagePoints.Add(new AiLineSeries.AiMessagePoint() { TimePoint = sample.TimeSinceStartInSeconds, Message = message });

            // A message ends the current segment so the line breaks at it; back-to-back messages
            // add no empty segments.
            if (sampleData.CurrentSetBeingAssembled.Count > 0)
            {
                sampleData.ValidDataPointSets.Add(sampleData.CurrentSetBeingAssembled);
                sampleData.CurrentSetBeingAssembled = new List<Vector2>();
            }
        }

        private void AddDataPoint(GraphValidPointsData sampleData, DiveLog diveLog, DiveLogSample sample)
        {
            float buoyancyInKg = AlbeviaUtil.GetAdjustedBuoyancyInKg(sample.AlbeviaBuoyancyGrams, diveLog);

            // The weight setting is compared with LengthUnits.Feet. When it matches, the kilogram
            // value becomes pounds, so bounds and points are all in pounds.
            if (Settings.WeightUnit == CalraTo.SettingDefinitions.LengthUnits.Feet)
                buoyancyInKg = CalraTo.UnitConverter.KgToPounds(buoyancyInKg);

            if (buoyancyInKg > sampleData.MaxValue)
                sampleData.MaxValue = buoyancyInKg;
            if (buoyancyInKg < sampleData.MinValue)
                sampleData.MinValue = buoyancyInKg;

            sampleData.CurrentSetBeingAssembled.Add(new Vector2(sample.TimeSinceStartInSeconds, buoyancyInKg));
            sampleData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, buoyancyInKg));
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
