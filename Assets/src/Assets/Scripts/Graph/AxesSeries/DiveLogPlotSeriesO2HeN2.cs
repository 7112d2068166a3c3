using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.Utility;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The partial pressures of oxygen, helium and nitrogen: ppO2 is the sample's average, the
    /// inert gases are worked out from it and the diluent fractions at the sample's depth.
    /// </summary>
    public class DiveLogPlotSeriesO2HeN2 : DiveLogPlotLineSeriesBuilder
    {
        public DiveLogPlotSeriesO2HeN2() : base("GAS", false, new[] { "ppO2", "ppHe", "ppN2" }, new[] { "ppO2", "ppHe", "ppN2" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            var header = context.DiveLog.DiveLogHeader;
            var pressure = GasUtil.GetAbsolutePressureATA(header.SurfacePressure, record.Depth, !DiveLogDepthUtil.DepthUnitsAreMetric(context.DiveLog));
            var inert = GasUtil.FindInertGasPartialPressures(record.AveragePPO2, pressure, record.FractionO2, record.FractionHe);
            AddPoint(0, interval, record.AveragePPO2);
            AddPoint(1, interval, inert.ppHeATA);
            AddPoint(2, interval, inert.ppN2ATA);
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.O2H2N2;
    }
}
