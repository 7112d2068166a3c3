/*
 * Builds the mobile dive graph the same way as the desktop factory, but with thinner lines, line
 * thickness 1 and axis thickness 2, font size 14, and no hover handling. After assembly it hides
 * the Battery builder. This affects only later visibility checks that fall back to the builder's
 * own flag, not the series already built.
 */
using System.Collections.Generic;
using OxyPlot;

namespace Assets.Scripts.Graph
{
    public class DiveLogMobileModelFactory
    {
        static int DEFAULT_LINE_THICKNESS = 1;
        static int DEFAULT_AXIS_THICKNESS = 2;
        static int DefaultFontSize = 14;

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

            var legacyModel = AssembleLegacySamples(context);

            // Requires context.SeriesMap to be set and to contain a Battery entry. The assignment
            // changes the shared builder after this plot was assembled.
            context.SeriesMap["Battery"].IsVisible = false;

            return legacyModel;
        }

        public static PlotModel AssembleLegacySamples(DiveLogContextModel context)
        {
            context.DefaultLineThickness = DEFAULT_LINE_THICKNESS;
            context.LineJoin = LineJoin.Miter;
            context.DefaultAxisThickness = DEFAULT_AXIS_THICKNESS;

            var plotModel = DiveLogCommonModelFactory.AssembleSamples(context);
            DiveLogCommonModelFactory.AssembleAxes(ref context);
            // Acts on context.PlotModel, which is the same object AssembleSamples returned.
            SetPlotModelDefaultsMobile(ref context.PlotModel);

            return plotModel;
        }

        private static void SetPlotModelDefaultsMobile(ref PlotModel plotModel)
        {
            plotModel.DefaultColors = new List<OxyColor> {
            OxyColors.White, OxyColors.White,
            OxyColors.White, OxyColors.White, OxyColors.White };

            plotModel.TextColor = OxyColors.White;
            plotModel.DefaultFontSize = DefaultFontSize;
        }
    }
}
