/*
 * Highlights the series under the mouse on an OxyPlot model and shows that series' own value axis.
 * On each mouse move every series is first reset to its default look, then the series found near
 * the pointer is thickened or tinted, and the plot is invalidated only if either step reported a
 * change. Line-type series are reset by stroke thickness and colour bar series by intensity, with
 * the reset chosen through a map keyed by exact runtime type.
 */
using System;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using CalraTo;
using FormattedLineSeries = Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework
{
    public static class OxyplotSeriesHoverHighlightController
    {
        public static void OnMouseMove(object s, OxyMouseEventArgs e, PlotModel plotModel)
        {
            // Finds the series nearest the pointer within 10 screen units; the result is null when
            // none is that close.
            var ser = plotModel.GetSeriesFromPoint(e.Position, 10);
            bool hasChanged = false;
            // Reset runs before highlighting so a series no longer under the pointer returns to
            // normal; while the pointer stays on a line series, the reset and the re-thickening
            // both report a change, so the plot is redrawn on every move.
            hasChanged |= ResetSeries(plotModel);
            hasChanged |= ProcessOnMouseOverSeries(plotModel, ser);
            if (!hasChanged)
            {
                return;
            }

            plotModel.InvalidatePlot(true);
        }


        /// <summary>
        /// Lookup uses GetType(), the exact runtime type, so a subclass not listed here has no
        /// entry.
        /// </summary>
        static readonly Dictionary<Type, Func<Series, bool>> ResetSeriesMap = new Dictionary<Type, Func<Series, bool>>()
        {
            { typeof(LineSeries), ResetStaticLineSeries },
            { typeof(AiLineSeries), ResetStaticLineSeries },
            { typeof(FormattedLineSeries), ResetStaticLineSeries },
            { typeof(DecoMessageAreaSeries), ResetStaticLineSeries },
            { typeof(LinearColourBarSeries), ResetLinearColourBarSeries },
        };

        static bool ResetSeries(PlotModel diveLogPlotModel)
        {
            var result = false;
            foreach (var ser in diveLogPlotModel.Series)
            {
                try
                {
                    // A missing type raises KeyNotFoundException, a SystemException, so that
                    // series is logged and skipped and the loop goes on with the rest.
                    result |= ResetSeriesMap[ser.GetType()](ser);
                }
                catch (SystemException e)
                {
                    LogManager.Trace($"DiveLogDesktopModelFactor.ResetSeries: Series[{ser.Title}] Type[{ser.GetType()} threw an error\n{e}", LogManager.LOGLEVEL.ERROR);
                }
            }

            return result;
        }

        static bool ResetStaticLineSeries(Series inSeries)
        {
            // Relies on each mapped type being a LineSeries; otherwise the cast yields null and
            // the resulting exception is caught in ResetSeries.
            var ser = inSeries as LineSeries;
            // Exact float comparison works because the reset writes this same constant back.
            if (ser.StrokeThickness == OxyplotGraphConstants.DEFAULT_LINE_THICKNESS)
            {
                return false;
            }
            else
            {
                ser.StrokeThickness = OxyplotGraphConstants.DEFAULT_LINE_THICKNESS;
                return true;
            }
        }

        static bool ResetLinearColourBarSeries(Series inSeries)
        {
            var ser = inSeries as LinearColourBarSeries;
            // Zero or negative intensity means there is no hover tint to undo.
            if (ser.GetIntensity <= 0)
            {
                return false;
            }
            else
            {
                ser.ResetColour();
                return true;
            }
        }

        static bool ProcessOnMouseOverSeries(PlotModel plotModel, Series series)
        {
            var res = false;
            // Both checks always run; each returns false for a series of the other type, including
            // null.
            res |= OnOverLineSeries(plotModel, series);
            res |= OnOverLinearColourBarSeries(plotModel, series);
            return res;
        }

        static bool OnOverLineSeries(PlotModel plotModel, Series series)
        {
            var ser = series as LineSeries;
            if (ser == null)
            {
                return false;
            }

            ser.StrokeThickness = OxyplotGraphConstants.GetGraphHoverThickness();
            UpdateHoverAxis(plotModel, ser);
            return true;
        }

        static bool OnOverLinearColourBarSeries(PlotModel plotModel, Series series)
        {
            var ser = series as LinearColourBarSeries;
            if (ser == null)
            {
                return false;
            }

            // Hover intensity is added only from zero, so repeated moves over the same bar cannot
            // stack it.
            if (Math.Abs(ser.GetIntensity) != 0)
            {
                return false;
            }

            ser.AddIntensity(OxyplotGraphConstants.LinearBarSeriesHoverIntensity);

            UpdateHoverAxis(plotModel, ser);

            return true;
        }

        static void UpdateHoverAxis(PlotModel plotModel, Series series)
        {
            // Hovering the depth or deco series leaves the visibility and titles of all axes
            // unchanged.
            if (series.TrackerKey == GraphSeriesDictionaries.GraphKeys[GraphSeriesType.Depth])
            {
                return;
            }

            if (series.TrackerKey == GraphSeriesDictionaries.GraphKeys[GraphSeriesType.Deco])
            {
                return;
            }

            // Shows each axis whose key matches the hovered series and titles it with the series
            // title, and hides every other axis except the time axis and the depth axis.
            foreach (var axis in plotModel.Axes)
            {
                if (axis.Key == series.TrackerKey)
                {
                    axis.IsAxisVisible = true;
                    axis.Title = series.Title;
                }
                else if (axis.Key != OxyplotGraphConstants.XAxisKeyTime && axis.Key != GraphSeriesDictionaries.GraphKeys[GraphSeriesType.Depth])
                {
                    axis.IsAxisVisible = false;
                }
            }
        }
    }
}
