/*
 * Contract for turning one series kind and its sample data into OxyPlot content on a PlotModel.
 */
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
  public interface IPlotWithOxyPlot
  {
    /// <summary>
    /// The sample data is untyped, so each implementation casts it to the shape it expects.
    /// </summary>
    void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, global::OxyPlot.PlotModel plotModel, GraphStyleContainer styleContainer);
    void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, global::OxyPlot.PlotModel plotModel, GraphStyleContainer styleContainer);
  }
}
