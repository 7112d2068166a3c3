/*
 * Builds the GF99 series and its message markers from plain sample records, skipping any record
 * with raw bytes. Each record's Gf99 value either decodes to a message or counts as a plottable
 * reading. Messages become AiMessagePoints and end the current run of readings, so the valid
 * points end up split into separate sets in ValidDataPointSets. Readings are appended to
 * CurrentSet, and the run still in progress at the end stays there.
 */
using static Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.AiLineSeries;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleGF99 : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphValidPointsData output = new GraphValidPointsData();
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                if (diveLogRecord.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphValidPointsData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            string message = DiveLogUtil.ParseGf99Message(record.Gf99);
            // A non-empty message means the value is a status code rather than a reading, so it
            // marks a gap in the line instead of adding a point.
            if (!string.IsNullOrEmpty(message))
            {
                sampleData.AiMessagePoints.Add(new AiMessagePoint { X = record.TimeSinceStartInSeconds, Message = message });
                // An empty run is not stored, so back-to-back messages do not create empty sets.
                if (sampleData.CurrentSet.Count > 0)
                {
                    sampleData.ValidDataPointSets.Add(sampleData.CurrentSet);
                    sampleData.CurrentSet = new List<Vector2>();
                }
            }
            else
            {
                if (record.Gf99 > sampleData.MaxValue)
                {
                    sampleData.MaxValue = record.Gf99;
                }
                sampleData.CurrentSet.Add(new Vector2(record.TimeSinceStartInSeconds, record.Gf99));
            }
            // SamplePoints receives every record, including message records, with the raw Gf99
            // value. MaxValue is likewise taken over all of them.
            sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, record.Gf99));
            sampleData.MaxValue = record.Gf99 > sampleData.MaxValue ? record.Gf99 : sampleData.MaxValue;
        }
    }
}
