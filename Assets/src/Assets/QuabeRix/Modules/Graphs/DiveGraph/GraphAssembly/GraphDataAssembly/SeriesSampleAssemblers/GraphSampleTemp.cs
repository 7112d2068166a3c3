/*
 * Builds the water-temperature line series from each sample that has no RawBytes, converting
 * readings into the user's temperature unit and tracking the low end of the y range. Merging and
 * time offsetting are handed to the shared generic-series utilities.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;
using CalraTo;
using static CalraTo.SettingDefinitions;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleTemp : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var seriesData = new LineGraphGenericSeriesData();
            // Seeded high so the first reading replaces it; with no usable samples it ends at 9998
            // after the margin below.
            seriesData.MinValue = 10000f;

            foreach (var sample in diveLogRecords)
            {
                if (sample.RawBytes != null)
                    continue;

                SetSampleDataPoint(seriesData, diveLog, sample);
            }

            //We want to give the top and bottom of the y range a little margin
            seriesData.MinValue -= 2;
            seriesData.MaxValue.y += 2;

            return seriesData;
        }

        private void SetSampleDataPoint(LineGraphGenericSeriesData seriesData, DiveLog diveLog, DiveLogSample sample)
        {
            // The log's temperature unit is derived from its depth unit system. The converted
            // value is truncated to a whole number, so 21.7 becomes 21 and both the point and the
            // range use it.
            int temperature = (int)UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(sample.WaterTemperature), Settings.ToTemperatureUnits((LengthUnits)diveLog.DiveLogHeader.DepthUnitSystem), Settings.TemperatureUnit);

            SampleAssemblerHelperUtil.UpdateGenericSeriesMaxValue(seriesData, sample, temperature);

            if (temperature < seriesData.MinValue)
                seriesData.MinValue = temperature;

            seriesData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, temperature));
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            return GraphDataMergeUtil.MergeGenericSeriesData(dataObjectList);
        }

        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return GraphDataTimeOffsetUtil.OffsetGenericSeriesData(dataObject, offsetBy);
        }
    }
}
