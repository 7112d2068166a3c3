/*
 * Each record's mode is derived from CircuitMode and CircuitSwitchType. Whenever it differs from
 * the previous mode, a text annotation with the mode's name is placed at depth 0 on the depth
 * axis, aligned left and top, with a transparent stroke. No series or axis is built.
 */
using CoreParserUtilities;
using OxyPlot;
using OxyPlot.Annotations;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// Writes the circuit mode's name on the depth axis wherever the dive's mode changes, starting
    /// with the first sample's mode. Always built.
    /// </summary>
    public class DiveLogPlotSeriesModeMessage : IDiveLogPlotSeriesBuilder, IAxesSeriesType
    {
        private int _lastMode;

        public void Init(DiveLogContextModel context)
        {
            // -1 is a sentinel, so the first sample always produces a label.
            _lastMode = -1;
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            var mode = DiveLogRecord.GetDiveMode(record.CircuitMode, record.CircuitSwitchType);
            // Only a change from the previous sample adds a label; returning to an earlier mode
            // labels it again.
            if (mode == _lastMode) return;
            _lastMode = mode;
            context.PlotModel.Annotations.Add(new TextAnnotation
            {
                Text = DiveLogModeUtils.GetCircuitModeName(mode),
                TextPosition = new DataPoint(interval, 0),
                XAxisKey = Constants.XAxisKeyTime,
                YAxisKey = DiveLogPlotSeriesDepth.DepthAxisKey,
                TextHorizontalAlignment = HorizontalAlignment.Left,
                TextVerticalAlignment = VerticalAlignment.Top,
                Stroke = OxyColors.Transparent
            });
        }

        public void CompleteAxes(DiveLogContextModel context)
        {
        }

        public bool IsVisible { get; set; } = true;
        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Events;
        public bool IsRequired => true;
    }
}
