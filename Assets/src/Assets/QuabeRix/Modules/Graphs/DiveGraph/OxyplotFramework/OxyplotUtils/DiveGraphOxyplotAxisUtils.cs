/*
 * Builds the standard linear value axis for a dive graph series type, and finds an axis already on
 * a plot by the type's graph key. A new axis gets the type's localized title, graph key and unit.
 * It then takes grid lines from the stored grid preference and colours from the given target
 * colour.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils
{
    public static class DiveGraphOxyplotAxisUtils
    {


        public static LinearAxis CreateStandardLinearAxis(GraphSeriesType seriesType, OxyColor targetColor, float maxValue, float minValue = 0)
        {
            string title = GetAxisTitle(seriesType);
            string key = GetAxisKey(seriesType);
            string unit = GetAxisUnit(seriesType);

            LinearAxis axis = OxyplotLinearAxisUtil.CreateStandardLinearAxis(title, key, unit, maxValue, minValue);
            OxyplotLinearAxisUtil.FormatAxisGridLines(axis, GraphPreferences.GetGraphGridPreference());
            OxyplotLinearAxisUtil.FormatAxisColours(axis, targetColor);
            return axis;
        }

        private static string GetAxisTitle(GraphSeriesType seriesType)
        {
            return GraphSeriesLocalizations.GetTranslationForSeries(seriesType);
        }

        private static string GetAxisKey(GraphSeriesType seriesType)
        {
            // Types without a graph key or unit get an empty string instead of throwing, so any
            // series type can get an axis.
            return GraphSeriesDictionaries.GraphKeys.ContainsKey(seriesType)
                ? GraphSeriesDictionaries.GraphKeys[seriesType]
                : "";
        }

        private static string GetAxisUnit(GraphSeriesType seriesType)
        {
            return GraphSeriesDictionaries.SeriesAxisUnits.ContainsKey(seriesType)
                ? GraphSeriesDictionaries.SeriesAxisUnits[seriesType]
                : "";
        }

        public static Axis GetExistingAxisForSeriesType(GraphSeriesType seriesType, PlotModel plotModel)
        {
            foreach (Axis existingAxis in plotModel.Axes)
            {
                // Unlike GetAxisKey, this indexes GraphKeys directly, so a type without a key
                // throws. The first matching axis is returned, and null means none matches.
                if (existingAxis.Key == GraphSeriesDictionaries.GraphKeys[seriesType])
                {
                    return existingAxis;
                }
            }

            return null;
        }
    }
}
