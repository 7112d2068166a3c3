/*
 * Saves each graph series toggle in PlayerPrefs, keyed by the series type's name, with 1 for on
 * and 0 for off. A series that was never saved reads as on only when it is Depth, Deco or GF99.
 */
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph
{
    public static class GraphPreferences
    {
        private static GraphSeriesType[] _defaultActiveToggles = {
            GraphSeriesType.Depth,
            GraphSeriesType.Deco,
            GraphSeriesType.GF99
        };

        public static void UpdateGraphTogglePreference(GraphSeriesType type, bool active)
        {
            PlayerPrefs.SetInt(type.ToString(), active ? 1 : 0);
        }

        public static bool GetGraphTogglePreference(GraphSeriesType type)
        {
            if (PlayerPrefs.HasKey(type.ToString()))
            {
                // Any stored value other than 1 reads as off, not only 0.
                if (PlayerPrefs.GetInt(type.ToString()) == 1)
                    return true;
                else
                    return false;
            }
            else
                return _defaultActiveToggles.Contains(type);
        }
    }
}
