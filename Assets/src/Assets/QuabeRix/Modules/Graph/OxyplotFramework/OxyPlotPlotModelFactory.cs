/*
 * Builds OxyPlot plot models for the graph view and fills them with data. InitializeNewPlotModel
 * creates a model with a hidden bottom legend, white text and default series colours, the style's
 * background colour, and a mouse-move hook into the hover highlighter. SetPlotModelData then fills
 * that model. For each sample entry whose series type has an assembler in
 * OxyplotGraphSeriesDictionaries, the assembler adds its series first and its axis second. A time
 * axis built from the Depth samples is added last.
 */
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot;
using System.Collections.Generic;
using UnityEngine;
using GraphStyleModel = Assets.QuabeRix.Modules.Graphs.GraphCore.Style.GraphStyleModel;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework
{
    public static class OxyPlotPlotModelFactory
    {
        public static PlotModel InitializeNewPlotModel(GraphStyleModel graphStyleModel)
        {
            var plotModel = new PlotModel()
            {
                LegendPlacement = LegendPlacement.Outside,
                LegendPosition = LegendPosition.BottomCenter,
                LegendOrientation = LegendOrientation.Horizontal,
                IsLegendVisible = false,
            };

            // A series that sets no colour of its own takes one from this list, so with all five
            // entries white, every such series is drawn white.
            plotModel.DefaultColors = new List<OxyColor>
            {
                OxyColors.White, OxyColors.White, OxyColors.White, OxyColors.White, OxyColors.White
            };

            plotModel.TextColor = OxyColors.White;

            plotModel.DefaultFontSize = OxyplotGraphConstants.DefaultFontSize;
            plotModel.Background = graphStyleModel.BackgroundOxyColor;

            AddHoverHandlers(plotModel);

            return plotModel;
        }

        private static void AddHoverHandlers(PlotModel plotModel)
        {
            // The lambda captures plotModel, so the controller receives the model itself and not
            // only the untyped sender.
            plotModel.MouseMove += (sender, args) =>
            {
                OxyplotSeriesHoverHighlightController.OnMouseMove(sender, args, plotModel);
            };
        }

        public static void SetPlotModelData(Dictionary<GraphSeriesType, System.Object> graphSamples, PlotModel plotModel, GraphStyleContainer soContainer)
        {
            // With no samples nothing is added at all, not even the time axis.
            if (graphSamples.Count <= 0)
            {
                Debug.Log("Graph sample data empty in OxyplotPlotModelFactory");
                return;
            }

            foreach (var serieTypeValuePair in graphSamples)
            {
                // A series type with no registered assembler is skipped without any log entry.
                if (OxyplotGraphSeriesDictionaries.GraphSeriesAxesAssmeblers.ContainsKey(serieTypeValuePair.Key))
                {
                    var assembler = OxyplotGraphSeriesDictionaries.GraphSeriesAxesAssmeblers[serieTypeValuePair.Key];
                    assembler.AddSeriesToPlotModel(serieTypeValuePair.Key, serieTypeValuePair.Value, plotModel, soContainer);
                    assembler.AddAxisToPlotModel(serieTypeValuePair.Key, serieTypeValuePair.Value, plotModel, soContainer);
                }
            }

            // This runs after the loop and needs a Depth entry. The time axis is sized from the
            // Depth samples, and the dictionary indexer throws if that key is absent.
            var timeAxisAssembler = new OxyplotSeriesAxisTime();
            timeAxisAssembler.AddAxisToPlotModel(GraphSeriesType.Time, graphSamples[GraphSeriesType.Depth], plotModel, soContainer);
        }
    }
}
