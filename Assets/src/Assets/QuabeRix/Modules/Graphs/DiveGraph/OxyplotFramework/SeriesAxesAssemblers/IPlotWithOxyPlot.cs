/*
 * Declares how a graph series type gets onto an OxyPlot plot: its series and its axis are each
 * added to a given plot model from a sample data object.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public interface IPlotWithOxyPlot
    {
        void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel,
            GraphStyleContainer styleContainer, string diveNumber);

        void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel);
    }
}
