/*
 * Builds the desktop dive graph and makes hovered series stand out. GetDiveLogModel creates a plot
 * model with the legend hidden and stores it in the context. It then runs every series builder and
 * every axis assembler through the common factory, applies white text at font size 24, and
 * attaches a mouse-move handler. On each move the handler first returns every series to its
 * default look, then highlights the series under the pointer. It redraws only when either step
 * changed something.
 */
using System;
using System.Collections.Generic;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using OxyPlot;
using OxyPlot.Series;
using LineSeries = OxyPlot.Series.LineSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using LinearBarSeries = Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.LinearColourBarSeries;

namespace Assets.Scripts.Graph
{
    public class DiveLogDesktopModelFactory
    {
        /// <summary>
        /// Read both when the plot is built and when a hover highlight is reset, so the resting
        /// line width always stays at this value.
        /// </summary>
        static int DEFAULT_LINE_THICKNESS = 4;
        static int DEFAULT_AXIS_THICKNESS = 5;
        static int LinearBarSeriesHoverIntensity = 1;
        static int DefaultFontSize = 24;

        /// <summary>
        /// Looked up by exact runtime type, so a subclass that is not listed causes a
        /// KeyNotFoundException. ResetSeries catches that exception and logs it.
        /// </summary>
        private static readonly Dictionary<Type, Func<Series, bool>> ResetSeriesMap =
            new Dictionary<Type, Func<Series, bool>> {
            { typeof(global::OxyPlot.Series.LineSeries), ResetStaticLineSeries },
            { typeof(Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.AiLineSeries), ResetStaticLineSeries },
            { typeof(FormattedLineSeries), ResetStaticLineSeries },
            { typeof(DecoMessageAreaSeries), ResetStaticLineSeries },
            { typeof(LinearColourBarSeries), ResetLinearColourBarSeries }
            };

        public static PlotModel GetDiveLogModel(DiveLogContextModel context)
        {
            var plotModel = new PlotModel
            {
                LegendPlacement = LegendPlacement.Outside,
                LegendPosition = LegendPosition.BottomCenter,
                LegendOrientation = LegendOrientation.Horizontal,
                IsLegendVisible = false,
            };
            context.PlotModel = plotModel;
            // AssembleLegacySamples must run after context.PlotModel is set, because the common
            // factory returns and fills that model.
            return AssembleLegacySamples(context);
        }

        public static PlotModel AssembleLegacySamples(DiveLogContextModel context)
        {
            context.DefaultLineThickness = DEFAULT_LINE_THICKNESS;
            context.LineJoin = LineJoin.Miter;
            context.DefaultAxisThickness = DEFAULT_AXIS_THICKNESS;

            var plotModel = DiveLogCommonModelFactory.AssembleSamples(context);
            DiveLogCommonModelFactory.AssembleAxes(ref context);
            SetPlotModelDefaultsDesktop(ref plotModel);

            AddHoverHandlers(plotModel);

            return plotModel;
        }

        private static void SetPlotModelDefaultsDesktop(ref PlotModel plotModel)
        {
            plotModel.DefaultColors = new List<OxyColor> {
            OxyColors.White, OxyColors.White,
            OxyColors.White, OxyColors.White, OxyColors.White };

            plotModel.TextColor = OxyColors.White;
            plotModel.DefaultFontSize = DefaultFontSize;
        }

        private static void AddHoverHandlers(PlotModel diveLogPlotModel)
        {
            diveLogPlotModel.MouseMove +=
                (s, e) => OnMouseMove(s, e, diveLogPlotModel);
        }

        private static void OnMouseMove(object s, OxyMouseEventArgs e, PlotModel diveLogPlotModel)
        {
            // Finds the series within a distance of 10 of the pointer. The result is null when
            // none is near, and in that case only the reset step has an effect.
            var series = diveLogPlotModel.GetSeriesFromPoint(e.Position, 10);
            var redraw = false;

            // The reset runs before the highlight, so moving from one series to another leaves
            // only the new one emphasised. While the pointer stays on a line, the reset restores
            // width 4 and the highlight sets 8 again, so each move still redraws.
            redraw = ResetSeries(diveLogPlotModel) || redraw;
            redraw = ProcessOnMouseOverSeries(series) || redraw;

            if (redraw == false) return;

            diveLogPlotModel.InvalidatePlot(true);
        }

        private static bool ResetSeries(PlotModel diveLogPlotModel)
        {
            var updated = false;

            foreach (var item in diveLogPlotModel.Series)
            {
                try
                {
                    updated = ResetSeriesMap[item.GetType()]
                                (item) || updated;
                }
                catch (SystemException ex)
                {
                    LogManager.Trace($"DiveLogDesktopModelFactor.ResetSeries: Series[{item.Title}] Type[{item.GetType()} threw an error\n{ex}", LogManager.LOGLEVEL.ERROR);
                }
            }

            return updated;
        }

        private static bool ResetStaticLineSeries(Series inSeries)
        {
            var series = inSeries as LineSeries;

            // Returns false when nothing changed, so no redraw is needed.
            if (series.StrokeThickness == DEFAULT_LINE_THICKNESS) return false;

            series.StrokeThickness = DEFAULT_LINE_THICKNESS;

            return true;
        }

        private static bool ResetLinearColourBarSeries(Series inSeries)
        {
            var series = inSeries as LinearBarSeries;

            // An intensity of zero or below is treated as already reset.
            if (series.GetIntensity <= 0) return false;

            series.ResetColour();

            return true;
        }

        private static bool ProcessOnMouseOverSeries(Series series)
        {
            var updated = false;

            updated = OnOverLineSeries(series) || updated;
            updated = OnOverLinearColourBarSeries(series) || updated;

            return updated;
        }

        private static bool OnOverLineSeries(Series series)
        {
            var lineSeries = series as LineSeries;
            if (lineSeries == null) return false;

            // A hovered line is drawn at twice the default width: 4 becomes 8.
            lineSeries.StrokeThickness = DEFAULT_LINE_THICKNESS * 2;

            return true;
        }

        private static bool OnOverLinearColourBarSeries(Series series)
        {
            var linearColourSeries = series as LinearBarSeries;
            if (linearColourSeries == null) return false;
            // Intensity is added only from zero, so repeated moves do not keep raising it. After a
            // reset the next hover adds 1 again.
            if (Math.Abs(linearColourSeries.GetIntensity) != 0) return false;

            linearColourSeries.AddIntensity(LinearBarSeriesHoverIntensity);

            return true;
        }
    }
}
