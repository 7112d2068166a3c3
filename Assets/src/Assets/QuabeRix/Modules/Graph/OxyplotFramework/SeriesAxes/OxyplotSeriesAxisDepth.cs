/*
 * Builds the depth line series and its y axis, which also carries the grid-line styling. The unit
 * and title come from the global length setting. The factory calls the series method, then the
 * axis method, and later hands these same Depth samples to the time axis. Null data stops both
 * methods; any other type throws on the cast.
 */
using Assets.Scripts.Graph;
using Assets.Scripts.Graph.Style;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    /// <summary>
    /// Depth profile with a downward-growing axis that also carries the grid lines.
    /// </summary>
    public class OxyplotSeriesAxisDepth : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var generalSampleData = (GraphGenericSampleData)sampleDataObject;
            if (generalSampleData == null)
            {
                return;
            }

            // No NumberFormatString is set here, unlike CNS and CO2, so whatever the creator sets
            // stays in place.
            var lineSeries = OxyPlotLineSeriesCreator.CreateFormattedLineSeries(seriesType, styleContainer);
            foreach (var point in generalSampleData.SamplePoints)
            {
                lineSeries.Points.Add(new DataPoint(point.x, point.y));
            }

            plotModel.Series.Add(lineSeries);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var generalSampleData = (GraphGenericSampleData)sampleDataObject;
            if (generalSampleData == null)
            {
                return;
            }

            var axisSettings = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
            // Grid style is read from a global setting each time an axis is built, not from the
            // style container, so a later change only shows on the next build.
            var gridData = GraphGridLineStyleData.Get(Settings.GraphGridStyleState);


            var yAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisSettings);
            // If Title is "Depth" and FriendlyLengthUnit returns "m", the result is "Depth [m]". A
            // hidden title becomes an empty string.
            yAxis.Title = axisSettings.IsTitleVisible ? axisSettings.Title + " [" + CalraTo.SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit) + "]" : "";
            // 10% headroom below the deepest point: a maximum of 40 gives an axis of 0–44.
            yAxis.Maximum = generalSampleData.MaxValue * 1.1;
            yAxis.Minimum = 0;
            // MaximumRange equal to the full span keeps zooming out past the dive depth.
            yAxis.MaximumRange = generalSampleData.MaxValue * 1.1;
            // A MinimumRange of 0 puts no lower limit on how far the axis can zoom in.
            yAxis.MinimumRange = 0;
            // StartPosition 1 and EndPosition 0 flip the axis so depth increases downward.
            yAxis.StartPosition = 1;
            yAxis.EndPosition = 0;
            yAxis.AxislineStyle = global::OxyPlot.LineStyle.Automatic;
            // Unit and title suffix both come from Settings.LengthUnit, so they stay matched. The
            // sample values are used as given, without conversion here.
            yAxis.Unit = CalraTo.SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit);
            // All six grid values come from the same gridData, so the major and minor lines follow
            // one style state together.
            yAxis.MajorGridlineStyle = gridData.MajorGridLineStyle;
            yAxis.MinorGridlineStyle = gridData.MinorGridLineStyle;
            yAxis.MajorGridlineThickness = gridData.MajorGridLineThickness;
            yAxis.MinorGridlineThickness = gridData.MinorGridLineThickness;
            yAxis.MajorGridlineColor = gridData.Colour.MajorGridLineColour;
            yAxis.MinorGridlineColor = gridData.Colour.MinorGridLineColour;
            yAxis.AxislineThickness = OxyplotGraphConstants.DEFAULT_AXIS_THICKNESS;

            plotModel.Axes.Add(yAxis);
        }
    }
}
