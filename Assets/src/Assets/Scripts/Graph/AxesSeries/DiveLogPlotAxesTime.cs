/*
 * Builds the time X axis that the graph's series share and adds it to the plot model. Its title,
 * position, colours and visibility come from the stored Time axis state, and its grid lines come
 * from the context's grid line model. The series builders set XAxisKey to Constants.XAxisKeyTime,
 * which is this axis's Key, and that key is how they attach to it. It is the only axis in these
 * builders that takes the grid line settings.
 */
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// This is the shared X axis, and it is always required.
    /// </summary>
    public class DiveLogPlotAxesTime : IDiveLogPlotAxesAssembler, IAxesSeriesType
    {
        /// <summary>
        /// The visible range and the pan limits are both set to 0..maxIntervalInSeconds, so the
        /// view cannot scroll past the dive. MinimumRange of 1 stops zooming at a one-second span.
        /// </summary>
        public void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds)
        {
            // The lookup uses SeriesAxesType, which is Time, so every per-axis setting below comes
            // from that one entry.
            var axis = context.GraphAxesSettings.GetAxisState(SeriesAxesType);

            var timeAxis = new global::OxyPlot.Axes.SWTimeAxis
            {
                // When IsTitleVisible is false, the title is an empty string rather than null.
                Position = axis.AxisPosition,
                Title = axis.IsTitleVisible ? axis.Title : "",
                Key = Constants.XAxisKeyTime,
                Maximum = maxIntervalInSeconds,
                Minimum = 0,
                MaximumRange = maxIntervalInSeconds,
                MinimumRange = 1,
                AbsoluteMinimum = 0,
                AbsoluteMaximum = maxIntervalInSeconds,
                StartPosition = 0,
                EndPosition = 1,
                AxislineStyle = global::OxyPlot.LineStyle.Automatic,
                AxislineColor = axis.AxislineColour,
                TicklineColor = axis.TicklineColour,
                TitleColor = axis.TitleColour,
                TextColor = axis.TextColour,
                MajorGridlineStyle = context.GridLineModel.MajorGridLineStyle,
                MinorGridlineStyle = context.GridLineModel.MinorGridLineStyle,
                MajorGridlineThickness = context.GridLineModel.MajorGridLineThickness,
                MinorGridlineThickness = context.GridLineModel.MinorGridLineThickness,
                MajorGridlineColor = context.GridLineModel.Colour.MajorGridLineColour,
                MinorGridlineColor = context.GridLineModel.Colour.MinorGridLineColour,
                AxislineThickness = context.DefaultAxisThickness,
                IsAxisVisible = axis.IsAxisVisible
            };
            // The series find this axis through Key = Constants.XAxisKeyTime once it is in
            // PlotModel.Axes.
            context.PlotModel.Axes.Add(timeAxis);
        }

        public bool IsVisible { get; }
        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Time;
        /// <summary>
        /// The Battery, CNS and Ascent builders return false here, but this axis returns true.
        /// </summary>
        public bool IsRequired => true;
    }
}
