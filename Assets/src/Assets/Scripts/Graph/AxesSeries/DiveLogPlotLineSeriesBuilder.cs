/*
 * Base for graph series whose values are drawn as lines on an axis of their own. The expected call
 * order is Init to reset, then AssembleSeries to create one FormattedLineSeries per colour key and
 * add it to the plot model. AddSample is then called per record, and AddPoint tracks the largest
 * value. Finally AssembleAxis builds the LinearAxis scaled from that largest value. Subclasses
 * supply AddSample and SeriesAxesType, and may override ConfigureAxis. The same line objects sit
 * in Lines and in the plot's series collection, so visibility changes made here reach the drawn
 * lines.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using CalraTo;
using OxyPlot;
using OxyPlot.Axes;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The common form of the plot's value builders: one or more lines on one linear axis of their
    /// own, from zero to a tenth above the largest value. Each line takes its colour from the
    /// context's series colour map.
    /// </summary>
    public abstract class DiveLogPlotLineSeriesBuilder : IDiveLogPlotSeriesBuilder, IAxesSeriesType, IDiveLogPlotAxesAssembler
    {
        /// <summary>
        /// The position of each line matches its colour key, and that position is the index
        /// subclasses pass to AddPoint.
        /// </summary>
        protected readonly List<FormattedLineSeries> Lines = new List<FormattedLineSeries>();
        /// <summary>
        /// Starts at zero on every Init, so negative values never lower the axis, whose minimum is
        /// fixed at 0.
        /// </summary>
        protected double MaxValue;
        private readonly string _yAxisKey;
        private readonly string[] _colourKeys;
        /// <summary>
        /// Optional per-line titles; when given, the array must have at least as many entries as
        /// colour keys. When it is null, every line takes the axis title.
        /// </summary>
        private readonly string[] _titles;
        private bool _isVisible;

        protected DiveLogPlotLineSeriesBuilder(string yAxisKey, bool isVisible, string[] colourKeys, string[] titles = null)
        {
            _yAxisKey = yAxisKey;
            _isVisible = isVisible;
            _colourKeys = colourKeys;
            _titles = titles;
        }

        public string YAxisKey => _yAxisKey;

        /// <summary>
        /// Clearing Lines drops the builder's references only; lines already added to a plot model
        /// stay there.
        /// </summary>
        public virtual void Init(DiveLogContextModel context)
        {
            MaxValue = 0;
            Lines.Clear();
        }

        public virtual void AssembleSeries(DiveLogContextModel context)
        {
            var title = context.GraphAxesSettings.GetAxisState(SeriesAxesType).Title;
            // One line is created per colour key, in the same order, so subclass line indexes
            // follow the colour-key array.
            for (var i = 0; i < _colourKeys.Length; i++)
            {
                var line = new FormattedLineSeries
                {
                    Title = _titles?[i] ?? title,
                    Color = context.SeriesColourMap[_colourKeys[i]],
                    XAxisKey = Constants.XAxisKeyTime,
                    YAxisKey = _yAxisKey,
                    StrokeThickness = context.DefaultLineThickness,
                    LineJoin = context.LineJoin,
                    NumberFormatString = "0.0",
                    IsVisible = _isVisible
                };
                Lines.Add(line);
                context.PlotModel.Series.Add(line);
            }
        }

        public abstract void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval);

        /// <summary>
        /// The line index must be below the number of colour keys. The largest value seen across
        /// all lines drives the shared axis maximum.
        /// </summary>
        protected void AddPoint(int line, float interval, double value)
        {
            Lines[line].Points.Add(new DataPoint(interval, value));
            if (value > MaxValue)
            {
                MaxValue = value;
            }
        }

        public virtual void CompleteAxes(DiveLogContextModel context)
        {
        }

        public virtual void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds)
        {
            var axis = context.GraphAxesSettings.GetAxisState(SeriesAxesType);
            // The maximum is the largest value plus a tenth; for example, a largest value of 40
            // gives 44. With no positive value the maximum is 1, so the axis still has a range.
            var linearAxis = new LinearAxis
            {
                Position = axis.AxisPosition,
                Title = axis.IsTitleVisible ? axis.Title : "",
                Key = _yAxisKey,
                Minimum = 0,
                Maximum = MaxValue > 0 ? MaxValue * 1.1 : 1,
                StartPosition = 0,
                EndPosition = 1,
                TitleColor = axis.TitleColour,
                TextColor = axis.TextColour,
                AxislineColor = axis.AxislineColour,
                TicklineColor = axis.TicklineColour,
                IsAxisVisible = axis.IsAxisVisible
            };
            // Runs after the defaults are set, so subclass settings override them, and before the
            // axis is added to the plot.
            ConfigureAxis(context, linearAxis);
            context.PlotModel.Axes.Add(linearAxis);
        }

        protected virtual void ConfigureAxis(DiveLogContextModel context, LinearAxis axis)
        {
        }

        /// <summary>
        /// The record's depth in the user's length unit; in display mode 7 the stored value is a
        /// pressure in millibars.
        /// </summary>
        public static float DepthInUserUnits(DiveLogContextModel context, float depth)
        {
            var header = context.DiveLog.DiveLogHeader;
            // In freedive mode the stored value is converted, using surface pressure and salinity,
            // to meters, then passed on as unit system 0 to the user's unit. Other modes convert
            // directly from the log's unit system.
            if (header.DisplayMode == CoreParserUtilities.Enums.DiveMode.Freedive)
            {
                depth = UnitConverter.Convert_pressure_mBars_to_depth_m_f(depth, (int)header.SurfacePressure, header.Salinity);
                return UnitConverter.ConvertDepth(depth, 0, (int)Settings.LengthUnit);
            }

            return UnitConverter.ConvertDepth(depth, header.DepthUnitSystem, (int)Settings.LengthUnit);
        }

        public bool IsVisible
        {
            // Before AssembleSeries there are no lines, so the getter reports the stored flag.
            get => Lines.Count > 0 ? Lines[0].IsVisible : _isVisible;
            set
            {
                _isVisible = value;
                // The flag is kept for lines built later, and lines that already exist are updated
                // now.
                Lines.ForEach(line => line.IsVisible = value);
            }
        }

        /// <summary>
        /// True once any line received a point; for example, the pressure series stays unused when
        /// the log has no air integration.
        /// </summary>
        public bool IsUsed => Lines.Any(line => line.Points.Count > 0);
        public abstract DiveLogSeriesAxesEnum SeriesAxesType { get; }
        public virtual bool IsRequired => false;
    }
}
