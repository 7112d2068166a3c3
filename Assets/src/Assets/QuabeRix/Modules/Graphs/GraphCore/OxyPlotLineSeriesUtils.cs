/*
 * Helpers for time-based line series. One creates a FormattedLineSeries with a number format, and
 * the other applies the title, axis keys, thickness, join, colour and tag to any LineSeries.
 */
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using OxyPlot;
using OxyPlot.Series;
using FormattedLineSeries = Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore
{
    internal static class OxyPlotLineSeriesUtils
    {
        public static FormattedLineSeries CreateFormattedLineSeries(string format = "0.0")
        {
            return new FormattedLineSeries() { NumberFormatString = format };
        }

        public static void FormatLineSeries(LineSeries series, string title, string key, object tag, OxyColor seriesColor)
        {
            series.Title = title;
            series.XAxisKey = OxyplotGraphConstants.XAxisKeyTime;
            // The same key binds both the Y axis and the tracker, while X always binds to the
            // shared time axis key.
            series.YAxisKey = key;
            series.StrokeThickness = OxyplotGraphConstants.DEFAULT_LINE_THICKNESS;
            series.LineJoin = LineJoin.Miter;
            series.LineStyle = LineStyle.Automatic;
            series.TrackerKey = key;
            series.Tag = tag;
            series.Color = seriesColor;
        }
    }
}
