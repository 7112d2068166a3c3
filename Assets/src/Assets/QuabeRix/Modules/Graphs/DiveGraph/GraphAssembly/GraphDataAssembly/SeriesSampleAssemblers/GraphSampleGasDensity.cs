/*
 * Computes breathing-gas density at each sample's depth and stores it as a single line series over
 * time. For every non-message sample, SetSampleDataPoint turns depth into absolute pressure from
 * the log's surface pressure and unit setting. It then picks the closed- or open-circuit formula
 * from the header's display mode. Both formulas weight each gas fraction by a fixed per-gas
 * constant and scale by absolute pressure, and each density is handed to SampleAssemblerHelperUtil
 * with its sample.
 */
using System.Collections.Generic;
using DiveLogModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleGasDensity : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphCore.DataModels.LineGraphGenericSeriesData();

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

        private void SetSampleDataPoint(GraphCore.DataModels.LineGraphGenericSeriesData seriesData, DiveLog diveLog, DiveLogSample sample)
        {
            float surfacePressure = diveLog.DiveLogHeader.SurfacePressure;
            float currentDepth = sample.Depth;
            // Negated because GetAbsolutePressureATA takes an imperial flag, not a metric one.
            bool isImperialUnits = !Scripts.DiveLogs.Utils.DiveLogSampleUtils.DiveLogDepthUtil.DepthUnitsAreMetric(diveLog);

            float pressureToDoG = Scripts.Utility.GasUtil.GetAbsolutePressureATA(surfacePressure, currentDepth, isImperialUnits);
            float density = IsClosedCircuit(diveLog.DiveLogHeader.DisplayMode)
            ? GasDensityFormulaClosedCircuit(sample, pressureToDoG)
            : GasDensityFormulaOpenCircuit(sample, pressureToDoG);

            seriesData.SamplePoints.Add(new Vector2(sample.TimeSinceStartInSeconds, density));
            SampleAssemblerHelperUtil.UpdateGenericSeriesMaxValue(seriesData, sample, density);
        }

        /// <summary>
        /// Display modes 0, 3 and 5 select the closed-circuit formula; any other value, including
        /// unknown ones, falls through to open circuit.
        /// </summary>
        bool IsClosedCircuit(int displayMode)
        {
            switch (displayMode)
            {
                case 0:
                case 3:
                case 5:
                    return true;
            }
            return false;
        }

        public static float GasDensityFormulaOpenCircuit(DiveLogSample sample, float absolutePressureAta)
        {
            float fO2 = sample.FractionO2;
            // Nitrogen is the remainder after oxygen and helium; e.g. O2 0.21 and He 0 give N2
            // 0.79, and at 4 ATA the result is (0.21*1.428 + 0.79*1.251)*4 ≈ 5.15.
            float fN2 = 1f - sample.FractionO2 - sample.FractionHe;
            float fHe = sample.FractionHe;

            return (fO2 * 1.428f + fN2 * 1.251f + fHe * 0.178f) * absolutePressureAta;
        }

        public static float GasDensityFormulaClosedCircuit(DiveLogSample sample, float absolutePressureAta)
        {
            float ambientPartialPressure = sample.AveragePPO2;
            // The average PPO2 is used as the oxygen partial pressure, and the helper derives
            // nitrogen and helium partial pressures from it, the absolute pressure and the
            // sample's O2 and He fractions.
            var result = Scripts.Utility.GasUtil.FindInertGasPartialPressures(ambientPartialPressure, absolutePressureAta, sample.FractionO2, sample.FractionHe);

            // Each partial pressure is divided by absolute pressure and multiplied back in the
            // return, so the result equals ppO2*1.428 + ppN2*1.251 + ppHe*0.178.
            float fO2 = ambientPartialPressure / absolutePressureAta;
            float fN2 = result.ppN2ATA / absolutePressureAta;
            float fHe = result.ppHeATA / absolutePressureAta;

            return (fO2 * 1.428f + fN2 * 1.251f + fHe * 0.178f) * absolutePressureAta;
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
