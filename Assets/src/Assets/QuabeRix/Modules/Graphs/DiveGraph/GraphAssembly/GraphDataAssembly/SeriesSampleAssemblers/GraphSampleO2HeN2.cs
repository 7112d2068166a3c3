/*
 * Builds three aligned partial-pressure series, oxygen, helium and nitrogen, against time. The
 * list count comes from the subtype list for the O2H2N2 series type. SetSampleDataPoint writes to
 * indexes 0 to 2, so that list must hold at least three entries. For each non-message sample,
 * depth becomes absolute pressure, the average PPO2 is taken as the oxygen partial pressure and
 * the inert gas pressures are derived from it. One MaxValue covers all three series.
 */
using System.Collections.Generic;
using DiveLogModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleO2HeN2 : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphCore.DataModels.LineGraphMultiSeriesListData();

            int size = SeriesDictionaries.GraphSeriesCategoryResolver.GetSeriesSubtypeForSeries(GraphModels.GraphSeriesType.O2H2N2).Count;
            for(int i = 0; i < size; i++)
            {
                sampleData.MultiSeriesPoints.Add(new List<Vector2>());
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

        private void SetSampleDataPoint(GraphCore.DataModels.LineGraphMultiSeriesListData seriesData, DiveLog diveLog, DiveLogSample sample)
        {
            float surfacePressure = diveLog.DiveLogHeader.SurfacePressure;
            float currentDepth = sample.Depth;
            // Negated because the pressure helper expects an imperial flag.
            bool isImperialUnits = !Scripts.DiveLogs.Utils.DiveLogSampleUtils.DiveLogDepthUtil.DepthUnitsAreMetric(diveLog);

            float pressureToDoG = Scripts.Utility.GasUtil.GetAbsolutePressureATA(surfacePressure, currentDepth, isImperialUnits);

            float ambientPartialPressure = sample.AveragePPO2;
            var result = Scripts.Utility.GasUtil.FindInertGasPartialPressures(ambientPartialPressure, pressureToDoG, sample.FractionO2, sample.FractionHe);


            if (sample.TimeSinceStartInSeconds > seriesData.LargestTimePoint)
            {
                seriesData.LargestTimePoint = sample.TimeSinceStartInSeconds;
            }

            // Index order is oxygen, helium, nitrogen; each sample adds one point to every list,
            // so the three stay the same length.
            seriesData.MultiSeriesPoints[0].Add(new Vector2(sample.TimeSinceStartInSeconds, ambientPartialPressure));
            seriesData.MultiSeriesPoints[1].Add(new Vector2(sample.TimeSinceStartInSeconds, result.ppHeATA));
            seriesData.MultiSeriesPoints[2].Add(new Vector2(sample.TimeSinceStartInSeconds, result.ppN2ATA));

            // MaxValue is shared, so the y axis fits the largest of the three pressures in any
            // sample; e.g. 1.3, 0.4 and 2.1 leave 2.1 if nothing higher came earlier.
            if (ambientPartialPressure > seriesData.MaxValue)
            {
                seriesData.MaxValue = ambientPartialPressure;
            }

            if (result.ppHeATA > seriesData.MaxValue)
            {
                seriesData.MaxValue = result.ppHeATA;
            }

            if (result.ppN2ATA > seriesData.MaxValue)
            {
                seriesData.MaxValue = result.ppN2ATA;
            }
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
