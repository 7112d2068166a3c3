/*
 * Contract for a view that draws a graph from sample objects keyed by series kind.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.QuabeRix.Modules.Graph.Views
{
  public interface IWantToGraphThisData
  {
    void DisplayGraphWithData(Dictionary<GraphSeriesType, object> graphSamples);
  }
}
