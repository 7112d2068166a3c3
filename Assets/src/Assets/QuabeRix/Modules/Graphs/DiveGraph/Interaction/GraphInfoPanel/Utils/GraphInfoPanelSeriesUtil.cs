/*
 * Helpers for a dive graph's info panel. They build the per-series-type lists that the panel
 * fills, decide whether a series counts as hovered, test whether a tracker hit's X lies within a
 * series' or deco area's span, map a series tag to its type, and count decimal places in a format
 * string. All methods are static and share no state, so any order of calls works.
 */
using System;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using OxyPlot;
using OxyPlot.Series;
using Castle.Core.Internal;
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils
{
    public class GraphInfoPanelSeriesUtil
    {
        public static Dictionary<GraphSeriesType, List<InfoPanelDataObject>> GetNewGraphKeyDictionary()
        {
            // The four fixed types are added first, so the later passes never re-add them.
            Dictionary<GraphSeriesType, List<InfoPanelDataObject>> graphLinesKeyDictionary = new();
            graphLinesKeyDictionary.Add(GraphSeriesType.Time, new List<InfoPanelDataObject>()); // Time Series must be generated
            graphLinesKeyDictionary.Add(GraphSeriesType.Depth, new List<InfoPanelDataObject>()); // Depth Series must be generated
            graphLinesKeyDictionary.Add(GraphSeriesType.Deco, new List<InfoPanelDataObject>()); // Deco Series must be generated
            graphLinesKeyDictionary.Add(GraphSeriesType.NDL, new List<InfoPanelDataObject>()); // NDL Series must be generated

            // Two passes over the graph keys: non-annotation keys are added first, then annotation
            // keys in the second loop, so annotation entries come after all line series.
            foreach (var item in GraphSeriesDictionaries.GraphKeys)
            {
                if (!graphLinesKeyDictionary.ContainsKey(item.Key) && !GraphSeriesCategoryResolver.StandardAnnotationSeries.Contains(item.Key))
                    graphLinesKeyDictionary.Add(item.Key, new List<InfoPanelDataObject>());
            }

            foreach (var item in GraphSeriesDictionaries.GraphKeys)
            {
                if (!graphLinesKeyDictionary.ContainsKey(item.Key) && GraphSeriesCategoryResolver.StandardAnnotationSeries.Contains(item.Key))
                    graphLinesKeyDictionary.Add(item.Key, new List<InfoPanelDataObject>());
            }

            return graphLinesKeyDictionary;
        }

        public static bool LineIsHoveredOver(Series currentSeries)
        {
            // A series counts as hovered when its stroke is thicker than the default line
            // thickness.
            bool isnotStandardSize = GraphInfoPanelColourUtil.GetSeriesStrokeThickness(currentSeries) > OxyplotGraphConstants.DEFAULT_LINE_THICKNESS;

            // Colour bars are judged by intensity alone, and this replaces the thickness result.
            if (currentSeries is LinearColourBarSeries colorBar)
                isnotStandardSize = colorBar.GetIntensity > 0;

            return isnotStandardSize;
        }

        public static bool SeriesPointsAreInRange(TrackerHitResult dataPoint, DataPointSeries modelDataPointSeries)
        {
            // With null or empty points, the method skips every check and returns true.
            if (!modelDataPointSeries.Points.IsNullOrEmpty())
            {
                // The hit must be more than 1 past the first point. For example, with first X =
                // 10, a hit at 10.5 gives 9.5 < 10, so it returns false.
                if (dataPoint.DataPoint.X - 1 < modelDataPointSeries.Points.FirstOrDefault().X)
                    return false;

                var lastPointX = modelDataPointSeries.Points.LastOrDefault().X;

                // With a non-negative last X of 100, a hit at 99.5 gives 100.5 > 100, so it is out
                // of range.
                if (dataPoint.DataPoint.X + 1 > lastPointX && lastPointX >= 0)
                {
                    return false;
                }

                // When we the point has a negative timepoint you should be able to get a result for graphs with more than 1 plot but only near the end of graph
                if (lastPointX < 0 && modelDataPointSeries.Points.Count > 1)
                {
                    // Scans backwards from the last point, skipping negative X values, and accepts
                    // the hit once a point lies at least 1 beyond it.
                    for (int i = modelDataPointSeries.Points.Count - 1; i > 0; i--)
                    {
                        if (modelDataPointSeries.Points[i].X < 0)
                            continue;

                        if (dataPoint.DataPoint.X + 1 <= modelDataPointSeries.Points[i].X)
                        {
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        // Deco message points are slightly different to line series points as their time point is be at the back not the front of the series

        public static bool DecoPointsAreInRange(TrackerHitResult dataPoint, DataPointSeries modelDataPointSeries)
        {
            // Only deco message area series are tested; any other series is out of range.
            if (modelDataPointSeries is not DecoMessageAreaSeries decoSeries)
                return false;

            if (decoSeries.DecoMessagePoints.IsNullOrEmpty())
                return false;

            // Deco graph immediate right most edge gives result outside position data
            if (dataPoint.DataPoint.X + 1 < decoSeries.DecoMessagePoints.LastOrDefault().TimePoint)
            {
                // The hit must be more than 1 inside both ends. With first 20 and last 80, a hit
                // at 50 passes, but a hit at 79.5 fails.
                return dataPoint.DataPoint.X - 1 > decoSeries.DecoMessagePoints.FirstOrDefault().TimePoint;
            }

            return false;
        }

        public static GraphSeriesType ConvertTagToSeriesType(object tag)
        {
            // A null tag or a tag of any other type is logged and becomes None.
            if (tag is GraphSeriesType graphLine)
            {
                return graphLine;
            }

            Debug.Log("No series tag found in GraphInfoPanelSeriesUtil");
            return GraphSeriesType.None;
        }

        public static int GetSeriesFormatLength(string formatString)
        {
            // "0.00" gives 2 and "0" gives 0; with several dots, only the part after the first dot
            // is counted.
            string[] dataFormatIntParts = formatString.Split('.');

            if (dataFormatIntParts.Length > 1)
            {
                return dataFormatIntParts[1].Length;
            }

            return 0;
        }
    }
}
