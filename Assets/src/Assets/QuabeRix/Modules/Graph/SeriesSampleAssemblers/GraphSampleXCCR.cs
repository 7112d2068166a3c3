/*
 * Builds two pressure series, diluent and O2 cylinder, from plain sample records on AI-enabled
 * dives. Diluent pressure goes to Tank0Info and O2 pressure to Tank1Info. Each pressure is
 * converted to the display tank unit and added to both the tank's CurrentSet and SamplePoints. No
 * message handling splits the runs, so each tank's points stay in a single CurrentSet and
 * ValidDataPointSets is left untouched.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleXCCR : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        /// <summary>
        /// Converted pressures at or above this value are plotted but do not raise MaxPressure.
        /// </summary>
        private const int _maxTankPressure = 7000;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphPressureData output = new GraphPressureData();
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                // The AI check depends only on the dive log, so a dive without AI yields empty
                // tank series.
                if (Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog) && diveLogRecord.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphPressureData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            AddSamplePoint(sampleData, sampleData.Tank0Info, record.TimeSinceStartInSeconds, record.HpDilPressure);
            AddSamplePoint(sampleData, sampleData.Tank1Info, record.TimeSinceStartInSeconds, record.HpO2Pressure);
        }

        private static void AddSamplePoint(GraphPressureData sampleData, GraphValidPointsData tank, float interval, int sensorPressure)
        {
            float pressure = UnitConverter.ConvertTankUnits(sensorPressure, Settings.TankUnit);
            tank.CurrentSet.Add(new Vector2(interval, pressure));
            tank.SamplePoints.Add(new Vector2(interval, pressure));
            // MaxPressure is shared by both cylinders, so it holds the highest plausible reading
            // of either one.
            if (pressure > sampleData.MaxPressure && pressure < _maxTankPressure)
            {
                sampleData.MaxPressure = pressure;
            }
        }
    }
}
