/*
 * Wraps the full-screen landscape graph. The DiveGraphPanel on the same GameObject receives the
 * dives, while the serialized display controller is read back for what was graphed. Init must run
 * first, because it fetches and initializes that panel and gives the exit action to the control
 * bar.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.TELBETEC.ControlBar;
using DiveLogModels;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Mobile
{
    internal class GraphMobileLandscape : MonoBehaviour
    {
        [SerializeField] private DiveGraphDisplayController _landscapeDisplayController;
        [SerializeField] private TELBETEC_ControlBarForTextButtons _controlBar;
        
        private DiveGraphPanel _landscapeDiveGraphPanel;
        
        public void Init(Action exitFullScreenAction)
        {
            _landscapeDiveGraphPanel = GetComponent<DiveGraphPanel>();
            _landscapeDiveGraphPanel.InitDisplayPanel();
            _controlBar.SetExitAction(exitFullScreenAction);
        }

        public void SetDataToGraph(List<DiveLog> diveLogList, List<List<DiveLogSample>> diveLogRecordList)
        {
            _landscapeDiveGraphPanel.DisplayDives(diveLogList, diveLogRecordList);
        }

        public void OpenControlBarSettings()
        {
            _controlBar.TextButtonPressed(0, true); //Hacky way to ensure that the panel is active and at the front. 
        }

        public (List<GraphableDataContainer> graphedData, Dictionary<GraphSeriesType, bool> greyedSeries) ReturnGraphedData()
        {
            // Reads from the display controller rather than the panel, returning the graphed
            // containers together with each series type's greyed flag.
            return _landscapeDisplayController.GetCurrentlyGraphedData();
        }
    }
}
