/*
 * Plots each record's Gf99 value as one line, hidden by default, on its own GF99 axis scaled from
 * the largest value.
 */
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The GF99 percentage of each sample.
    /// </summary>
    public class DiveLogPlotSeriesGf99 : DiveLogPlotLineSeriesBuilder
    {
        public DiveLogPlotSeriesGf99() : base("GF99", false, new[] { "gf" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            AddPoint(0, interval, record.Gf99);
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.GF99;
    }
}
