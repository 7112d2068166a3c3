/*
 * Builds a ready-to-draw OxyPlot PlotModel for a single dive from its log, its samples and a set
 * of series flags. The style model is used twice: once to build a style container and once to set
 * up the new plot model. The dive data is converted into a dictionary keyed by series type, and
 * SetPlotModelData then fills the fresh model with it before the model is returned.
 */
using OxyPlot;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graph.DiveGraph;
using Assets.QuabeRix.Modules.Graph.DiveGraph.OxyplotFramework;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender
{
    public class OffscreenPlotModelWithDataGenerator
    {
        public static PlotModel GetPlotModelWithData(DiveLog diveLog, List<DiveLogSample> records,
             BitFlags<GraphSeriesType> seriesEnabledFlags, GraphStyleModel graphStyleModel)
        {
            GraphStyleDataInitializer dataInitializer = new GraphStyleDataInitializer();

            var styleContainer = dataInitializer.CreateGraphStyleContainerFromObjects(graphStyleModel);

            // Values are typed as object, so what each entry holds is decided by the converter,
            // not by this method.
            Dictionary<GraphSeriesType, object> graphData = GraphAssembly.GraphDataAssembly.DiveLogToGraphConverter.GetSingleDiveGraphDataFromBitFlags
                (diveLog, records, seriesEnabledFlags);

            PlotModel plotModel = OxyPlotPlotModelFabricator.InitializeNewPlotModel(graphStyleModel);

            OxypPlotPlotModelDataHandler.SetPlotModelData(graphData, plotModel, styleContainer, graphStyleModel, "");

            return plotModel;
        }
    }
}
