/*
 * Builds a new PlotModel from a GraphStyleModel, with the legend hidden and the text colour, font
 * size, background and margins taken from the style.
 */
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using OxyPlot;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore
{
    internal static class OxyPlotPlotModelFabricator
    {
        public static PlotModel InitializeNewPlotModel(GraphStyleModel styleModel)
        {
            // All five default colours are the text colour, so any series left without an explicit
            // Color is drawn in the text colour rather than OxyPlot's built-in palette.
            var tempModel = new PlotModel()
            {
                IsLegendVisible = false,
                DefaultColors = new List<OxyColor>()
                {
                    styleModel.TextColour,
                    styleModel.TextColour,
                    styleModel.TextColour,
                    styleModel.TextColour,
                    styleModel.TextColour
                },
                TextColor = styleModel.TextColour,
                DefaultFontSize = styleModel.DefaultFontSize,
                Background = styleModel.BackgroundOxyColor,
                PlotMargins = styleModel.PlotMargins
            };

            return tempModel;
        }
    }
}
