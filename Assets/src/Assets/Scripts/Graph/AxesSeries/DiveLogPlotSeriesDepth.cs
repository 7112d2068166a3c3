/*
 * The depth profile is a single line, visible by default and coloured by the "depth" key. Its axis
 * is reversed so that zero is at the top and depth grows downward. It is the only builder shown
 * that adds gridlines and a unit label. The deco and mode-message builders place their drawings on
 * this axis through DepthAxisKey.
 */
using OxyPlot.Axes;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The depth profile, on a downward-growing axis that carries the grid lines; the deco and
    /// mode messages are drawn on this axis too.
    /// </summary>
    public class DiveLogPlotSeriesDepth : DiveLogPlotLineSeriesBuilder
    {
        /// <summary>
        /// The deco and mode-message builders refer to this key as well, so all of them resolve to
        /// this one axis.
        /// </summary>
        public const string DepthAxisKey = "DEPTH";

        public DiveLogPlotSeriesDepth() : base(DepthAxisKey, true, new[] { "depth" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            AddPoint(0, interval, DepthInUserUnits(context, record.Depth));
        }

        protected override void ConfigureAxis(DiveLogContextModel context, LinearAxis axis)
        {
            // Swapping the positions puts zero at the top of the plot and the deepest point at the
            // bottom.
            axis.StartPosition = 1;
            axis.EndPosition = 0;
            axis.Unit = CalraTo.SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit);
            axis.MajorGridlineStyle = context.GridLineModel.MajorGridLineStyle;
            axis.MinorGridlineStyle = context.GridLineModel.MinorGridLineStyle;
            axis.MajorGridlineThickness = context.GridLineModel.MajorGridLineThickness;
            axis.MinorGridlineThickness = context.GridLineModel.MinorGridLineThickness;
            axis.MajorGridlineColor = context.GridLineModel.Colour.MajorGridLineColour;
            axis.MinorGridlineColor = context.GridLineModel.Colour.MinorGridLineColour;
            axis.AxislineThickness = context.DefaultAxisThickness;
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Depth;
    }
}
