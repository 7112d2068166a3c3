/*
 * Drives the dive graph panel: given a dive log and its records, it trims the samples, updates an
 * optional summary, sets which graph toggles are valid, builds the graph data and shows it.
 * Missing or empty input hides everything behind the disabled overlay instead.
 */
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.Graph.Models;
using Assets.QuabeRix.Modules.Graph.Views;
using Castle.Core.Internal;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Controllers
{
    [RequireComponent(typeof(Scripts.PanelInterfaces.IDiveDisplayPanel))]
    public class GraphPanel : MonoBehaviour, Scripts.PanelInterfaces.IWannaViewThisDive
    {
        #region Scene Bindings

        [SerializeField] private GraphDiveSummary _graphDiveSummary;
        [SerializeField] private GraphToggles _graphToggles;
        [SerializeField] private GraphView _graphView;
        [SerializeField] private GameObject _graphDisabledOverlay;

        #endregion Scene Bindings

        private void Awake()
        {
            // The toggles are bound to the graph view in Awake, before any DisplayDive call uses
            // them.
            _graphToggles.InitializeToggles(_graphView);
        }

        public void DisplayDive(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            // A null log, or a null or empty record list, hides the panel.
            if (diveLog == null || diveLogRecords.IsNullOrEmpty())
            {
                HideDisplay();
                return;
            }

            // The summary and the graph both use the trimmed records, not the raw list.
            var trimmedRecords = Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils.DiveLogSampleTrimmer.GetTrimmedDiveLogRecords(diveLog, diveLogRecords).ToList();

            if(_graphDiveSummary != null)
            {
                _graphDiveSummary.DisplayDive(diveLog, trimmedRecords);
            }

            //Re-apply graph visibility to the display first
            var graphValidToDisplay = ValidSeriesMapRetriever.GetGraphValidityMap(diveLog);
            _graphToggles.EnableTogglesFromValidityMap(graphValidToDisplay);

            //Construct the data
            var data = GraphDataManager.GetGraphData(diveLog, trimmedRecords, graphValidToDisplay);
            _graphView.DisplayGraphWithData(data);
            // The overlay is removed only after the graph has been given its data.
            _graphDisabledOverlay.SetActive(false);
        }

        public void HideDisplay()
        {
            _graphDisabledOverlay.SetActive(true);
            // The summary is optional, and the null-conditional skips it when absent.
            _graphDiveSummary?.HideDisplay();
            _graphView.ToggleGraphVisible(false);
        }
    }
}
