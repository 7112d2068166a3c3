/*
 * Plots each record's SAC value as one line, hidden by default, on its own SAC axis scaled from
 * the largest value.
 */
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The surface air consumption of each sample.
    /// </summary>
    public class DiveLogPlotSeriesSac : DiveLogPlotLineSeriesBuilder
    {
        public DiveLogPlotSeriesSac() : base("SAC", false, new[] { "sac" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            AddPoint(0, interval, record.SAC);
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Sac;
    }
}
