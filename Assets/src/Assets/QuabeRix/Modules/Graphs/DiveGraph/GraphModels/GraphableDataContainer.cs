/*
 * Pairs a dive number string with a map from series type to untyped data objects. The constructor
 * stores both exactly as given.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
    public class GraphableDataContainer
    {
        public Dictionary<GraphSeriesType, object> GraphableData;
        public string DiveNumber;

        public GraphableDataContainer(Dictionary<GraphSeriesType, object> graphableData, string diveNumber)
        {
            GraphableData = graphableData;
            DiveNumber = diveNumber;
        }
    }
}
