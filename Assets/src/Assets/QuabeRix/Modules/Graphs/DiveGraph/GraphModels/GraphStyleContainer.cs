using System.Collections.Generic;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
    /// <summary>
    /// Container to allow the passing a Line Plot color dictionary.
    /// Grants us the possibilities of having multiple colors on the same line (backgorund colours).
    /// </summary>
    public class GraphStyleContainer
    {
        /// <summary>
        /// Null by default, so readers must handle a missing map.
        /// </summary>
        public Dictionary<string, OxyColor> SeriesColourMap = null;
        public GraphDisplayType GraphDisplayType = GraphDisplayType.SingleLineGraph;

        /// <summary>
        /// Defaults to true, which makes multigraph lines distinguished unless turned off.
        /// </summary>
        public bool DistinguishMultigraphLines = true;
    }
}
