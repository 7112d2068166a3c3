/*
 * Keeps one line series of battery voltage against time, tied to the shared time axis and to its
 * own VOLTAGE axis. Init and CompleteAxes do nothing, so AssembleSeries must run before AddSample,
 * because AddSample writes into the series that AssembleSeries creates. AssembleAxis does not read
 * the samples at all. IsVisible and IsUsed also read straight from the series, so they need
 * AssembleSeries to have run first.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// Plots battery voltage per sample against time. The series starts hidden.
    /// </summary>
    public class DiveLogPlotSeriesBattery : IDiveLogPlotSeriesBuilder, IAxesSeriesType, IDiveLogPlotAxesAssembler
    {
        /// <summary>
        /// The series' YAxisKey and the axis Key both use this constant, and that shared value is
        /// what links the line to the voltage axis.
        /// </summary>
        public const string YAxisKey = "VOLTAGE";
        public const string Title = "Battery";

        /// <summary>
        /// Holding only the series, this struct lives in a field and is edited in place. The series
        /// that AssembleSeries stores is therefore the same one that AddSample and IsVisible reach
        /// later.
        /// </summary>
        public struct BatteryData
        {
            public LineSeries BatterySeries;
        }

        private BatteryData _data;
        
        public void Init(DiveLogContextModel context)
        {
            
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
            // The title comes from the Battery axis state, and the colour comes from the "battery"
            // entry of SeriesColourMap.
            _data.BatterySeries = new LineSeries
            {
                Title = context.GraphAxesSettings.GetAxisState(DiveLogSeriesAxesEnum.Battery).Title,
                Color = context.SeriesColourMap["battery"],
                XAxisKey = Constants.XAxisKeyTime,
                YAxisKey = YAxisKey,
                StrokeThickness = context.DefaultLineThickness,
                LineJoin = context.LineJoin,
                IsVisible = false
            };
            context.PlotModel.Series.Add(_data.BatterySeries);
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            // Points go straight into the series as each record arrives, with no later copy step
            // in CompleteAxes, so their order follows the order of the AddSample calls.
            _data.BatterySeries.Points.Add(new global::OxyPlot.DataPoint(interval, record.BatteryVoltage)); 
        }

        public void CompleteAxes(DiveLogContextModel context)
        {
        }

        /// <summary>
        /// The range is fixed at 0..5 V whatever the samples are.
        /// </summary>
        public void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds)
        {
            // SeriesAxesType is Battery, so this reads the same entry that AssembleSeries used for
            // the title.
            var axis = context.GraphAxesSettings.GetAxisState(SeriesAxesType);

            var batteryAxis = new LinearAxis
            {
                Position = axis.AxisPosition,
                Title = axis.IsTitleVisible ? axis.Title : "",
                Key = YAxisKey,
                Maximum = 5,
                Minimum = 0,
                StartPosition = 0,
                EndPosition = 1,
                Unit = "V",
                TitleColor = axis.TitleColour,
                TextColor = axis.TextColour,
                AxislineColor = axis.AxislineColour,
                TicklineColor = axis.TicklineColour,
                IsAxisVisible = axis.IsAxisVisible
            };
            context.PlotModel.Axes.Add(batteryAxis);
        }

        /// <summary>
        /// Both accessors go through BatterySeries, so using this before AssembleSeries meets a
        /// null series.
        /// </summary>
        public bool IsVisible
        {
            get => _data.BatterySeries.IsVisible;
            set => _data.BatterySeries.IsVisible = value;
        }

        /// <summary>
        /// Each AddSample adds a point, so this is true after any record has been added.
        /// </summary>
        public bool IsUsed => _data.BatterySeries.Points.Count > 0;
        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Battery;
        public bool IsRequired => false;
    }
}
