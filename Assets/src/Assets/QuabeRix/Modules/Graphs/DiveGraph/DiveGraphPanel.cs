/*
 * Takes dive logs with their per-dive sample lists, converts them once into graphable data plus a
 * series-validity map, and feeds a display-type-dependent slice of that data to the display
 * controller. InitDisplayPanel must be called before dives are shown. It sets up the control bar
 * and registers DisplayDiveDataForGraphType as the controller's refresh callback, so choosing a
 * new display type re-slices the cached conversion instead of converting again.
 */
using System.Collections.Generic;
using DiveLogModels;
using UnityEngine;
using Assets.Scripts.PanelInterfaces;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.TELBETEC.ControlBar;
using Castle.Core.Internal;
using ValidSeriesMapRetriever = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.ValidSeriesMapRetriever;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph
{
    public class DiveGraphPanel : MonoBehaviour, IWannaDisplayTheseDivesWithSamples
    {
        [SerializeField] private DiveGraphDisplayController _diveGraphDisplayController;
        [SerializeField] private TELBETEC_ControlBarForTextButtons _controlBar;
        [SerializeField] private GameObject _loadingDives;

        private GraphDisplayType _graphDisplayType;
        private List<GraphableDataContainer> _lastAssembledGraphData;
        private Dictionary<GraphSeriesType, bool> _validSeriesMap;
        
        
        public void InitDisplayPanel()
        {
            InitControlBar();

            _diveGraphDisplayController.Initialize(DisplayDiveDataForGraphType);
        }
        
        /// <summary>
        /// Calls out to the Graph Controller with a list of our newly converted GraphableData data
        /// </summary>
        public void DisplayDives(List<DiveLog> diveLogList, List<List<DiveLogSample>> diveLogSampleList)
        {
            // Each dive needs its own sample list, matched by index. Null, empty or mismatched
            // lists are treated as no data, and the graph is hidden.
            if (diveLogList.IsNullOrEmpty() || diveLogSampleList.IsNullOrEmpty() || diveLogList.Count != diveLogSampleList.Count)
            {
                HideDisplay();
                return;
            }

            _loadingDives?.gameObject.SetActive(false);

            // The validity map is kept alongside the converted data, because both must be present
            // before anything is sent to the display controller.
            _validSeriesMap = ValidSeriesMapRetriever.GetGraphValidityMap(diveLogList);

            _lastAssembledGraphData = DiveLogToGraphConverter.ConvertDivesToGraphableData(diveLogList,
                diveLogSampleList, _validSeriesMap);

            // Uses the last chosen display type, which is the enum's default value until the
            // display controller reports a change.
            DisplayDiveDataForGraphType(_graphDisplayType);
        }

        public void HideDisplay()
        {
            _loadingDives?.gameObject.SetActive(false);
            _diveGraphDisplayController.ToggleGraphVisible(false);
        }

        public void SetLoadingDives()
        {
            _loadingDives?.gameObject.SetActive(true);
        }

        private void InitControlBar()
        {
            if (_controlBar == null)
            {
                return;
            }

            var menuControllerIds = new[]
            {
                "graph/graph_data",
                "graph/graph_analysis",
                "graph/graph_display",
                "menu/settings"
            };

            _controlBar.Init(menuControllerIds);
        }

        private void DisplayDiveDataForGraphType(GraphDisplayType graphDisplayType)
        {
            // The type is stored before the data check, so a later DisplayDives call uses it even
            // if no data existed yet.
            _graphDisplayType = graphDisplayType;
           
            if (_lastAssembledGraphData.IsNullOrEmpty() || _validSeriesMap.IsNullOrEmpty())
            {
                return;
            }

            // The count is capped by the display type. For example, a cap of 3 with 5 converted
            // dives takes the first 3, and a cap of 3 with 2 dives takes both.
            var maxGraphsForDisplayType = MultiGraphUtil.GetMaximumGraphsForDisplayType(_graphDisplayType);

            var dataToTake = maxGraphsForDisplayType < _lastAssembledGraphData.Count
                ? maxGraphsForDisplayType
                : _lastAssembledGraphData.Count;

            var modifiedData = DiveGraphDataConverter.GetModifiedDataForDisplayType(
                _lastAssembledGraphData.Take(dataToTake).ToList(), _graphDisplayType);

            _diveGraphDisplayController.DisplayGraphableData(modifiedData, _validSeriesMap);
        }
    }
}
