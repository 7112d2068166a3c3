/*
 * Turns a dive's samples into four per-tank pressure series, and hands merging and time offsetting
 * to shared utilities. Each depth sample feeds all four tanks; a valid reading goes both into a
 * flat point list and into the tank's current run, while a tank message closes that run, so each
 * run plots as one unbroken line. Runs still open after the last sample are closed at the end, and
 * tank and dive extremes are updated in the same step as each point.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using DiveLogModels;
using CalraTo;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    /// <summary>
    /// Builds the four air-integrated tank pressure series, only when the dive has AI enabled. A
    /// reading that carries a tank message breaks the line there and keeps the message.
    /// </summary>
    public class GraphSamplePressure : ICreateGraphDataPoints
    {
        private const int tankCount = 4;
        private const int _maxTankPressure = 7000;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var pressureData = new GraphPressureData();
            // The four tanks are added before the AI check, so callers can index tanks 0 to 3 even
            // when nothing is plotted.
            for (int tankNumber = 0; tankNumber < tankCount; tankNumber++)
                pressureData.TankInfo.Add(new GraphValidPointsData());

            if (!DiveLogAIUtil.IsAIEnabled(diveLog))
                return pressureData;

            foreach (var sample in diveLogRecords)
            {
                if (sample.RawBytes != null)
                    continue;

                // Every tank reads its own battery and pressure fields, stamped with the same
                // sample time.
                ProcessTankSample(pressureData, pressureData.TankInfo[0], sample.WAISensor0Battery, sample.WAISensor0Pressure, sample.TimeSinceStartInSeconds);
                ProcessTankSample(pressureData, pressureData.TankInfo[1], sample.WAISensor1Battery, sample.WAISensor1Pressure, sample.TimeSinceStartInSeconds);
                ProcessTankSample(pressureData, pressureData.TankInfo[2], sample.WAISensor2Battery, sample.WAISensor2Pressure, sample.TimeSinceStartInSeconds);
                ProcessTankSample(pressureData, pressureData.TankInfo[3], sample.WAISensor3Battery, sample.WAISensor3Pressure, sample.TimeSinceStartInSeconds);
            }

            // Closes the run each tank still holds after the last sample; without this its final
            // segment would never reach ValidDataPointSets.
            foreach (var tank in pressureData.TankInfo)
                CloseCurrentSet(tank);

            return pressureData;
        }

        private static void ProcessTankSample(GraphPressureData sampleData, GraphValidPointsData tank, int battery, int pressure, float interval)
        {
            // A non-empty message turns the reading into a text marker with no plotted value, and
            // the line breaks at that time.
            var tankMessage = DiveLogUtil.ParseTankMessage(battery, pressure);
            if (!string.IsNullOrEmpty(tankMessage))
            {
                tank.AiMessagePoints.Add(new AiLineSeries.AiMessagePoint { TimePoint = interval, Message = tankMessage });
                CloseCurrentSet(tank);
                return;
            }

            // Conversion happens first, so the 7000 cap and all extremes are compared in the
            // user's tank unit.
            var scaledPressure = UnitConverter.ConvertTankUnits(pressure, Settings.TankUnit);
            tank.CurrentSetBeingAssembled.Add(new Vector2(interval, scaledPressure));
            tank.SamplePoints.Add(new Vector2(interval, scaledPressure));
            tank.LargestTimePoint = interval > tank.LargestTimePoint ? interval : tank.LargestTimePoint;

            // Readings at or above 7000 still plot but never set a maximum.
            if (scaledPressure < _maxTankPressure)
            {
                tank.MaxValue = scaledPressure > tank.MaxValue ? scaledPressure : tank.MaxValue;
                sampleData.MaxPressure = scaledPressure > sampleData.MaxPressure ? scaledPressure : sampleData.MaxPressure;
            }

            // Minimums take every plotted reading, including those at or above the cap.
            tank.MinValue = scaledPressure < tank.MinValue ? scaledPressure : tank.MinValue;
            sampleData.MinPressure = scaledPressure < sampleData.MinPressure ? scaledPressure : sampleData.MinPressure;
        }

        private static void CloseCurrentSet(GraphValidPointsData tank)
        {
            // Consecutive messages find an empty run and add no empty set.
            if (tank.CurrentSetBeingAssembled.Count == 0)
                return;
            tank.ValidDataPointSets.Add(tank.CurrentSetBeingAssembled);
            // A new list replaces the closed one instead of clearing it, because the closed list
            // is now stored in ValidDataPointSets and clearing it would empty that run.
            tank.CurrentSetBeingAssembled = new List<Vector2>();
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            return GraphDataMergeUtil.MergePressureData(dataObjectList);
        }

        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return GraphDataTimeOffsetUtil.OffsetGraphPressureData(dataObject, offsetBy);
        }
    }
}
