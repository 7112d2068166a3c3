/*
 * Adds a point annotation each time the O2/He pair changes, labelled with both percentages. The
 * markers sit at Y 0 on a hidden axis fixed at 0 to 1, with zoom and pan turned off, so they stay
 * on the baseline while other axes rescale. No series is built, and the builder reports itself as
 * required.
 */
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// Marks each gas switch with the new mix ("O2/He") on a hidden axis of its own, starting
    /// with the first sample's gas.
    /// </summary>
    public class DiveLogPlotSeriesGasMixes : IDiveLogPlotSeriesBuilder, IAxesSeriesType, IDiveLogPlotAxesAssembler
    {
        public const string YAxisKey = "GASMIXES";
        private int _lastO2;
        private int _lastHe;

        public void Init(DiveLogContextModel context)
        {
            // -1 does not match any real percentage, so the first sample always produces a marker.
            _lastO2 = -1;
            _lastHe = -1;
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            // A change in either percentage alone is enough to add a marker.
            if (record.CurrentGasO2Percent == _lastO2 && record.CurrentGasHePercent == _lastHe) return;
            _lastO2 = record.CurrentGasO2Percent;
            _lastHe = record.CurrentGasHePercent;
            context.PlotModel.Annotations.Add(new PointAnnotation
            {
                X = interval,
                Y = 0,
                Text = DiveLogGasUtil.CurrentGasPercentToString(_lastO2) + "/" + DiveLogGasUtil.CurrentGasPercentToString(_lastHe),
                XAxisKey = Constants.XAxisKeyTime,
                YAxisKey = YAxisKey,
                Fill = context.SeriesColourMap["gas_switches"]
            });
        }

        public void CompleteAxes(DiveLogContextModel context)
        {
        }

        public void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds)
        {
            // The fixed range keeps the markers at the bottom regardless of data.
            context.PlotModel.Axes.Add(new LinearAxis { Key = YAxisKey, Minimum = 0, Maximum = 1, IsAxisVisible = false, IsZoomEnabled = false, IsPanEnabled = false });
        }

        public bool IsVisible { get; set; } = true;
        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.GasMixes;
        public bool IsRequired => true;
    }
}
