/*
 * Computes gas density in g/L for each plain sample record and collects it as a time series with a
 * running maximum. SetSampleDataPoint first finds the absolute pressure from the surface pressure
 * and depth. It then picks the closed- or open-circuit formula from the header's display mode.
 * Both formulas weight oxygen, nitrogen and helium by their densities, 1.428, 1.251 and 0.178 g/L,
 * and scale by ambient pressure. CurrentValue holds only the latest record's density, because each
 * record overwrites it.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleGasDensity : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphGenericSampleData output = new GraphGenericSampleData();
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                if (diveLogRecord.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphGenericSampleData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            // The third argument is the negation of DepthUnitsAreMetric, so the pressure
            // calculation is told when depth is not in metric units.
            float absolutePressureAta = GasUtil.GetAbsolutePressureATA(diveLog.DiveLogHeader.SurfacePressure, record.Depth, !Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils.DiveLogDepthUtil.DepthUnitsAreMetric(diveLog));
            bool closedCircuit = IsClosedCircuit(diveLog.DiveLogHeader.DisplayMode);
            sampleData.CurrentValue = closedCircuit ? GasDensityFormulaClosedCircuit(record, absolutePressureAta) : GasDensityFormulaOpenCircuit(record, absolutePressureAta);
            sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, sampleData.CurrentValue));
            sampleData.MaxValue = sampleData.CurrentValue > sampleData.MaxValue ? sampleData.CurrentValue : sampleData.MaxValue;
        }

        private bool IsClosedCircuit(int displayMode)
        {
            // Display modes 0, 3 and 5 use the closed-circuit formula, and every other value falls
            // through to open circuit.
            switch(displayMode)
            {
                case 0:
                case 3:
                case 5:
                    return true;
                default:
                    return false;
            }
        }

        public static float GasDensityFormulaOpenCircuit(DiveLogRecord record, float absolutePressureAta)
        {
            // Fractions act as partial pressures at 1 ATA, and nitrogen is whatever remains. For
            // air at 4 ATA, (0.21*1.428 + 0.79*1.251) * 4 is about 5.15 g/L.
            float ppO2ATA = record.FractionO2;
            float ppN2ATA = 1.0f - record.FractionO2 - record.FractionHe;
            float ppHeATA = record.FractionHe;
            float gasDensityGL = (ppO2ATA * 1.428f + ppN2ATA * 1.251f + ppHeATA * 0.178f) * absolutePressureAta;
            return gasDensityGL;
        }

        public static float GasDensityFormulaClosedCircuit(DiveLogRecord record, float absolutePressureAta)
        {
            float averagePPO2 = record.AveragePPO2;
            // In closed circuit the inspired gas is set by the measured average PPO2, so the inert
            // partial pressures come from the diluent fractions at the current pressure.
            InertPartialPressureResult ppInert = GasUtil.FindInertGasPartialPressures(averagePPO2, absolutePressureAta, record.FractionO2, record.FractionHe);

            // Gas Density in g/L
            float ppO2ATA = averagePPO2 / absolutePressureAta;
            float ppN2ATA = ppInert.ppN2ATA / absolutePressureAta;
            float ppHeATA = ppInert.ppHeATA / absolutePressureAta;
            float gasDensityGL = (ppO2ATA * 1.428f + ppN2ATA * 1.251f + ppHeATA * 0.178f) * absolutePressureAta;

            return gasDensityGL;
        }
    }
}
