/*
 * Three lines titled "Sensor 1" to "Sensor 3" share the O2MV axis. Every record adds a point to
 * each line, so the highest reading of any sensor sets the axis maximum.
 */
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The millivolts of the three oxygen sensors.
    /// </summary>
    public class DiveLogPlotSeriesO2Mv : DiveLogPlotLineSeriesBuilder
    {
        public DiveLogPlotSeriesO2Mv() : base("O2MV", false, new[] { "O2Mv_low", "O2Mv_med", "O2Mv_high" }, new[] { "Sensor 1", "Sensor 2", "Sensor 3" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            AddPoint(0, interval, record.Sensor1Millivolts);
            AddPoint(1, interval, record.Sensor2Millivolts);
            AddPoint(2, interval, record.Sensor3Millivolts);
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.O2Sensor;
    }
}
