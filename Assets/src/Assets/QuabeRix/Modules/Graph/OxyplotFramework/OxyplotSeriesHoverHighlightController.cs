/*
 * Highlights the series under the mouse pointer on a plot model. On each mouse move it first
 * returns every series to its normal look through ResetSeriesMap. It then emphasises the series
 * found under the pointer: a line series gets double stroke thickness, and a colour bar series
 * gets added intensity. The plot is redrawn only when either step reports a change.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework
{
    public static class OxyplotSeriesHoverHighlightController
    {
        /// <summary>
        /// Maps each concrete series type to its reset function. The lookup uses the exact runtime
        /// type, so a series whose type is not listed here throws on lookup, and ResetSeries logs
        /// it.
        /// </summary>
        private static Dictionary<Type, Func<Series, bool>> ResetSeriesMap = new Dictionary<Type, Func<Series, bool>>
        {
            { typeof(LineSeries), ResetStaticLineSeries },
            { typeof(Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.AiLineSeries), ResetStaticLineSeries },
            { typeof(Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries), ResetStaticLineSeries },
            { typeof(Graphs.GraphCore.CustomSeries.DecoMessageAreaSeries), ResetStaticLineSeries },
            { typeof(Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.LinearColourBarSeries), ResetLinearColourBarSeries },
        };

        public static void OnMouseMove(object s, OxyMouseEventArgs e, PlotModel plotModel)
        {
            // Finds the series within 10 screen units of the pointer. The result may be null,
            // which both hover handlers treat as no match.
            var series = plotModel.GetSeriesFromPoint(e.Position, 10);
            bool changesMade = false;
            // Compound assignment with |= still calls the method when changesMade is already true,
            // so resetting and highlighting always both run. While the pointer stays on one line
            // series, the reset drops it to default thickness and the highlight doubles it again,
            // so every move reports a change and redraws.
            changesMade |= ResetSeries(plotModel);
            changesMade |= ProcessOnMouseOverSeries(plotModel, series);
            if (!changesMade)
            {
                return;
            }

            plotModel.InvalidatePlot(true);
        }

        private static bool ResetSeries(PlotModel diveLogPlotModel)
        {
            bool changesMade = false;
            foreach (var series in diveLogPlotModel.Series)
            {
                // A missing map entry or a failing reset is logged at error level and skipped, so
                // one series cannot stop the rest from being reset.
                try
                {
                    changesMade |= ResetSeriesMap[series.GetType()].Invoke(series);
                }
                catch (SystemException ex)
                {
                    LogManager.Trace(String.Format("DiveLogDesktopModelFactor.ResetSeries: Series[{0}] Type[{1} threw an error\n{2}", series.Title, series.GetType(), ex), LogManager.LOGLEVEL.ERROR);
                }
               
            }

            return changesMade;
        }

        private static bool ResetStaticLineSeries(Series inSeries)
        {
            var lineSeries = inSeries as LineSeries;
            // Returns false when the line is already at default thickness, so a plot with nothing
            // highlighted triggers no redraw.
            if (lineSeries.StrokeThickness == OxyplotGraphConstants.DEFAULT_LINE_THICKNESS)
            {
                return false;
            }

            lineSeries.StrokeThickness = OxyplotGraphConstants.DEFAULT_LINE_THICKNESS;
            return true;
        }

        private static bool ResetLinearColourBarSeries(Series inSeries)
        {
            var barSeries = inSeries as Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.LinearColourBarSeries;
            if (barSeries.GetIntensity <= 0)
            {
                return false;
            }

            barSeries.ResetColour();
            return true;
        }

        private static bool ProcessOnMouseOverSeries(PlotModel plotModel, Series series)
        {
            var changesMade = false;
            changesMade |= OnOverLineSeries(plotModel, series);
            changesMade |= OnOverLinearColourBarSeries(plotModel, series);
            return changesMade;
        }

        private static bool OnOverLineSeries(PlotModel plotModel, Series series)
        {
            var lineSeries = series as LineSeries;
            if (lineSeries == null)
            {
                return false;
            }

            lineSeries.StrokeThickness = OxyplotGraphConstants.DEFAULT_LINE_THICKNESS * 2;
            return true;
        }

        private static bool OnOverLinearColourBarSeries(PlotModel plotModel, Series series)
        {
            var barSeries = series as Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.LinearColourBarSeries;
            if (barSeries == null)
            {
                return false;
            }

            // Intensity is added only when it is zero, so a bar series that is already intensified
            // is not intensified again.
            if (Math.Abs(barSeries.GetIntensity) != 0)
            {
                return false;
            }

            barSeries.AddIntensity(OxyplotGraphConstants.DEFAULT_LINE_THICKNESS * 2);
            return true;
        }

        /// <summary>
        /// Shows the axis whose key equals the series' tracker key. It hides every other axis
        /// except the one keyed to the Depth series type, which keeps its current visibility.
        /// </summary>
        private static void UpdateHoverAxis(PlotModel plotModel, Series series)
        {
            foreach (var axis in plotModel.Axes)
            {
                if (axis.Key == series.TrackerKey)
                {
                    axis.IsAxisVisible = true;
                }
                else if (axis.Key != Assets.QuabeRix.Modules.Graph.Models.GeneralGraphSeriesDictionaries.GraphKeys[Graphs.DiveGraph.GraphModels.GraphSeriesType.Depth])
                {
                    axis.IsAxisVisible = false;
                }
            }
        }
    }
}
