/*
 * Builds three toggle columns for the dive graph's analysis menu: display type, touch interaction
 * and milestones. Columns are reached by the fixed indices 0, 1 and 2, so the serialized array
 * needs at least three entries in that order. Init hides every column, then fills and shows each
 * one. Display type and interaction behave as single-choice groups: display type goes to the
 * caller's callback, and interaction goes to the two controllers. Milestone toggles read and write
 * GraphPreferences directly.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.DataSelection;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput;
using Assets.QuabeRix.TELBETEC.Columns;
using System;
using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus
{
    internal class DiveGraphAnalysisMenu : MonoBehaviour
    {
        [SerializeField] private TELBETEC_ToggleColumn[] _graphDataToggleColumns;
        [SerializeField] private GraphUserSelectedDataDisplayController _graphUserSelectedDataDisplayController;
        [SerializeField] private GraphUserInputController _userInputController;

        /// <summary>
        /// Stored last in Init; until it is set, DisplayPrefSelected's null-conditional invoke
        /// forwards nothing.
        /// </summary>
        private Action<GraphDisplayType> _updateGraphDisplayType;

        public void Init(Action<GraphDisplayType> updateGraphDisplayTypeAction)
        {
            // Hides every column, including any beyond the three that are shown again below.
            DisableToggleGroups();

            SetGraphDisplayTypeColumn();
            DisableComparisonsOnMobile();
            SetTouchInteractionType();
            SetMilestoneOptions();
            _updateGraphDisplayType = updateGraphDisplayTypeAction;
        }

        private void DisableToggleGroups()
        {
            for (int i = 0; i < _graphDataToggleColumns.Length; i++)
            {
                _graphDataToggleColumns[i].gameObject.SetActive(false);
            }
        }

        private void SetGraphDisplayTypeColumn()
        {
            // Option order matters, because DisplayPrefSelected casts toggle index i straight to
            // GraphDisplayType value i.
            string[] graphDataDisplayOptions = new[] { "graph/graph_displaytype_standard", "graph/graph_displaytype_sequential", "graph/graph_displaytype_range" };
            _graphDataToggleColumns[0].SetHeaderLabelTerm("graph/graph_comparison");
            _graphDataToggleColumns[0].SetToggleButtonTerms(graphDataDisplayOptions);
            _graphDataToggleColumns[0].gameObject.SetActive(true);
            _graphDataToggleColumns[0].InitToggleButtons(DisplayPrefSelected, graphDataDisplayOptions.Length);
            // Clears the column and then turns on index 0, the standard option, as the starting
            // selection.
            _graphDataToggleColumns[0].ForceAllTogglesToState(false);
            _graphDataToggleColumns[0].ForceToggleIndexToState(0, true);
        }

        private void DisableComparisonsOnMobile()
        {
        }

        private void DisplayPrefSelected(int valueSelected, bool enabled)
        {
            // Every toggle is turned off and then the pressed one is turned on, so a press acts as
            // a radio choice and the enabled flag is never read; for example, pressing index 2
            // leaves only index 2 on and yields GraphDisplayType value 2.
            _graphDataToggleColumns[0].ForceAllTogglesToState(false);
            _graphDataToggleColumns[0].ForceToggleIndexToState(valueSelected, true);

            var graphDisplayType = (GraphDisplayType) valueSelected;
            // The cast happens first, but the value is passed on only when the int is a defined
            // member; an index with no matching member still updates the toggles but sends
            // nothing.
            if (Enum.IsDefined(typeof(GraphDisplayType), valueSelected))
                _updateGraphDisplayType?.Invoke(graphDisplayType);
        }

        private void SetTouchInteractionType()
        {
            string[] graphInteractionTypesAsArray = new[] { "graph/graph_panel_hover", "graph/graph_drag"};
            _graphDataToggleColumns[1].SetHeaderLabelTerm("graph/graph_interaction");
            _graphDataToggleColumns[1].SetToggleButtonTerms(graphInteractionTypesAsArray);
            _graphDataToggleColumns[1].gameObject.SetActive(true);
            _graphDataToggleColumns[1].InitToggleButtons(InteractionPrefSelected, graphInteractionTypesAsArray.Length);
            _graphDataToggleColumns[1].ForceAllTogglesToState(false);
            _graphDataToggleColumns[1].ForceToggleIndexToState(0, true);
        }

        private void InteractionPrefSelected(int valueSelected, bool enabled)
        {
            _graphDataToggleColumns[1].ForceAllTogglesToState(false);
            _graphDataToggleColumns[1].ForceToggleIndexToState(valueSelected, true);

            // Both controllers receive the raw index rather than an enum value, and only when it
            // names a defined GraphInteractionType; the terms array above fixes which index is
            // hover and which is drag.
            if (Enum.IsDefined(typeof(GraphInteractionType), valueSelected))
            {
                _graphUserSelectedDataDisplayController.SetInteractionType(valueSelected);
                _userInputController.SetInteractionType(valueSelected);
            }
        }
        
        #region Milestones
        
        public void UpdatePressureMilestoneAvailability(bool pressureAvailable)
        {
            // Indices 1 to 3 are the two-thirds, half and one-third pressure milestones; index 0,
            // max depth, is never touched here.
            for (int i = 1; i < 4; i++)
            {
                _graphDataToggleColumns[2].ForceToggleIndexInteractability(i, pressureAvailable);
            }

            // Without pressure data the pressure toggles become non-interactable but keep their
            // on/off state; their states are resynced from preferences only when pressure is
            // available.
            if (!pressureAvailable)
                return;
           
            UpdateMilestoneToggleState();
        }

        private void SetMilestoneOptions()
        {
            string[] milestoneOptions = new[] { "dive_details/max_depth", "graph/graph_pressure_twothirds", "graph/graph_pressure_onehalf", "graph/graph_pressure_onethird" };
            _graphDataToggleColumns[2].SetHeaderLabelTerm("graph/graph_milestones");
            _graphDataToggleColumns[2].SetToggleButtonTerms(milestoneOptions);
            // Unlike the other columns, this one is not forced to a single selection; any mix can
            // be on, taken from the stored preferences.
            _graphDataToggleColumns[2].InitToggleButtons(MilestoneButtonPressed, milestoneOptions.Length);
            _graphDataToggleColumns[2].gameObject.SetActive(true);
            UpdateMilestoneToggleState();
        }

        private void UpdateMilestoneToggleState()
        {
            // Order must match milestoneOptions and the setter array below: max depth, two-thirds,
            // half, one-third.
            bool[] milestoneSettings = new[] { GraphPreferences.GetMaxDepthMilestonePreference(), GraphPreferences.GetTwoThirdsPressureMilestonePreference(), GraphPreferences.GetHalfPressureMilestonePreference(), GraphPreferences.GetOneThirdPressureMilestonePreference() };
            for (int i = 0; i < milestoneSettings.Length; i++)
            {
                _graphDataToggleColumns[2].ForceToggleIndexToState(i, milestoneSettings[i]);
            }
        }

        /// <summary>
        /// Indexed by toggle button index, so its order must match milestoneOptions; each entry
        /// writes the pressed state straight to GraphPreferences.
        /// </summary>
        private Action<bool>[] _milestoneSettingsButtonActions = new Action<bool>[]
        {
            GraphPreferences.SetMaxDepthMilestonePreference,
            GraphPreferences.SetTwoThirdsPressureMilestonePreference,
            GraphPreferences.SetHalfPressureMilestonePreference,
            GraphPreferences.SetOneThirdPressureMilestonePreference
        };

        private void MilestoneButtonPressed(int buttonIndex, bool toOn)
        {
            // For example, turning button 2 on calls SetHalfPressureMilestonePreference(true); the
            // toggles are not re-forced here, so several can stay on.
            _milestoneSettingsButtonActions[buttonIndex]?.Invoke(toOn);
        }
        #endregion
    }
}
