/*
 * Collects the millivolt readings of three O2 sensors from plain sample records into three time
 * series. Every processed record adds one point to each series, so the three lists stay the same
 * length and line up in time. The flag DiveContainsO2SensorReadings is set once any record shows a
 * positive sensor 1 reading.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleO2mv : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphO2MvData output = new GraphO2MvData();
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                if (diveLogRecord.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphO2MvData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            // Only sensor 1 is checked, so the flag stays false when sensor 1 never reads above
            // zero, whatever sensors 2 and 3 report.
            if (record.Sensor1Millivolts > 0f)
            {
                sampleData.DiveContainsO2SensorReadings = true;
            }
#pragma warning disable CS0618
            sampleData.O2mv1Series.Add(new Vector2(record.TimeSinceStartInSeconds, record.Sensor1Millivolts));
            sampleData.O2mv2Series.Add(new Vector2(record.TimeSinceStartInSeconds, record.Sensor2Millivolts));
            sampleData.O2mv3Series.Add(new Vector2(record.TimeSinceStartInSeconds, record.Sensor3Millivolts));
#pragma warning restore CS0618
        }
    }
}
