/*
 * Turns a tracker hit on the dive graph into per-type lists of panel entries: a time entry first,
 * then one entry per visible data series that has a point near the hit, then the matching vertical
 * annotations. Each entry carries the raw value and the finished display text, which the string
 * assembler joins later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.HitTrackers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using FormattedLineSeries = Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.PanelInfoAssembly
{
    /// <summary>
    /// Reads every visible series at the time of a hit: the time itself, each line's value nearest
    /// that time with its unit and dive number, the messages of AI and deco lines there, and the
    /// annotations drawn within a second of it. Lines are grouped by series type in panel order.
    /// </summary>
    internal static class DiveGraphHitPointDataAssembler
    {
        public static Dictionary<GraphSeriesType, List<InfoPanelDataObject>> GetDataForHitResult(PlotModel plotModel,
            TrackerHitResult trackerHitResult, bool hoveredSeriesOnly)
        {
            // Returns null, not an empty dictionary, when there is no plot or no hit.
            if (plotModel == null || trackerHitResult == null)
            {
                return null;
            }

            // This dictionary fixes which series types appear and in what order. It must contain a
            // Time key for the next step, and series of any type it lacks are dropped.
            var graphLines = GraphInfoPanelSeriesUtil.GetNewGraphKeyDictionary();
            var time = trackerHitResult.DataPoint.X;
            // Rounded to whole seconds and floored at zero, e.g. 3725.4 s shows as 1:02:05 and
            // -0.3 s as 0:00:00.
            graphLines[GraphSeriesType.Time].Add(new InfoPanelDataObject
            {
                HitPointValue = time,
                FinalDisplayContent = TimeSpan.FromSeconds(Math.Max(0, Math.Round(time))).ToString(@"h\:mm\:ss")
            });

            foreach (var series in plotModel.Series.OfType<DataPointSeries>())
            {
                if (!series.IsVisible) continue;
                var isHovered = GraphInfoPanelSeriesUtil.LineIsHoveredOver(series);
                // With hoveredSeriesOnly set, the panel lists only the line under the pointer.
                if (hoveredSeriesOnly && !isHovered) continue;

                var seriesType = GraphInfoPanelSeriesUtil.ConvertTagToSeriesType(series.Tag);
                if (!graphLines.ContainsKey(seriesType)) continue;

                // Deco message areas get their own range test; every other series uses the generic
                // one.
                var inRange = series is DecoMessageAreaSeries
                    ? GraphInfoPanelSeriesUtil.DecoPointsAreInRange(trackerHitResult, series)
                    : GraphInfoPanelSeriesUtil.SeriesPointsAreInRange(trackerHitResult, series);
                if (!inRange) continue;

                // Series with no nearest point are left out.
                var nearest = series.GetNearestPointToX(0, trackerHitResult.Position);
                if (nearest == null) continue;

                var dataObject = new InfoPanelDataObject
                {
                    HitPointValue = nearest.DataPoint.Y,
                    IsHoveredOver = isHovered,
                    DiveNumber = series.ToolTip
                };
                // Messages are matched to the nearest point's time, not to the raw hit time.
                AddMessages(dataObject, series, nearest.DataPoint.X);

                var unit = GraphSeriesDictionaries.SeriesAxisUnits.TryGetValue(seriesType, out var axisUnit) ? axisUnit : "";
                var colour = isHovered ? GraphInfoPanelConstants.HIGHLIGHT_FORMAT_HEX : GraphInfoPanelColourUtil.GetSeriesColourHex(series);
                var value = nearest.DataPoint.Y.ToString(NumberFormat(series));
                // Builds the coloured title and colon, then the value, a space, the formatted
                // unit, and each message with a leading space. A missing unit leaves an empty unit
                // string.
                dataObject.FinalDisplayContent = string.Format(GraphInfoPanelConstants.FORMAT_STRING_COLOUR, colour, series.Title + ": ")
                                                 + value + " " + GraphInfoPanelFormatUtil.FormatString(unit)
                                                 + string.Concat(dataObject.HitPointMessages.Select(message => " " + message));
                graphLines[seriesType].Add(dataObject);
            }

            foreach (var annotation in plotModel.Annotations.OfType<LineAnnotation>())
            {
                if (annotation.Type != LineAnnotationType.Vertical) continue;
                // Only vertical line annotations within one second of the hit count, e.g. at a hit
                // of 100 s an annotation at 100.8 s is shown and one at 101.2 s is not.
                if (Math.Abs(annotation.X - time) > 1) continue;

                var seriesType = GraphInfoPanelSeriesUtil.ConvertTagToSeriesType(annotation.Tag);
                if (!graphLines.ContainsKey(seriesType)) continue;

                graphLines[seriesType].Add(new InfoPanelDataObject
                {
                    HitPointValue = annotation.X,
                    IsAnnotation = true,
                    DiveNumber = annotation.ToolTip,
                    HitPointMessages = new List<string> { annotation.Text },
                    FinalDisplayContent = GraphInfoPanelFormatUtil.GetVerticalEventIcon(annotation.Color, annotation.Type) + annotation.Text
                });
            }

            return graphLines;
        }

        /// <summary>
        /// AI lines add at most the first message within one second. Deco areas always add the
        /// nearest message from each non-empty list, however far away it is, prefixed with that
        /// list's label.
        /// </summary>
        private static void AddMessages(InfoPanelDataObject dataObject, DataPointSeries series, double time)
        {
            if (series is AiLineSeries aiLineSeries)
            {
                var message = aiLineSeries.AiMessagePoints.Where(point => Math.Abs(point.TimePoint - time) <= 1).Select(point => point.Message).FirstOrDefault();
                if (!string.IsNullOrEmpty(message)) dataObject.HitPointMessages.Add(message);
            }

            if (series is DecoMessageAreaSeries decoSeries)
            {
                AddNearestMessage(dataObject, decoSeries.DecoMessagePoints, time, "");
                AddNearestMessage(dataObject, decoSeries.TtsMessagePoints, time, "TTS ");
                AddNearestMessage(dataObject, decoSeries.TtsAtPlusFiveMessagePoints, time, "@+5 ");
            }
        }

        private static void AddNearestMessage(InfoPanelDataObject dataObject, List<DecoMessageAreaSeries.MessagePoint> points, double time, string label)
        {
            if (points.Count == 0) return;
            // Sorts by distance to the time; OrderBy is stable, so among equally near points the
            // earlier one in the list wins.
            var nearest = points.OrderBy(point => Math.Abs(point.TimePoint - time)).First();
            dataObject.HitPointMessages.Add(label + nearest.Message);
        }

        /// <summary>
        /// Series with their own format string use it; all others fall back to the panel default.
        /// </summary>
        private static string NumberFormat(Series series)
        {
            if (series is FormattedLineSeries formatted) return formatted.NumberFormatString;
            if (series is AiLineSeries aiLine) return aiLine.NumberFormatString;
            return GraphInfoPanelConstants.NUMBER_FORMAT_STRING;
        }
    }
}
