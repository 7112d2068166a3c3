/*
 * Builds a battery-voltage line series with one point per sample without raw bytes. Merging and
 * time offsetting are handed to the shared generic-series utilities.
 */
using System.Collections.Generic;
using DiveLogModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using UnityEngine;

// ReSharper disable ForCanBeConvertedToForeach

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleBattery : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new LineGraphGenericSeriesData();

            foreach (DiveLogSample sample in diveLogRecords)
            {
                if (sample.RawBytes != null) continue;
                SetSampleDataPoint(sampleData, diveLog, sample);
            }

            // The maximum is not derived from the samples. y is set to a fixed 5 after the loop,
            // MaxValue.x is left as constructed, and LargestTimePoint is never updated by this
            // assembler.
            sampleData.MaxValue.y = 5;
            return sampleData;
        }

        private void SetSampleDataPoint(LineGraphGenericSeriesData seriesData, DiveLog diveLog, DiveLogSample record)
        {
            seriesData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, record.BatteryVoltage));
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
