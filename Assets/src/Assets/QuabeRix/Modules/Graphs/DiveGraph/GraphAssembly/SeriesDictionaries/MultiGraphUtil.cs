/*
 * Holds limits for showing several dives at once: how many graphs each display type allows, and
 * which series types count as unsupported in Range display.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries
{
    internal static class MultiGraphUtil
    {
        private static Dictionary<GraphDisplayType, int> DisplayableGraphCountDictionary =
            new Dictionary<GraphDisplayType, int>()
            {
                { GraphDisplayType.Standard,        6 },
                { GraphDisplayType.Sequential,      12 },
                { GraphDisplayType.Range,           50 }
            };

        /// <summary>
        /// Deco is listed here, while NDL and GF99 from the same deco toggle group are not.
        /// </summary>
        public static List<GraphSeriesType> UnsupportedRangeSeries =
            new List<GraphSeriesType>()
                {
                    GraphSeriesType.Milestones,
                    GraphSeriesType.Ascent,
                    GraphSeriesType.Deco,
                };

        /// <summary>
        /// Uses the dictionary indexer, so a display type without an entry throws
        /// KeyNotFoundException instead of returning a default count.
        /// </summary>
        public static int GetMaximumGraphsForDisplayType(GraphDisplayType displayType)
        {
            return DisplayableGraphCountDictionary[displayType];
        }
    }
}
