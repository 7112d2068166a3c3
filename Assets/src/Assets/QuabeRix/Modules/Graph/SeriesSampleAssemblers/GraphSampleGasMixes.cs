/*
 * Builds the gas-switch annotations for the dive graph from plain sample records. GraphGasMixData
 * carries the O2 percent, He percent and circuit mode of the previous record between calls. A new
 * tooltip node is added each time any of the three changes, so a steady gas produces only the one
 * node at its first sample. If the dive log reports no gas switches, SetSampleDataPoint returns
 * straight away and the node list stays empty.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Graph.Extensions;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleGasMixes : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        public static float GasThreshold = 10092f;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphGasMixData output = new GraphGasMixData();
            // PreviousGasTime is seeded from the shared static GasThreshold before any record is
            // processed.
            output.PreviousGasTime = GraphSampleGasMixes.GasThreshold;
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                if (diveLogRecord.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphGasMixData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            if (!diveLog.ContainsGasSwitches()) { return; }
            // The first record is compared against the initial values held in GraphGasMixData, and
            // any difference from them yields a node at that record's time.
            if (sampleData.PreviousCurrentGasO2Percent != record.CurrentGasO2Percent ||
                sampleData.PreviousCurrentGasHePercent != record.CurrentGasHePercent ||
                sampleData.PreviousCircuitMode != record.CircuitMode)
            {
#pragma warning disable CS0618
                sampleData.PreviousCurrentGasO2Percent = record.CurrentGasO2Percent;
                sampleData.PreviousCurrentGasHePercent = record.CurrentGasHePercent;
                sampleData.PreviousCircuitMode = record.CircuitMode;
                string O2percent = Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogGasUtil.CurrentGasPercentToString(record.CurrentGasO2Percent);
                string Hepercent = Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogGasUtil.CurrentGasPercentToString(record.CurrentGasHePercent);
                // Only the text before the first '/' of the mode name is kept, so a name "A/B"
                // becomes "A". The label reads "<mode>: <O2>/<He>".
                string circuitMode = CoreParserUtilities.DiveLogModeUtils.GetCircuitModeName(DiveLogRecord.GetDiveMode(record.CircuitMode, record.CircuitSwitchType)).Split('/').FirstOrDefault();
                string description = circuitMode + ": " + O2percent + "/" + Hepercent;
                // The node time is truncated to whole seconds, so 125.7 s is placed at 125.
                sampleData.GasSwitchTooltipGraphNodeDo.Add(new Scripts.Graph.AnnotationGraphOverlayDO((int)record.TimeSinceStartInSeconds, description));
#pragma warning restore CS0618
            }
        }
    }
}
