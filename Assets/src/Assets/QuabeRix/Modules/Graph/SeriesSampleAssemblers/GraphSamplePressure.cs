/*
 * Builds tank pressure series for up to four wireless air-integration sensors. Only plain sample
 * records are used, and only when AI is enabled for the dive, so a dive without AI yields an empty
 * GraphPressureData. Each record feeds all four tanks through ProcessTankSample. There, battery
 * and pressure either decode to a status message, which breaks the tank's line, or become a
 * pressure point in the user's tank unit. MaxPressure and PreviousGasTime are shared across tanks
 * and hold the highest plausible pressure and the lowest gas time remaining.
 */
using static Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.AiLineSeries;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSamplePressure : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        /// <summary>
        /// Converted pressures at or above this value are left out of MaxPressure, though they are
        /// still plotted.
        /// </summary>
        private const int _maxTankPressure = 7000;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphPressureData output = new GraphPressureData();
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                // The AI check is repeated for every record, but it depends only on the dive log,
                // so its result is the same for each one.
                if (Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog) && diveLogRecord.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphPressureData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            ProcessTankSample(sampleData, record.WAISensor0Battery, record.WAISensor0Pressure, sampleData.Tank0Info, record.TimeSinceStartInSeconds);
            ProcessTankSample(sampleData, record.WAISensor1Battery, record.WAISensor1Pressure, sampleData.Tank1Info, record.TimeSinceStartInSeconds);
            ProcessTankSample(sampleData, record.WAISensor2Battery, record.WAISensor2Pressure, sampleData.Tank2Info, record.TimeSinceStartInSeconds);
            ProcessTankSample(sampleData, record.WAISensor3Battery, record.WAISensor3Pressure, sampleData.Tank3Info, record.TimeSinceStartInSeconds);
            // PreviousGasTime ends up holding the lowest gas time remaining seen over the dive,
            // which depends on the starting value in GraphPressureData.
            if (sampleData.PreviousGasTime > record.WAISensorGasTimeRemaining)
            {
                sampleData.PreviousGasTime = record.WAISensorGasTimeRemaining;
            }
        }

        private void ProcessTankSample(GraphPressureData sampleData, int battery, int pressure, GraphValidPointsData tankInfo, float interval)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage(battery, pressure);
            // An empty message means the sensor reading is valid and can be drawn; any message
            // means it is a status condition to annotate instead.
            if (string.IsNullOrEmpty(tankMessage))
            {
                AddSamplePoint(sampleData, tankInfo, interval, pressure, tankMessage);
            }
            else
            {
                AddSampleMessage(tankInfo, interval, pressure, tankMessage);
            }
        }

        private static void AddSampleMessage(GraphValidPointsData tank, float interval, int sensorPressure, string tankMessage)
        {
            tank.AiMessagePoints.Add(new AiMessagePoint { X = interval, Message = tankMessage });
            // Closing the run here makes the line break at the message, and an empty run is not
            // stored.
            if (tank.CurrentSet.Count > 0)
            {
                tank.ValidDataPointSets.Add(tank.CurrentSet);
                tank.CurrentSet = new List<Vector2>();
            }
        }

        private static void AddSamplePoint(GraphPressureData sampleData, GraphValidPointsData tank, float interval, int sensorPressure, string tankMessage)
        {
            // Pressure is converted to the display tank unit before it is stored and compared with
            // the 7000 limit.
            float pressure = UnitConverter.ConvertTankUnits(sensorPressure, Settings.TankUnit);
            tank.CurrentSet.Add(new Vector2(interval, pressure));
            tank.SamplePoints.Add(new Vector2(interval, pressure));
            // For example, converted readings of 3000 and then 7200 leave MaxPressure at 3000.
            if (pressure > sampleData.MaxPressure && pressure < _maxTankPressure)
            {
                sampleData.MaxPressure = pressure;
            }
        }
    }
}
