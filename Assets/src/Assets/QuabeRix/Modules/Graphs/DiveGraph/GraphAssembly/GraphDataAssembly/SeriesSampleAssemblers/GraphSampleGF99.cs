/*
 * Builds a GF99 line series from dive samples and splits it into unbroken runs, so that a message
 * can break the line. CreateSampleDataObject passes each non-message record to SetSampleDataPoint.
 * A numeric value extends CurrentSetBeingAssembled. A parsed message instead becomes a message
 * point, closes the current run and repeats the last numeric value in SamplePoints. The field
 * lastGF99 carries that value between samples and persists on the instance across calls.
 */
using System.Collections.Generic;
using DiveLogModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleGF99 : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphModels.SeriesModels.GraphValidPointsData();
            // The y range starts at 100 and only grows when a sample value exceeds it.
            sampleData.MaxValue = 100f;
            foreach (var record in diveLogRecords)
            {
                //CHeck if record is not a computer message
                if (record.RawBytes == null)
                {
                    SetSampleDataPoint(sampleData, record);
                }
            }
            // Adds the final run, which no message closed, so it is kept.
            if (sampleData.CurrentSetBeingAssembled.Count > 0)
            {
                sampleData.ValidDataPointSets.Add(sampleData.CurrentSetBeingAssembled);
            }
            return sampleData;
        }

        /// <summary>
        /// Last numeric GF99 seen; it starts at 0, so a message before any reading is plotted at 0
        /// in SamplePoints.
        /// </summary>
        private float lastGF99;

        private void SetSampleDataPoint(GraphModels.SeriesModels.GraphValidPointsData sampleData, DiveLogSample record)
        {
            // A non-empty string means the raw GF99 value carries a message rather than a reading;
            // the branch below depends only on this.
            var gf99 = Scripts.FileFormats.Import.DiveLogParser.Utility.DiveLogByteUtil.ParseGf99Message(record.Gf99);
            if (record.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
            {
                sampleData.LargestTimePoint = record.TimeSinceStartInSeconds;
            }
            if (!string.IsNullOrEmpty(gf99))
            {
                CreateMessage(sampleData, record, gf99);
                // Closing the run here leaves a gap at the message instead of joining the line
                // across it.
                if (sampleData.CurrentSetBeingAssembled.Count > 0)
                {
                    sampleData.ValidDataPointSets.Add(sampleData.CurrentSetBeingAssembled);
                    sampleData.CurrentSetBeingAssembled = new List<Vector2>();
                }
                // Keeps SamplePoints continuous by repeating the previous reading at the message
                // time.
                sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, lastGF99));
            }
            else
            {
                if (record.Gf99 > sampleData.MaxValue)
                {
                    sampleData.MaxValue = record.Gf99;
                }

                sampleData.CurrentSetBeingAssembled.Add( new Vector2(record.TimeSinceStartInSeconds, record.Gf99));
                sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, record.Gf99));
                lastGF99 = record.Gf99;
            }
        }

        private void CreateMessage(GraphModels.SeriesModels.GraphValidPointsData sampleData, DiveLogSample record, string message)
        {
            sampleData.AiMessagePoints.Add(new GraphCore.CustomSeries.AiLineSeries.AiMessagePoint(){TimePoint = record.TimeSinceStartInSeconds, Message = message});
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
