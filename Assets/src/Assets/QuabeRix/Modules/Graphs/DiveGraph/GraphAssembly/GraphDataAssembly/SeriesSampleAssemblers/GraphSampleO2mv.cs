/*
 * Builds three sensor millivolt series from dive samples, or only a time span when the log's
 * validity map reports no O2 sensor data. The lists are sized from the O2Sensor subtype list and
 * filled at indexes 0 to 2. Each accepted sample adds one point per sensor, so the three lists
 * stay the same length.
 */
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using DiveLogModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleO2mv : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphCore.DataModels.LineGraphMultiSeriesListData();

            int size = SeriesDictionaries.GraphSeriesCategoryResolver.GetSeriesSubtypeForSeries(GraphModels.GraphSeriesType.O2Sensor).Count;
            for (int i = 0; i < size; i++)
            {
                sampleData.MultiSeriesPoints.Add(new List<Vector2>());
            }
            var seriesValidities = ValidSeriesMapRetriever.GetGraphValidityMapForSingleDive(diveLog);
            // A missing key is treated the same as false: no points are added.
            if (!seriesValidities.ContainsKey(GraphModels.GraphSeriesType.O2Sensor) || seriesValidities[GraphModels.GraphSeriesType.O2Sensor] == false)
            {
                // Castle.Core's IsNullOrEmpty also covers a null list, so LastOrDefault below is
                // never reached on null or empty input.
                if (diveLogRecords.IsNullOrEmpty())
                {
                    return sampleData;
                }
                // The span comes from the last record in the list, message records included,
                // rather than from a search for the largest time.
                sampleData.LargestTimePoint = diveLogRecords.LastOrDefault().TimeSinceStartInSeconds;
                return sampleData;
            }

            foreach (var record in diveLogRecords)
            {
                //CHeck if record is not a computer message
                if (record.RawBytes == null)
                {
                    SetSampleDataPoint(sampleData, diveLog, record);
                }
            }

            return sampleData;
        }

        private void SetSampleDataPoint(GraphCore.DataModels.LineGraphMultiSeriesListData sampleData, DiveLog diveLog, DiveLogSample record)
        {
            // Updated before the sensor check, so skipped samples still widen the time axis.
            if (record.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
            {
                sampleData.LargestTimePoint = record.TimeSinceStartInSeconds;
            }
            // A zero or negative first-sensor reading drops all three sensors for that sample;
            // sensors 2 and 3 are not checked.
            if(record.Sensor1Millivolts <= 0)
            {
                return;
            }
            sampleData.MultiSeriesPoints[0].Add(new Vector2(record.TimeSinceStartInSeconds, record.Sensor1Millivolts));
            sampleData.MultiSeriesPoints[1].Add(new Vector2(record.TimeSinceStartInSeconds, record.Sensor2Millivolts));
            sampleData.MultiSeriesPoints[2].Add(new Vector2(record.TimeSinceStartInSeconds, record.Sensor3Millivolts));
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            return DataManipulationUtils.GraphDataMergeUtil.MergeGraphMultiSeriesListData(dataObjectList);
        }
        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return DataManipulationUtils.GraphDataTimeOffsetUtil.OffsetGraphMultiSeriesListData(dataObject, offsetBy);
        }
    }
}
