/*
 * Builds OxyPlot line series for one graph series type. Every series gets the title from the axis
 * settings, the shared time X axis, a Y axis and tracker key from GraphKeys, default thickness,
 * mitered joins and visibility from saved preferences. A colour is applied only when one is
 * mapped. The formatted variant adds a one-decimal number format.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.OxyplotFramework;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.QuabeRix.Modules.Graph.Controllers
{
    public static class OxyPlotLineSeriesCreator
    {
        public static LineSeries CreateLineSeries(GraphSeriesType seriesType, GraphStyleContainer styleContainer)
        {
            var series = new LineSeries();
            FormatLineSeries(series, seriesType, styleContainer);
            return series;
        }

        public static FormattedLineSeries CreateFormattedLineSeries(GraphSeriesType seriesType, GraphStyleContainer styleContainer)
        {
            var series = new FormattedLineSeries();
            FormatLineSeries(series, seriesType, styleContainer);
            // "0.0" shows values such as 12.34 as 12.3.
            series.NumberFormatString = "0.0";
            return series;
        }

        public static void FormatLineSeries(LineSeries series, GraphSeriesType seriesType, GraphStyleContainer styleContainer)
        {
            series.Title = styleContainer.GraphAxesSettings.GetAxisState(seriesType).Title;

            series.XAxisKey = OxyplotGraphConstants.XAxisKeyTime;
            // The Y axis key is looked up by series type, so each type must have an entry in
            // GraphKeys.
            series.YAxisKey = GeneralGraphSeriesDictionaries.GraphKeys[seriesType];
            series.StrokeThickness = OxyplotGraphConstants.DEFAULT_LINE_THICKNESS;
            series.LineJoin = LineJoin.Miter;

            // The initial visibility follows the user's saved toggle for this series type.
            series.IsVisible = GraphPreferences.GetGraphTogglePreference(seriesType);
            // The tracker key equals the Y axis key, so tracker lookups follow the same per-type
            // key.
            series.TrackerKey = GeneralGraphSeriesDictionaries.GraphKeys[seriesType];

            // Types with no colour key keep the series' default colour.
            if (GeneralGraphSeriesDictionaries.GraphColourKeys.ContainsKey(seriesType))
            {
                series.Color = styleContainer.SeriesColourMap[GeneralGraphSeriesDictionaries.GraphColourKeys[seriesType]];
            }
        }
    }
}
