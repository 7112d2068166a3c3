/*
 * Formats dive graph line series from a series type and an optional subtype. It picks a localized
 * title, the type's graph key and a style colour, passes them to the generic line series
 * formatter, and sets visibility from the stored toggle preference. A given subtype replaces the
 * type's title and colour. A count of series sharing a type's key helps tell several lines of one
 * type apart.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils
{
    public static class DiveGraphOxyPlotLineSeriesUtils
    {
        public static void FormatLineSeries(LineSeries series, GraphStyleContainer styleContainer,
            GraphSeriesType seriesType, GraphSeriesSubtype subType = GraphSeriesSubtype.None)
        {
            string title = GetTitleForSeries(seriesType, subType);
            // GraphKeys is indexed directly, so a series type without a key throws
            // KeyNotFoundException before anything is formatted.
            string key = GraphSeriesDictionaries.GraphKeys[seriesType];

            GraphSeriesType typeForLabel = seriesType;

            OxyColor colour = GetOxyColor(styleContainer, seriesType, subType);
            OxyPlotLineSeriesUtils.FormatLineSeries(series, title, key, typeForLabel, colour);

            series.IsVisible = GraphPreferences.GetGraphTogglePreference(seriesType);
        }

        public static string GetTitleForSeries(GraphSeriesType seriesType, GraphSeriesSubtype subType)
        {
            // A subtype sets the title only when it is not None and has a label. A CCR series
            // whose subtype is also in CcrLabels gets that label, other known subtypes get the
            // generic subtype label, and anything else falls back to the series type's name.
            if (subType != GraphSeriesSubtype.None &&
                GraphSeriesLocalizations.SeriesSubtypeLabelLocalizations.ContainsKey(subType))
            {
                if (seriesType == GraphSeriesType.CCR && GraphSeriesLocalizations.CcrLabels.ContainsKey(subType))
                {
                    return LocalizeHelper.Get(GraphSeriesLocalizations.CcrLabels[subType]);
                }

                return LocalizeHelper.Get(GraphSeriesLocalizations.SeriesSubtypeLabelLocalizations[subType]);
            }

            return GraphSeriesLocalizations.GetTranslationForSeries(seriesType);
        }

        private static OxyColor GetOxyColor(GraphStyleContainer styleContainer, GraphSeriesType seriesType, GraphSeriesSubtype subType)
        {
            // White is the fallback when the series type has no colour key or the style map lacks
            // that key.
            OxyColor newColour = OxyColors.White;

            if (GraphSeriesDictionaries.GraphColourKeys.ContainsKey(seriesType))
            {
                string colourMapKey = GraphSeriesDictionaries.GraphColourKeys[seriesType];
                if (styleContainer.SeriesColourMap.ContainsKey(colourMapKey))
                {
                    newColour = styleContainer.SeriesColourMap[colourMapKey];
                }
            }

            if (subType == GraphSeriesSubtype.None)
            {
                return newColour;
            }

            // A subtype replaces the series colour outright, and this lookup has no fallback to
            // white.
            newColour = GetColourForSubseries(seriesType, subType, styleContainer);

            return newColour;
        }

        public static OxyColor GetColourForSubseries(GraphSeriesType seriesType, GraphSeriesSubtype subType, GraphStyleContainer styleContainer)
        {
            // PressureRate subtypes use their own colour key table and every other type uses the
            // shared subtype table. In both cases a missing key throws KeyNotFoundException.
            if (seriesType == GraphSeriesType.PressureRate)
            {
                return styleContainer.SeriesColourMap[GraphSeriesSubtypeDictionaries.TankPressureRateColours[subType]];
            }

            return styleContainer.SeriesColourMap[GraphSeriesSubtypeDictionaries.SeriesSubtypeColourKeys[subType]];
        }

        public static int GetNumberOfExistingSeriesWithType(GraphSeriesType seriesType, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            int existingNumber = 0;
            
            // With distinguishing switched off the count is always 0. Otherwise it counts the
            // series whose tracker key equals this type's graph key.
            if (!styleContainer.DistinguishMultigraphLines)
            {
                return existingNumber;
            }
            
            foreach (global::OxyPlot.Series.Series series in plotModel.Series)
            {
                
                if (series.TrackerKey == GraphSeriesDictionaries.GraphKeys[seriesType])
                {
                    existingNumber ++;
                }
            }

            return existingNumber;
        }
        
    }
}
