/*
 * Builds an SAC line series split into runs, adding points only when AI is enabled for the log.
 * Each non-message sample first widens the time span. A sample with sac_data text then becomes an
 * AI message point that closes the current run. Any other sample adds an SAC value converted to
 * the configured tank unit. The run still open after the loop is added last, so ValidDataPointSets
 * holds every run.
 */
using System;
using System.Collections.Generic;
using DiveLogModels;
using static Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.AiLineSeries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using CalraTo;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleSac : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphValidPointsData();
            foreach (var record in diveLogRecords)
            {
                if (record.RawBytes == null)
                {
                    SetSampleDataPoint(sampleData, diveLog, record);
                }
            }
            if (sampleData.CurrentSetBeingAssembled.Count > 0)
            {
                sampleData.ValidDataPointSets.Add(sampleData.CurrentSetBeingAssembled);
            }
            return sampleData;
        }

        void SetSampleDataPoint(GraphValidPointsData sampleData, DiveLog diveLog, DiveLogSample sample)
        {
            // Done before the AI check, so the time axis spans the dive even when no points are
            // added.
            if (sample.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
            {
                sampleData.LargestTimePoint = sample.TimeSinceStartInSeconds;
            }
            if (!Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog)) return;

            // A sample carrying sac_data text is treated only as a message, and its SAC value is
            // not plotted.
            if (!String.IsNullOrEmpty(sample.sac_data))
            {
                AddSacMessage(sampleData, sample);
                return;
            }
            AddSacDataPoint(sampleData, sample);
        }

        void AddSacMessage(GraphValidPointsData sampleData, DiveLogSample sample)
        {
            sampleData.AiMessagePoints.Add(new GraphCore.CustomSeries.AiLineSeries.AiMessagePoint()
            {
                TimePoint = sample.TimeSinceStartInSeconds,
                Message = sample.sac_data
            });
            // Nothing is closed when no point has been added since the start or the last message,
            // so consecutive messages create no empty runs.
            if(sampleData.CurrentSetBeingAssembled.Count <=0)
            {
                return;
            }
            sampleData.ValidDataPointSets.Add(sampleData.CurrentSetBeingAssembled);
            sampleData.CurrentSetBeingAssembled = new List<Vector2>();
        }

        void AddSacDataPoint(GraphValidPointsData sampleData, DiveLogSample sample)
        {
            // Converted before the max check, so MaxValue is in the same unit as the plotted
            // points.
            float sac = UnitConverter.ConvertTankUnits(sample.SAC, Settings.TankUnit);
            if (sac > sampleData.MaxValue)
            {
                sampleData.MaxValue = sac;
            }
            sampleData.CurrentSetBeingAssembled.Add(new Vector2(sample.TimeSinceStartInSeconds, sac));
            // SamplePoints holds every value in one list, while CurrentSetBeingAssembled holds
            // only the run since the last message.
            sampleData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, sac));
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            return DataManipulationUtils.GraphDataMergeUtil.MergeGraphValidPointsData(dataObjectList);
        }
        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return DataManipulationUtils.GraphDataTimeOffsetUtil.OffsetGraphValidPointsData(dataObject, offsetBy);
        }
    }
}
