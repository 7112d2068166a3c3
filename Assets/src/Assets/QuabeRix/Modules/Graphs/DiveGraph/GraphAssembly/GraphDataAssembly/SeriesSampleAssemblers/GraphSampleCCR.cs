/*
 * Builds the two-tank pressure series for the dive graph from each sample's HpDilPressure (tank 0)
 * and HpO2Pressure (tank 1). CreateSampleDataObject adds the empty tanks first, so when the
 * header's Oem value is not 13 the caller still gets a two-tank object with no points. Each sample
 * without RawBytes adds one point per tank to both SamplePoints and CurrentSetBeingAssembled. The
 * open set is closed into ValidDataPointSets once the loop ends. Merging and time offsetting are
 * passed to the shared pressure-data utilities.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using DiveLogModels;
using CalraTo;
using static CalraTo.SettingDefinitions;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleCCR : ICreateGraphDataPoints
    {
        private const int tankCount   = 2;   //Two tanks assembled as unique series under the GraphPressureData object
        /// <summary>
        /// Converted readings at or above this still become points and count toward MinValue and
        /// the object-wide MaxPressure, but they are kept out of the tank's MaxValue.
        /// </summary>
        private const int _maxTankPressure = 7000;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var ccrTankSensorData = new GraphPressureData();
            InitializeTanks(ccrTankSensorData);

            if (diveLog.DiveLogHeader.Oem != 13)
                return ccrTankSensorData;

            foreach (var sample in diveLogRecords)
            {
                // Samples carrying RawBytes add no point to either tank.
                if (sample.RawBytes != null)
                    continue;

                SetSampleDataPoint(ccrTankSensorData, sample);
            }

            AddValidDataPointSets(ccrTankSensorData);

            return ccrTankSensorData;
        }

        private void InitializeTanks(GraphPressureData sampleData)
        {
            for (int tankNumber = 0; tankNumber < tankCount; tankNumber++)
                sampleData.TankInfo.Add(new GraphValidPointsData());
        }

        /// <summary>
        /// Only non-empty sets are added, so a dive with no graphed samples leaves
        /// ValidDataPointSets empty.
        /// </summary>
        private void AddValidDataPointSets(GraphPressureData sampleData)
        {
            for (int tankNumber = 0; tankNumber < tankCount; tankNumber++)
                if (sampleData.TankInfo[tankNumber].CurrentSetBeingAssembled.Count > 0)
                    sampleData.TankInfo[tankNumber].ValidDataPointSets.Add(sampleData.TankInfo[tankNumber].CurrentSetBeingAssembled);
        }

        private void SetSampleDataPoint(GraphPressureData sampleData, DiveLogSample sample)
        {
            AddSamplePoint(sampleData, sampleData.TankInfo[0], sample.TimeSinceStartInSeconds, sample.HpDilPressure);
            AddSamplePoint(sampleData, sampleData.TankInfo[1], sample.TimeSinceStartInSeconds, sample.HpO2Pressure);
        }

        private static void AddSamplePoint(GraphPressureData sampleData, GraphValidPointsData tank, float interval, int sensorPressure)
        {
            // Pressures are converted to the user's tank unit first, so the 7000 limit and all
            // minimum and maximum values are in that unit.
            float scaledSensorPressure = UnitConverter.ConvertTankUnits(sensorPressure, Settings.TankUnit);

            tank.CurrentSetBeingAssembled.Add(new Vector2(interval, scaledSensorPressure));
            tank.SamplePoints.Add(new Vector2(interval, scaledSensorPressure));

            if (scaledSensorPressure < _maxTankPressure)
                tank.MaxValue = scaledSensorPressure > tank.MaxValue ? scaledSensorPressure : tank.MaxValue;

            tank.MinValue = scaledSensorPressure < tank.MinValue ? scaledSensorPressure : tank.MinValue;
            sampleData.MaxPressure = scaledSensorPressure > sampleData.MaxPressure ? scaledSensorPressure : sampleData.MaxPressure;
            sampleData.MinPressure = scaledSensorPressure < sampleData.MinPressure ? scaledSensorPressure : sampleData.MinPressure;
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
