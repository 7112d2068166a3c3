/*
 * Reads the display colour and stroke thickness of OxyPlot series for the info panels. Each series
 * is matched against type predicates in two lookup maps, and each map ends in a catch-all entry
 * that gives an empty colour or zero thickness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils
{
    /// <summary>
    /// Used by Info panels
    /// </summary>
    public static class GraphInfoPanelColourUtil
    {
        /// <summary>
        /// GetSeriesValue takes the first matching entry in enumeration order, so a typed entry
        /// only wins if it is enumerated before the catch-all, which matches any series.
        /// </summary>
        private static readonly Dictionary<Func<Series, bool>, Func<Series, object>> _seriesColourMapReference =
            new Dictionary<Func<Series, bool>, Func<Series, object>>
            {
                { (series => series is LineSeries), (series => OxyColourToHex(((LineSeries)series).Color)) },
                { (series => series is AreaSeries), (series => OxyColourToHex(((AreaSeries)series).Color)) },
                { (series => series is LinearBarSeries), (series => OxyColourToHex(((LinearBarSeries)series).FillColor)) },
                { (series => true), (series => "") },
            };

        /// <summary>
        /// The fallback is boxed as a double because GetSeriesValue unboxes with (T); a boxed int 0
        /// would throw InvalidCastException.
        /// </summary>
        private static readonly Dictionary<Func<Series, bool>, Func<Series, object>> _seriesStrokeThicknessReference =
            new Dictionary<Func<Series, bool>, Func<Series, object>>
            {
                { (series => series is LineSeries), (series => ((LineSeries)series).StrokeThickness) },
                { (series => series is AreaSeries), (series => ((AreaSeries)series).StrokeThickness) },
                { (series => series is LinearBarSeries), (series => ((LinearBarSeries)series).StrokeThickness) },
                { (series => true), (series => (double)0) },
            };

        /// <summary>
        /// Gives uppercase two-digit hex for red, green and blue only, with alpha dropped: R 255, G
        /// 0, B 128 gives "#FF0080".
        /// </summary>
        public static string OxyColourToHex(OxyColor oxyColour)
        {
            return "#" + oxyColour.R.ToString("X2") + oxyColour.G.ToString("X2") + oxyColour.B.ToString("X2");
        }

        public static string GetSeriesColourHex(Series series)
        {
            return GetSeriesValue<string>(_seriesColourMapReference, series);
        }

        public static double GetSeriesStrokeThickness(Series series)
        {
            return GetSeriesValue<double>(_seriesStrokeThicknessReference, series);
        }

        private static T GetSeriesValue<T>(Dictionary<Func<Series, bool>, Func<Series, object>> map, Series series)
        {
            object foundValue = null;
            // Returns on the first entry whose predicate matches, so at most one extractor runs.
            foreach (var item in map.Where(item => item.Key(series)))
            {
                foundValue = item.Value(series);
                return (T)foundValue;
            }
            return (T)foundValue;
        }
    }
}
