/*
 * Builds the depth line series from plain samples, converting each depth to the user's length unit
 * and tracking the peak and the latest time as points are added. Merging and time offsetting go
 * through the shared generic-series utilities.
 */
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using CalraTo;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleDepth : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new LineGraphGenericSeriesData();

            foreach (DiveLogSample sample in diveLogRecords)
            {
                // Samples with raw bytes are skipped, so the series has one point per plain
                // sample.
                if (sample.RawBytes != null) continue;
                SetSampleDataPoint(sampleData, diveLog, sample);
            }

            return sampleData;
        }

        private void SetSampleDataPoint(LineGraphGenericSeriesData seriesData, DiveLog diveLog, DiveLogSample sample)
        {
            float depthSample = sample.Depth;

            if (diveLog.DiveLogHeader.DisplayMode == CoreParserUtilities.Enums.DiveMode.Freedive)
            {
                //convert depth float from CCR freedive units to dive-able sea level units rather than freediving m to DL units
                depthSample =
                    UnitConverter.Convert_pressure_mBars_to_depth_m_f(depthSample,
                        (int) diveLog.DiveLogHeader.SurfacePressure, diveLog.DiveLogHeader.Salinity);
                // The pressure is turned into depth using the header's surface pressure and
                // salinity, then converted from unit system 0. Other modes convert straight from
                // the log's depth unit system.
                depthSample =
                    UnitConverter.ConvertDepth(depthSample, 0, (int) Settings.LengthUnit);
            }
            else
            {
                depthSample = UnitConverter.ConvertDepth(depthSample, diveLog.DiveLogHeader.DepthUnitSystem,
                    (int) Settings.LengthUnit);
            }

            // Peak tracking uses the converted value, so MaxValue is in the user's length unit and
            // holds the time of the largest depth value.
            SampleAssemblerHelperUtil.UpdateGenericSeriesMaxValue(seriesData,  sample, depthSample );
            SampleAssemblerHelperUtil.UpdateGenericSeriesLargestTimePoint(seriesData, sample);

            seriesData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, depthSample));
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
