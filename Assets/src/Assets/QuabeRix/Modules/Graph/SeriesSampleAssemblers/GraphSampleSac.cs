/*
 * Builds the SAC series for AI-enabled dives from plain sample records. A record whose sac_data
 * text is set becomes a message marker and ends the current run of points. Otherwise its SAC value
 * is converted to the display tank unit and added to both CurrentSet and SamplePoints. Finished
 * runs go into ValidDataPointSets, while the run still in progress at the end stays in CurrentSet.
 * MaxValue tracks the largest converted SAC value.
 */
using static Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.AiLineSeries;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleSac : SeriesSampleAssembler.ICreateGraphDataPoints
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
            // The AI check depends only on the dive log, so a dive without AI leaves every list
            // empty.
            if (!Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog)) { return; }
            // Text in sac_data marks the record as a status message instead of a reading, so no
            // numeric point is added for it.
            if (!string.IsNullOrEmpty(record.sac_data))
            {
                AddSacMessage(sampleData, record);
            }
            else
            {
                AddSacDataPoint(sampleData, record);
            }
        }

        private void AddSacMessage(GraphValidPointsData sampleData, DiveLogRecord record)
        {
            sampleData.AiMessagePoints.Add(new AiMessagePoint { X = record.TimeSinceStartInSeconds, Message = record.sac_data });
            // An empty run is not stored, so consecutive messages do not leave empty sets behind.
            if (sampleData.CurrentSet.Count > 0)
            {
                sampleData.ValidDataPointSets.Add(sampleData.CurrentSet);
                sampleData.CurrentSet = new List<Vector2>();
            }
        }

        private void AddSacDataPoint(GraphValidPointsData sampleData, DiveLogRecord record)
        {
            float sac = UnitConverter.ConvertTankUnits(record.SAC, Settings.TankUnit);
            if (sac > sampleData.MaxValue)
            {
                sampleData.MaxValue = sac;
            }
#pragma warning disable CS0618
            sampleData.CurrentSet.Add(new Vector2(record.TimeSinceStartInSeconds, sac));
            sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, sac));
#pragma warning restore CS0618
        }
    }
}
