/*
 * Builds a CNS-percentage line series from samples without raw bytes, tracking the peak value and
 * its time as points are added. Merging and time offsetting go through the shared generic-series
 * utilities.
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
    public class GraphSampleCNS : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new LineGraphGenericSeriesData();

            foreach (DiveLogSample sample in diveLogRecords)
            {
                if (sample.RawBytes != null) continue;
                SetSampleDataPoint(sampleData, diveLog, sample);
            }

            // The stored maximum is floored at 100: a peak of 42 becomes 100, while a peak of 130
            // stays 130. Only y is replaced, so MaxValue.x still holds the time of the actual
            // peak.
            var maxCnsPercent = Mathf.Max(sampleData.MaxValue.y, 100);
            sampleData.MaxValue.y = maxCnsPercent;
            return sampleData;
        }

        private void SetSampleDataPoint(LineGraphGenericSeriesData seriesData, DiveLog diveLog, DiveLogSample sample)
        {
            seriesData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds,
                sample.CentralNervousSystemPercentage));
            SampleAssemblerHelperUtil.UpdateGenericSeriesMaxValue(seriesData, sample, sample.CentralNervousSystemPercentage);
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
