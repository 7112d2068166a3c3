/*
 * Turns each non-message sample's current no-deco limit into one point on a single line series
 * over time, then fixes the y range at 0 to 99.
 */
using System.Collections.Generic;
using DiveLogModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleNDL : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new LineGraphGenericSeriesData();

            foreach (var record in diveLogRecords)
            {
                //CHeck if record is not a computer message
                if (record.RawBytes == null)
                {
                    SetSampleDataPoint(sampleData, diveLog, record);
                }
            }

            // Set after the loop, so the axis range stays 0 to 99 whatever limits were read;
            // larger limits fall outside it.
            sampleData.MinValue = 0f;
            sampleData.MaxValue.y = 99f;

            return sampleData;
        }

        private void SetSampleDataPoint(LineGraphGenericSeriesData seriesData, DiveLog diveLog, DiveLogSample sample)
        {
            int ndl = sample.CurrentNoDecoLimit;

            // Still widens the series time span per sample, because only the y range is fixed.
            SampleAssemblerHelperUtil.UpdateGenericSeriesLargestTimePoint(seriesData, sample);
            seriesData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, ndl));
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            return DataManipulationUtils.GraphDataMergeUtil.MergeGenericSeriesData(dataObjectList);
        }
        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return DataManipulationUtils.GraphDataTimeOffsetUtil.OffsetGenericSeriesData(dataObject, offsetBy);
        }
    }
}
