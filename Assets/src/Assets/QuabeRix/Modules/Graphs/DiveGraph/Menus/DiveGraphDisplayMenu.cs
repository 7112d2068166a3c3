/*
 * Sets up the display options menu as three single-choice toggle columns. The first controls the
 * OxyPlot controls position, the second the info panel position and the third the info panel text
 * mode. Init hides every column first, then each setup method fills one column with localisation
 * terms and selects the stored preference. When the user picks an option, the column is reset so
 * only that toggle is on, and the index is passed on. Two columns write it to GraphPreferences,
 * while the text mode goes to the selected-data display controller.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.DataSelection;
using Assets.QuabeRix.TELBETEC.Columns;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus
{
    internal class DiveGraphDisplayMenu : MonoBehaviour
    {
        /// <summary>
        /// Index 0, 1 and 2 are fixed to the controls position, panel position and panel text
        /// columns, so at least three entries are needed.
        /// </summary>
        [SerializeField] private TELBETEC_ToggleColumn[] _graphOptionToggleColumns;
        [SerializeField] private GraphUserSelectedDataDisplayController _graphUserSelectedDataDisplayController;

        public void Init()
        {
            // Hiding everything first leaves any column past index 2 hidden, because only the
            // three configured columns are reactivated.
            DisableToggleGroups();

            SetPanelTextPrefColumn();
            SetPanelPositionColumn();
            SetGraphOxyControlsPosition();
        }

        private void DisableToggleGroups()
        {
            for (int i = 0; i < _graphOptionToggleColumns.Length; i++)
            {
                _graphOptionToggleColumns[i].gameObject.SetActive(false);
            }
        }

        #region Info Panel Text Preference
        private void SetPanelTextPrefColumn()
        {
            // The array position of each term is the option index stored and passed on. For
            // example, 0 is all info, 1 is hover and 2 is none.
            string[] scriptTerms = new string[]
            {
                "graph/graph_panel_all_info",
                "graph/graph_panel_hover",
                "common/graph_panel_none"
            };

            _graphOptionToggleColumns[2].SetHeaderLabelTerm("graph/graph_panel_info_panel");
            SetToggleColumnsWithData(_graphOptionToggleColumns[2], HoverInteractionSelected, scriptTerms, GraphPreferences.GetInfoPanelTextPreference());
        }
        #endregion
        
        #region Info Panel Position

        private void SetPanelPositionColumn()
        {
            string[] scriptTerms = new string[]
            {
                "graph/graph_free",
                "graph/graph_left",
                "graph/graph_right"
            };

            _graphOptionToggleColumns[1].SetHeaderLabelTerm("graph/graph_panel_position");
            SetToggleColumnsWithData(_graphOptionToggleColumns[1], PanelPositionInteractionSelected, scriptTerms, GraphPreferences.GetInfoPanelPositionPreference());
        }
        #endregion

        #region Oxyplot Panel Position

        private void SetGraphOxyControlsPosition()
        {
            string[] scriptTerms = new string[]
            {
                "common/none",
                "graph/graph_left",
                "graph/graph_right"
            };

            _graphOptionToggleColumns[0].SetHeaderLabelTerm("graph/graph_controls_position");
            SetToggleColumnsWithData(_graphOptionToggleColumns[0], OxyPanelPositionSelected, scriptTerms, GraphPreferences.GetOxyPanelPositionPreference());
        }
        #endregion

        /// <summary>
        /// The terms are set before the buttons are created, and their count decides how many
        /// toggles the column gets.
        /// </summary>
        private void SetToggleColumnsWithData(TELBETEC_ToggleColumn column, Action<int, bool> listenAction, string[] scriptTerms, int defaultIndex)
        {
            column.SetToggleButtonTerms(scriptTerms);
            column.gameObject.SetActive(true);
            column.InitToggleButtons(listenAction, scriptTerms.Length);

            // Clearing all toggles and then forcing the default on leaves exactly one toggle
            // selected, as in a radio group.
            column.ForceAllTogglesToState(false);
            column.ForceToggleIndexToState(defaultIndex, true);
        }

        /// <summary>
        /// The enabled flag is not read. Any click, including on the toggle already on, clears the
        /// column and turns on valueSelected. For example, picking 2 shows right and stores 2.
        /// </summary>
        private void PanelPositionInteractionSelected(int valueSelected, bool enabled)
        {
            _graphOptionToggleColumns[1].ForceAllTogglesToState(false);
            _graphOptionToggleColumns[1].ForceToggleIndexToState(valueSelected, true);
            GraphPreferences.SetInfoPanelPositionPreference(valueSelected);
        }

        /// <summary>
        /// This choice goes to the display controller rather than to GraphPreferences. If no
        /// controller is assigned, the call is skipped.
        /// </summary>
        private void HoverInteractionSelected(int valueSelected, bool enabled)
        {
            _graphOptionToggleColumns[2].ForceAllTogglesToState(false);
            _graphOptionToggleColumns[2].ForceToggleIndexToState(valueSelected, true);
            _graphUserSelectedDataDisplayController?.SetInfoPanelPreference(valueSelected);
        }

        private void OxyPanelPositionSelected(int valueSelected, bool enabled)
        {
            _graphOptionToggleColumns[0].ForceAllTogglesToState(false);
            _graphOptionToggleColumns[0].ForceToggleIndexToState(valueSelected, true);
            GraphPreferences.SetOxyPanelPositionPreference(valueSelected);
        }
    }
}
