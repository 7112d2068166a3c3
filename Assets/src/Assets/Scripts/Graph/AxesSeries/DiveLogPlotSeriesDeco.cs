/*
 * Draws the next deco stop depth as a DecoMessageAreaSeries keyed to the depth axis, so it shares
 * the depth scale and relies on the depth builder adding that axis. Each stop depth goes through
 * the same conversion as the depth line and is added to both Points and TrackerDataPoints. The
 * class builds no axis, and Init resets nothing. AssembleSeries must run before AddSample, because
 * the series is created there.
 */
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using OxyPlot;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The next deco stop depth, filled on the depth axis; a sample without a stop has a stop
    /// depth of zero.
    /// </summary>
    public class DiveLogPlotSeriesDeco : IDiveLogPlotSeriesBuilder, IAxesSeriesType
    {
        /// <summary>
        /// Null until AssembleSeries runs.
        /// </summary>
        private DecoMessageAreaSeries _series;
        private bool _isVisible;

        public void Init(DiveLogContextModel context)
        {
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
            _series = new DecoMessageAreaSeries
            {
                Title = context.GraphAxesSettings.GetAxisState(SeriesAxesType).Title,
                Color = context.SeriesColourMap["deco_fill"],
                XAxisKey = Constants.XAxisKeyTime,
                YAxisKey = DiveLogPlotSeriesDepth.DepthAxisKey,
                StrokeThickness = context.DefaultLineThickness,
                LineJoin = context.LineJoin,
                IsVisible = _isVisible
            };
            context.PlotModel.Series.Add(_series);
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            // Uses the depth line's conversion, so freedive logs are converted the same way and
            // the area lines up with the depth profile.
            var stop = DiveLogPlotLineSeriesBuilder.DepthInUserUnits(context, record.NextStopDepth);
            _series.Points.Add(new DataPoint(interval, stop));
            _series.TrackerDataPoints.Add(new DataPoint(interval, stop));
        }

        public void CompleteAxes(DiveLogContextModel context)
        {
        }

        public bool IsVisible
        {
            // Before assembly there is no series, so the getter reports the stored flag.
            get => _series?.IsVisible ?? _isVisible;
            set
            {
                _isVisible = value;
                if (_series != null) _series.IsVisible = value;
            }
        }

        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Deco;
        public bool IsRequired => false;
    }
}
