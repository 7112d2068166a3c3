/*
 * Computes absolute pressure from surface pressure and the sample's depth, telling GasUtil the
 * depth is imperial when the log is not metric. It then applies the closed- or open-circuit
 * density formula from GraphSampleGasDensity. The line is hidden by default.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.Utility;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The density of the breathed gas in g/L; closed-circuit display modes (0, 3, 5) use the
    /// loop's ppO2.
    /// </summary>
    public class DiveLogPlotSeriesGasDensity : DiveLogPlotLineSeriesBuilder
    {
        public DiveLogPlotSeriesGasDensity() : base("GASDENSITY", false, new[] { "gasdensity" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            var header = context.DiveLog.DiveLogHeader;
            var pressure = GasUtil.GetAbsolutePressureATA(header.SurfacePressure, record.Depth, !DiveLogDepthUtil.DepthUnitsAreMetric(context.DiveLog));
            // Any display mode other than 0, 3 or 5, including values not listed anywhere, uses
            // the open-circuit formula.
            var closedCircuit = header.DisplayMode == 0 || header.DisplayMode == 3 || header.DisplayMode == 5;
            AddPoint(0, interval, closedCircuit
                ? GraphSampleGasDensity.GasDensityFormulaClosedCircuit(record, pressure)
                : GraphSampleGasDensity.GasDensityFormulaOpenCircuit(record, pressure));
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.GasDensity;
    }
}
