/*
 * Builds the graph settings menu as one multi-toggle column whose buttons switch the grid, zoom
 * clamp and animation preferences on or off. The toggles start from the stored preferences. Each
 * click calls the GraphPreferences setter at the same index. Labels are rebuilt from localisation
 * at start and again whenever the display language changes, until the menu is destroyed.
 */
using Assets.QuabeRix.TELBETEC.Columns;
using I2.Loc;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus
{
    internal class DiveGraphSettingsMenu : MonoBehaviour
    {
        [SerializeField] private TELBETEC_ToggleColumn[] _graphSettingsToggleColumns;

        /// <summary>
        /// The order here must match the preferences array and the label array, because the toggle
        /// index is the only link between a button and its setter.
        /// </summary>
        private Action<bool>[] _interactionSettingsButtonActions =
        {
            GraphPreferences.SetGraphGridPreference,        // 0 - Set's grid motif
            GraphPreferences.SetGraphClampPreference,       // 1 - Zoom Clamp
            GraphPreferences.SetGraphAnimationPreference     // 2 - Enable animations
        };

        public void Init()
        {
            DisableToggleGroups();
            SetGraphInteractionSettingsToggles();

            // The method subscribes before the first call so later language changes relabel the
            // toggles. OnDestroy removes the subscription.
            Settings.displayLanguageChanged += UpdateLanguage;
            UpdateLanguage();
        }

        private void DisableToggleGroups()
        {
            for (int h = 0; h < _graphSettingsToggleColumns.Length; h++)
            {
                _graphSettingsToggleColumns[h].gameObject.SetActive(false);
            }
        }

        private void SetGraphInteractionSettingsToggles()
        {
            bool[] preferences =
            {
                GraphPreferences.GetGraphGridPreference(),
                GraphPreferences.GetGraphClampPreference(),
                GraphPreferences.GetGraphAnimationPreference()
            };

            // The button count comes from the preferences array, so there are three toggles, one
            // per setter.
            _graphSettingsToggleColumns[0].InitToggleButtons(InteractionSettingsButtonClicked, preferences.Length);

            for (int i = 0; i < preferences.Length; i++)
            {
                // Each toggle is set on or off on its own here, without clearing the others, since
                // the settings are independent.
                _graphSettingsToggleColumns[0].ForceToggleIndexToState(i, preferences[i]);
            }

            _graphSettingsToggleColumns[0].gameObject.SetActive(true);
        }

        private void UpdateLanguage()
        {
            UpdateGraphInteractionSettingsLabels();
        }

        private void UpdateGraphInteractionSettingsLabels()
        {
            string headerLabel = ScriptLocalization.menu.settings;
            string[] toggleLabels = { ScriptLocalization.settings.graph_grid_style,
                                        ScriptLocalization.graph.graph_clamp_duration,
                                        ScriptLocalization.graph.animations};

            _graphSettingsToggleColumns[0].UpdateToggleButtonLabels(headerLabel, toggleLabels);
        }

        /// <summary>
        /// buttonIndex must be 0, 1 or 2 to select a setter; the toggle state is written directly
        /// as the new preference.
        /// </summary>
        private void InteractionSettingsButtonClicked(int buttonIndex, bool toOn)
        {
            _interactionSettingsButtonActions[buttonIndex]?.Invoke(toOn);
        }

        private void OnDestroy()
        {
            Settings.displayLanguageChanged -= UpdateLanguage;
        }
    }
}
