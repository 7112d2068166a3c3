/*
 * Builds an OxyPlot PlotModel for one dive. GraphDataManager selects the value series enabled in
 * the bit flags. OxyPlotPlotModelFactory creates a model styled from the style model and fills it
 * with those series, using a container that carries the axes settings and the series colour map.
 */
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using Assets.QuabeRix.Modules.Graph.OxyplotFramework;
using Assets.QuabeRix.Utility;
using OxyPlot;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    public class OffscreenPlotModelWithDataGenerator
    {
        public static PlotModel GetPlotModelWithData(DiveLog diveLog, List<DiveLogRecord> records, BitFlags<GraphSeriesType> seriesEnabledFlags, GraphAxesSettings graphAxesSettings, GraphStyleModel graphStyleModel)
        {
            var styleContainer = new GraphStyleContainer();
            styleContainer.GraphAxesSettings = graphAxesSettings;
            styleContainer.SeriesColourMap = graphStyleModel.SeriesColourMap;
            
            var valueSeriesMap = GraphDataManager.GetGraphDataFromBitFlags(diveLog, records, seriesEnabledFlags);
            var plotModel = OxyPlotPlotModelFactory.InitializeNewPlotModel(graphStyleModel);
            OxyPlotPlotModelFactory.SetPlotModelData(valueSeriesMap, plotModel, styleContainer);

            return plotModel;
        }
    }
}
