/*
 * Builds the series visibility menu as a set of toggle groups, one per series category.
 * InitializeToggles gives group i the category at i and the header term at i, and hides any extra
 * groups. UpdateToggleStates later passes the current display type and validity map to every group
 * so each group can adjust its own toggles.
 */
using Assets.QuabeRix.Modules.Graph.DiveGraph.Overlays;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Castle.Core.Internal;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus
{
    internal class GraphSeriesToggleMenu : MonoBehaviour
    {
        [SerializeField] private GraphSeriesToggleGroup[] _toggleColumnGroups;

        public void InitializeToggles(Action<GraphSeriesType, bool> toggleButtonAction)
        {
            // This list and toggleTerms below are parallel by index. Reordering one without the
            // other mislabels a category.
            List<GraphSeriesType[]> seriesTypeCategories = new List<GraphSeriesType[]>()
            {
                 GraphSeriesToggleCategories.StandardSeriesTypes,
                 GraphSeriesToggleCategories.DecoSeriesTypes,
                 GraphSeriesToggleCategories.GasSeriesTypes,
                 GraphSeriesToggleCategories.PressureSeriesTypes,
                 GraphSeriesToggleCategories.RebreatherSeriesTypes,
                 GraphSeriesToggleCategories.AlbeviaSeriesTypes
            };

            string[] toggleTerms = new string[]
            {
                "common/general",
                "dive_computer/deco",
                "dive_details/gas",
                "dive_details/pressure",
                "dive_details/rebreather",
                "Albevia"
            };

            for (int i = 0; i < _toggleColumnGroups.Length; i++)
            {
                // Only six categories exist, so groups from index 6 onward are hidden.
                if (i >= toggleTerms.Length)
                {
                    _toggleColumnGroups[i].gameObject.SetActive(false); // deactivate any unusued groups
                    continue;
                }

                _toggleColumnGroups[i].Init(seriesTypeCategories[i], toggleButtonAction, toggleTerms[i]);
            }
        }

        public void UpdateToggleStates(GraphDisplayType displayType, Dictionary<GraphSeriesType, bool> validityMap)
        {
            // A null or empty map leaves every toggle as it was.
            if (validityMap.IsNullOrEmpty()) return;

            for (int i = 0; i < _toggleColumnGroups.Length; i++)
            {
                _toggleColumnGroups[i].UpdateToggleState(displayType, validityMap);
            }
        }
    }
}
