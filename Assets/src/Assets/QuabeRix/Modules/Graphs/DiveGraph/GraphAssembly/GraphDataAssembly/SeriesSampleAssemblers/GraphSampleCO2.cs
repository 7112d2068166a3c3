/*
 * Builds a CO2 series in which raw-byte records supply the readings and plain samples supply the
 * plotted points. Two fields carry the last depth and the last reading from one sample to the
 * next. Both are reset at the start of each CreateSampleDataObject call, so one instance must not
 * build two series at the same time.
 */
using System.Collections.Generic;
using DiveLogModels;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using UnityEngine;

// ReSharper disable ForCanBeConvertedToForeach

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleCO2 : ICreateGraphDataPoints
    {
        private float _lastKnownDepth;
        private float _lastValue;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            _lastKnownDepth = 0f;
            _lastValue = 0f;
            var sampleData = new LineGraphGenericSeriesData();

            foreach (DiveLogSample sample in diveLogRecords)
            {
                SetSampleDataPoint(sampleData, diveLog, sample);
            }

            return sampleData;
        }

        private void SetSampleDataPoint(LineGraphGenericSeriesData seriesData, DiveLog diveLog, DiveLogSample record)
        {
            var co2Mb = 0f;
            // A reading adds no point. It only sets the value that is held until the next plain
            // sample, converted with the depth of the most recent plain sample. For example, plain
            // samples at 0 s and 10 s with a reading between them plot 0 at 0 s and the reading at
            // 10 s. Raw-byte records that are not CO2 readings are ignored.
            if (record.RawBytes != null)
            {
                if (!GasUtil.Co2Event29.IsCo2Reading(record.RawBytes)) return;
                var co2PpMx10 = GasUtil.Co2Event29.ParseCo2ReadingPpMx10(record.RawBytes);
                co2Mb = GasUtil.GetCo2Mbar(diveLog, co2PpMx10, _lastKnownDepth);
                if (co2Mb > seriesData.MaxValue.y)
                {
                    seriesData.MaxValue.x = record.TimeSinceStartInSeconds;
                    seriesData.MaxValue.y = co2Mb;
                }

                _lastValue = co2Mb;
            }
            else
            {
                _lastKnownDepth = record.Depth;
                seriesData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds,
                    _lastValue));
            }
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
