/*
 * Gives a plot series a dash pattern chosen by its index and prefixes its title with a matching
 * coloured icon, so several lines of one kind can be told apart. Indexes beyond the three patterns
 * wrap round. The icon is drawn in the series' own colour inside a rich text color tag.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using OxyPlot;
using OxyPlot.Series;
using UnityEngine;
using FormattedLineSeries = Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils
{
    public static class OxyplotLineSeriesDashUtil
    {

        /// <summary>
        /// Each pattern is used as a one-element dash array, and the icon at the same position in
        /// _dashIcons must describe it. Both lists need the same count, because both are indexed
        /// after wrapping by this list's count.
        /// </summary>
        private static readonly List<double> _dashStyles = new List<double>()
        {
            0, 4, 12
        };

        private static readonly List<string> _dashIcons = new List<string>()
        {
            "━━  ", "■ ■ ", "▪▪▪▪ "
        };


        public static void SetSeriesDashes(global::OxyPlot.Series.Series series, int seriesIndex)
        {
            OxyColor currentSeriesColour = OxyColors.White;
            double[] targetDashArray = GetLineStyleDashArray(seriesIndex);

            // Only these four series kinds get dashes and supply the icon colour, and the bar
            // series uses its fill colour. Any other kind gets no dash and keeps white for the
            // icon.
            FormattedLineSeries formattedLineSeries = series as FormattedLineSeries;
            if (formattedLineSeries != null)
            {
                formattedLineSeries.Dashes = targetDashArray;
                currentSeriesColour = formattedLineSeries.Color;
            }

            AiLineSeries aiLineSeries = series as AiLineSeries;
            if (aiLineSeries != null)
            {
                aiLineSeries.Dashes = targetDashArray;
                currentSeriesColour = aiLineSeries.Color;
            }

            DecoMessageAreaSeries decoMessageAreaSeries = series as DecoMessageAreaSeries;
            if (decoMessageAreaSeries != null)
            {
                decoMessageAreaSeries.Dashes = targetDashArray;
                currentSeriesColour = decoMessageAreaSeries.Color;
            }

            LinearColourBarSeries linearColourBarSeries = series as LinearColourBarSeries;
            if (linearColourBarSeries != null)
            {
                linearColourBarSeries.Dashes = targetDashArray;
                currentSeriesColour = linearColourBarSeries.FillColor;
            }

            string toolTipIcon = GetToolTipIconForDashType(seriesIndex);
            string hexColour = GraphInfoPanelColourUtil.OxyColourToHex(currentSeriesColour);
            // The icon is prepended to the existing title, so a second call on the same series
            // adds a second icon.
            series.Title = $"<color={hexColour}>{toolTipIcon}</color>" + series.Title;
        }

        private static double[] GetLineStyleDashArray(int seriesIndex)
        {
            if (seriesIndex >= _dashStyles.Count)
            {
                // Integer division already floors, so this is the index modulo the count. For
                // example, index 7 gives 7 - 3 * 2 = 1, which selects the pattern 4.
                int maxMultiplier = (int) Mathf.Floor(seriesIndex / _dashStyles.Count);
                seriesIndex -= _dashStyles.Count * maxMultiplier;
            }


          return new double[] { _dashStyles[seriesIndex] };
        }

        private static string GetToolTipIconForDashType(int seriesIndex)
        {
            if (seriesIndex >= _dashStyles.Count)
            {
                int maxMultiplier = (int)Mathf.Floor(seriesIndex / _dashStyles.Count);
                seriesIndex -= _dashStyles.Count * maxMultiplier;
            }

            return _dashIcons[seriesIndex];
        }



    }
}
