/*
 * Builds text summaries of a series' values between two tracker hits, giving either the average or
 * the maximum and minimum. Only visible series whose type is in the supported list are used,
 * optionally limited to hovered series. Each hit is snapped to the series' nearest point by screen
 * X, the two indices are put in order, and the half-open range [start, end) of Points is scanned.
 * Results are keyed by series type, with one entry per series in plot order, which lets callers
 * pair the entries with panel lines by position.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.HitTrackers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Castle.Core.Internal;
using I2.Loc;
using OxyPlot;
using OxyPlot.Series;
using FormattedLineSeries = Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.PanelInfoAssembly
{
    internal class DiveGraphHitPointStatsAssembler
    {
        /// <summary>
        /// These types are the only series given stats, and they are also the dictionary keys.
        /// </summary>
        private static GraphSeriesType[] SupportedAverageDataSeries =
        {
            GraphSeriesType.Depth,              
            GraphSeriesType.GasDensity,         
            GraphSeriesType.Sac,                
            GraphSeriesType.Temperature         
        };

        /// <summary>
        /// Every supported type gets an empty list up front. SeriesIsSupported only admits types
        /// from this array, so later lookups by graphType find a key.
        /// </summary>
        private static Dictionary<GraphSeriesType, List<string>> GetNewStatsDataDictionary()
        {
            var statsDictionary = new Dictionary<GraphSeriesType, List<string>>();

            foreach (var graphType in SupportedAverageDataSeries)
            {
                statsDictionary.Add(graphType, new List<string>());
            }

            return statsDictionary;
        }

        public static Dictionary<GraphSeriesType, List<string>> GetAveragesForHitResult(PlotModel plotModel, TrackerHitResult startHitResult,
                                                                                          TrackerHitResult dynamicHitResult, bool hoveredItemsOnly)
        {
            var averageInfoForResult = GetNewStatsDataDictionary();

            if (startHitResult == null || dynamicHitResult == null)
            {
                return null;
            }

            // Hits on series with different tooltips are not compared, and the caller receives
            // null.
            if (startHitResult.Series.ToolTip != dynamicHitResult.Series.ToolTip)
            {
                return null;
            }

            foreach (var series in plotModel.Series)
            {
                if (!SeriesIsSupported(series, hoveredItemsOnly)) continue;

                var dataPointSeries = (DataPointSeries)series;

                if (dataPointSeries != null)
                {
                    // Both hits are searched from index 0 using their screen positions, so a hit
                    // taken on one series selects the points with the matching X on every other
                    // series.
                    var startHitPoint = dataPointSeries.GetNearestPointToX(0, startHitResult.Position);
                    var endHitPoint = dataPointSeries.GetNearestPointToX(0, dynamicHitResult.Position);

                    if (startHitPoint == null || endHitPoint == null) continue;
                    // Stats are matched to the panel's lines by position, so a series gets an entry
                    // exactly when the panel lists it at the hit its values are read at.
                    if (!GraphInfoPanelSeriesUtil.SeriesPointsAreInRange(dynamicHitResult, dataPointSeries)) continue;

                    // Swapping the two hits makes the loop run forward whether the drag went left
                    // or right.
                    if (startHitPoint.Index > endHitPoint.Index)
                    {
                        var oldEnd = endHitPoint;
                        var oldStart = startHitPoint;
                        startHitPoint = oldEnd;
                        endHitPoint = oldStart;
                    }

                    var sum = 0.0;
                    // GetNearestPointToX yields whole-number indices, so the casts are exact. With
                    // a start of 10 and an end of 14, points 10 to 13 are summed and divided by 4;
                    // point 14 is excluded.
                    var numPoints = (int)(endHitPoint.Index - startHitPoint.Index);

                    for (var i = (int)startHitPoint.Index; i < endHitPoint.Index; i++)
                    {
                        sum += dataPointSeries.Points[i].Y;
                    }

                    // When both hits land on the same point, numPoints is 0 and 0/0 gives NaN. The
                    // NaN check below then gives that series an empty entry.
                    var average = sum / numPoints;

                    // Decimal places come from the series' number format and default to 1.
                    var numberFormatLength = GetNumberFormatLengthForSeriesType(series);

                    var roundedAverage = System.Math.Round(average, numberFormatLength);

                    var graphType = GraphInfoPanelSeriesUtil.ConvertTagToSeriesType(series.Tag);
                    if (double.IsNaN(roundedAverage)) { averageInfoForResult[graphType].Add(""); continue; }

                    // The unit text is looked up by series type, so each supported type needs an
                    // entry in SeriesAxisUnits.
                    var graphAxisUnit = GraphInfoPanelFormatUtil.FormatString(GraphSeriesDictionaries.SeriesAxisUnits[graphType]);
                    var averageString = $"{ScriptLocalization.common.average_abbreviation}: " +
                                        $"{roundedAverage} {graphAxisUnit}";

                    averageInfoForResult[graphType].Add(averageString);
                }
            }

            return averageInfoForResult;
        }

        /// <summary>
        /// Same flow as the averages, but the range check uses the start hit, which is the hit
        /// where GetInterpretedDataBetweenResultsWithMaxMin reads its panel lines.
        /// </summary>
        public static Dictionary<GraphSeriesType, List<string>> GetMaxMinForHitResult(PlotModel plotModel, TrackerHitResult startHitResult, 
                                                                                       TrackerHitResult dynamicHitResult, bool hoveredItemsOnly)
        {
            var maxMinDataDic = GetNewStatsDataDictionary();

            if (startHitResult == null || dynamicHitResult == null)
            {
                return null;
            }

            if (startHitResult.Series.ToolTip != dynamicHitResult.Series.ToolTip)
            {
                return null;
            }

            foreach (var series in plotModel.Series)
            {
                if (!SeriesIsSupported(series, hoveredItemsOnly)) continue;

                var dataPointSeries = (DataPointSeries)series;

                if (dataPointSeries != null)
                {
                    var startHitPoint = dataPointSeries.GetNearestPointToX(0, startHitResult.Position);
                    var endHitPoint = dataPointSeries.GetNearestPointToX(0, dynamicHitResult.Position);

                    if (startHitPoint == null || endHitPoint == null) continue;
                    if (!GraphInfoPanelSeriesUtil.SeriesPointsAreInRange(startHitResult, dataPointSeries)) continue;

                    if (startHitPoint.Index > endHitPoint.Index)
                    {
                        var oldEnd = endHitPoint;
                        var oldStart = startHitPoint;
                        startHitPoint = oldEnd;
                        endHitPoint = oldStart;
                    }

                    // A max of 0 and a min of 1000000 mark that no value was taken. A range where
                    // every value is 0 or less looks the same and gets an empty entry.
                    var max = 0.0;

                    var min = 1000000.0;

                    // When both hits snap to the same point, the loop does not run and the marker
                    // values stay unchanged, giving an empty entry.
                    for (var i = (int)startHitPoint.Index; i < endHitPoint.Index; i++)
                    {
                        var currentPoint = dataPointSeries.Points[i].Y;
                        max = currentPoint > max ? currentPoint : max;
                        min = currentPoint < min ? currentPoint : min;
                    }

                    var graphType = GraphInfoPanelSeriesUtil.ConvertTagToSeriesType(series.Tag);
                    if (max == 0.0 || min >= 1000000.0) { maxMinDataDic[graphType].Add(""); continue; }

                    var numberFormatLength = GetNumberFormatLengthForSeriesType(series);

                    var roundedMax = System.Math.Round(max, numberFormatLength);
                    var roundedMin = System.Math.Round(min, numberFormatLength);

                    var graphAxisUnit = GraphInfoPanelFormatUtil.FormatString(GraphSeriesDictionaries.SeriesAxisUnits[graphType]);

                    var maxMinString = $"{ScriptLocalization.common.maximum_abbreviation}: {roundedMax}," +
                                       $"  {ScriptLocalization.common.minimum_abbreviation}: {roundedMin} {graphAxisUnit}";

                    maxMinDataDic[graphType].Add(maxMinString);
                }
            }

            return maxMinDataDic;
        }

        /// <summary>
        /// A series qualifies when it is visible, its tag maps to a supported type, and, if
        /// hoveredItemsOnly is set, it is hovered.
        /// </summary>
        private static bool SeriesIsSupported(Series currentSeries, bool hoveredItemsOnly)
        {
            if (!currentSeries.IsVisible) return false;

            var type = GraphInfoPanelSeriesUtil.ConvertTagToSeriesType(currentSeries.Tag);
            if (!SupportedAverageDataSeries.Contains(type)) return false;
            
            var seriesIsHovered = GraphInfoPanelSeriesUtil.LineIsHoveredOver(currentSeries);
            if (hoveredItemsOnly && !seriesIsHovered) return false;

            return true;
        }

        /// <summary>
        /// Only FormattedLineSeries and AiLineSeries carry a number format; every other series gets
        /// 1 decimal place.
        /// </summary>
        private static int GetNumberFormatLengthForSeriesType(Series currentSeries)
        {
            if (currentSeries is FormattedLineSeries formattedLineSeries)
            {
                return GraphInfoPanelSeriesUtil.GetSeriesFormatLength(formattedLineSeries.NumberFormatString);
            }

            if (currentSeries is AiLineSeries aiLineSeries)
            {
                return GraphInfoPanelSeriesUtil.GetSeriesFormatLength(aiLineSeries.NumberFormatString);
            }
            
            return 1;
        }
    }
}
