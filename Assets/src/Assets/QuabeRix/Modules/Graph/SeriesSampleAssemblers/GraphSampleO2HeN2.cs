/*
 * Turns a dive's records into three time-indexed partial pressure lines, for oxygen, helium and
 * nitrogen, and tracks the largest value among all of them.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    /// <summary>
    /// Builds the oxygen, helium and nitrogen partial pressure lines in ATA, sharing one maximum.
    /// </summary>
    public class GraphSampleO2HeN2 : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            var output = new GraphMultiGasData();
            foreach (DiveLogRecord record in diveLogRecords)
            {
                // Only records with no raw bytes are plotted; the others are skipped entirely.
                if (record.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, record);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphMultiGasData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            // The depth units decide how GasUtil turns the record depth and the header's surface
            // pressure into absolute pressure.
            bool isImperialUnits = !DiveLogDepthUtil.DepthUnitsAreMetric(diveLog);
            float ambientPressureAta = GasUtil.GetAbsolutePressureATA(diveLog.DiveLogHeader.SurfacePressure, record.Depth, isImperialUnits);
            float ppO2 = record.AveragePPO2;
            // Oxygen is taken as recorded, while helium and nitrogen are derived from the ambient
            // pressure and the breathed fractions.
            var inert = GasUtil.FindInertGasPartialPressures(ppO2, ambientPressureAta, record.FractionO2, record.FractionHe);

            sampleData.O2SeriesPoints.Add(new Vector2(record.TimeSinceStartInSeconds, ppO2));
            sampleData.HeSeriesPoints.Add(new Vector2(record.TimeSinceStartInSeconds, inert.ppHeATA));
            sampleData.N2SeriesPoints.Add(new Vector2(record.TimeSinceStartInSeconds, inert.ppN2ATA));
            // A running maximum over all three gases and all records so far, so one value bounds
            // the whole chart.
            sampleData.MaxGas = Mathf.Max(sampleData.MaxGas, Mathf.Max(ppO2, Mathf.Max(inert.ppHeATA, inert.ppN2ATA)));
        }
    }
}
