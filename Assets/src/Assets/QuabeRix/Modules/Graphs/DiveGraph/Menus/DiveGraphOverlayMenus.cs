/*
 * Groups the four graph overlay menus behind one object. Init passes the series toggle callback to
 * the series menu and the display type callback to the analysis menu. It sets up the display and
 * settings menus on their own. UpdateOverlayTogglesWithValidityData then refreshes the series
 * toggles and pressure analysis from the same validity map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus
{
    internal class DiveGraphOverlayMenus : MonoBehaviour
    {
        [SerializeField] private GraphSeriesToggleMenu _toggleMenuOverlay;
        [SerializeField] private DiveGraphAnalysisMenu _analysisMenuOverlay;
        [SerializeField] private DiveGraphDisplayMenu _displayMenuOverlay;
        [SerializeField] private DiveGraphSettingsMenu _settingsMenuOverlay;

        public void Init(Action<GraphSeriesType, bool> toggleChangedAction, Action<GraphDisplayType> updateGraphDisplayType)
        {
            _toggleMenuOverlay.InitializeToggles(toggleChangedAction);
            _analysisMenuOverlay.Init(updateGraphDisplayType);
            _displayMenuOverlay.Init();
            _settingsMenuOverlay.Init();
        }

        public void UpdateOverlayTogglesWithValidityData(GraphDisplayType displayType, Dictionary<GraphSeriesType, bool> validityMap)
        {
            _toggleMenuOverlay.UpdateToggleStates(displayType, validityMap);
            // Pressure analysis counts as available whenever the map holds a Pressure key,
            // whatever its bool value. A null map gives false.
            bool pressureAnalysisAvailable = validityMap?.ContainsKey(GraphSeriesType.Pressure) ?? false;
            _analysisMenuOverlay.UpdatePressureMilestoneAvailability(pressureAnalysisAvailable);
        }
    }
}
