/*
 * Persists graph display preferences in Unity PlayerPrefs, storing flags as 1 or 0 and choices as
 * integer indices, and returns a fixed default when a key has never been written. Most setters
 * raise the static GraphPreferencesChanged event, which the display controller answers by
 * rebuilding the plot from its stored data. The info panel position setter and the series toggle
 * setter raise nothing, and the clamp setter calls Settings.ForceSettingsChanged instead. Boolean
 * getters compare the stored value with 1, so any other stored number reads as off.
 */
using UnityEngine;
using System;
using System.Linq;
using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph
{
    /// <summary>
    /// Stores user preferences for how the graph should be displayed/interacted with
    /// </summary>
    public static class GraphPreferences
    {
        private const string INFO_PANEL_PREFERENCE = "InfoPanelHoverTextPreference";
        private const string INFO_PANEL_POSITION_PREFERENCE = "InfoPanelPositionPreference";
        private const string OXY_PANEL_POSITION_PREFERENCE = "OxyPanelPositionPreference";
        private const string PREF_GRID_LINE_STYLE = "PrefGridLineStyle";
        
        private const string GRAPH_USE_ANIMATIONS = "GraphUseAnimationPreference";
        private const string GRAPH_CLAMP_DIVE_ENDS = "ClampDiveEnds";
        
        private const string PREF_MILESTONES_MAXDEPTH = "PrefMilestonesMaxDepth";
        private const string PREF_MILESTONES_HALFPRESSURE = "PrefMilestonesHalfPressure";
        private const string PREF_MILESTONES_ONETHIRDPRESSURE = "PrefMilestonesOneThirdPressure";
        private const string PREF_MILESTONES_TWOTHIRDSPRESSURE = "PrefMilestonesTwoThirdsPressure";

        public static event Action GraphPreferencesChanged;

        /// <summary>
        /// Series types that are on when no preference has been stored for them. A type missing
        /// from this list reads as off until the user enables it.
        /// </summary>
        private static GraphSeriesType[] _defaultActiveToggles = new[]
        {
            GraphSeriesType.Depth, 
            GraphSeriesType.Deco, 
            GraphSeriesType.NDL, 
            GraphSeriesType.GF99,
            GraphSeriesType.GasSwitches, 
            GraphSeriesType.Events, 
            GraphSeriesType.Milestones,
            GraphSeriesType.AlbeviaBuoyancy, 
            GraphSeriesType.AlbeviaPercentAir, 
            GraphSeriesType.AlbeviaPumpingStatus,
            GraphSeriesType.AlbeviaRMV
        };

        public static void UpdateGraphTogglePreference(GraphSeriesType type, bool active)
        {
            // Nothing is written for Depth here, so unless that key exists its getter falls back
            // to the default list, which contains Depth, and reads as on.
            if (type is GraphSeriesType.Depth)
            {
                return;
            }

            // The key is the enum member's name, so renaming a member loses its saved value and
            // the default list applies again.
            PlayerPrefs.SetInt(type.ToString(), active ? 1 : 0);
        }

        public static bool GetGraphTogglePreference(GraphSeriesType type)
        {
            if (PlayerPrefs.HasKey(type.ToString()))
            {
                return PlayerPrefs.GetInt(type.ToString()) == 1;
            }

            return _defaultActiveToggles.Contains(type);
        }

        public static void SetInfoPanelTextPreference(int preference)
        {
            // Valid indices run from 0 to the number of GraphInteractionType names minus one. With
            // three names, 2 is stored and the event raised, while 3 is ignored without an event.
            var maxPreferences = Enum.GetNames(typeof(GraphInteractionType)).Length;
            if (preference >= 0 && preference < maxPreferences)
            {
                PlayerPrefs.SetInt(INFO_PANEL_PREFERENCE, preference);
                GraphPreferencesChanged?.Invoke();
            }
        }

        public static int GetInfoPanelTextPreference()
        {
            // Index 0 is the default when nothing was stored.
            return PlayerPrefs.HasKey(INFO_PANEL_PREFERENCE) ? PlayerPrefs.GetInt(INFO_PANEL_PREFERENCE) : 0;
        }

        /// <summary>
        /// Allows positioning of all the panels to far left, middle, or far right
        /// </summary>
        public static void SetInfoPanelPositionPreference(int preference)
        {
            // Same range check against GraphPanelPositionPreference. A valid value is stored
            // without raising GraphPreferencesChanged, so no redraw follows from this setter.
            var maxPreferences = Enum.GetNames(typeof(GraphPanelPositionPreference)).Length;
            if (preference < 0 || preference >= maxPreferences)
            {
                return;
            }

            PlayerPrefs.SetInt(INFO_PANEL_POSITION_PREFERENCE, preference);
        }
        
        public static int GetInfoPanelPositionPreference()
        {
            return PlayerPrefs.HasKey(INFO_PANEL_POSITION_PREFERENCE) ? PlayerPrefs.GetInt(INFO_PANEL_POSITION_PREFERENCE) : 0;
        }

        /// <summary>
        /// Determines where the OXY toggles are placed
        /// </summary>
        public static void SetOxyPanelPositionPreference(int preference)
        {
            var maxPreferences = Enum.GetNames(typeof(GraphPanelPositionPreference)).Length;
            if (preference < 0 || preference >= maxPreferences)
            {
                return;
            }

            PlayerPrefs.SetInt(OXY_PANEL_POSITION_PREFERENCE, preference);
            GraphPreferencesChanged?.Invoke();
        }
        
        public static int GetOxyPanelPositionPreference()
        {
            // Unlike the info panel position, which defaults to 0, the default here is index 1.
            return PlayerPrefs.HasKey(OXY_PANEL_POSITION_PREFERENCE) ? PlayerPrefs.GetInt(OXY_PANEL_POSITION_PREFERENCE) : 1;
        }
        
        public static void SetGraphGridPreference(bool preference)
        {
            var intPref = preference ? 1 : 0;
            PlayerPrefs.SetInt(PREF_GRID_LINE_STYLE, intPref);
            GraphPreferencesChanged?.Invoke();
        }
        
        public static bool GetGraphGridPreference()
        {
            // Grid lines default to off, because a missing key reads as false.
            return PlayerPrefs.HasKey(PREF_GRID_LINE_STYLE) && PlayerPrefs.GetInt(PREF_GRID_LINE_STYLE) == 1;
        }

        public static void SetGraphAnimationPreference(bool preference)
        {
            var intPref = preference ? 1 : 0;
            PlayerPrefs.SetInt(GRAPH_USE_ANIMATIONS, intPref);
            GraphPreferencesChanged?.Invoke();
        }
        
        public static bool GetGraphAnimationPreference()
        {
            // Animation defaults to on: a missing key reads as true, and a stored 0, or any value
            // other than 1, turns it off.
            return PlayerPrefs.HasKey(GRAPH_USE_ANIMATIONS) is false || PlayerPrefs.GetInt(GRAPH_USE_ANIMATIONS) == 1;
        }
        
        public static void SetGraphClampPreference(bool preference)
        {
            var intPref = preference ? 1 : 0;
            PlayerPrefs.SetInt(GRAPH_CLAMP_DIVE_ENDS, intPref);
            // Clamping goes through Settings rather than GraphPreferencesChanged. The display
            // controller also subscribes to Settings.SettingsChanged.
            Settings.ForceSettingsChanged();
        }
        
        public static bool GetGraphClampPreference()
        {
            // Clamping dive ends defaults to on when the key is missing.
            return PlayerPrefs.HasKey(GRAPH_CLAMP_DIVE_ENDS) is false || PlayerPrefs.GetInt(GRAPH_CLAMP_DIVE_ENDS) == 1;
        }

        #region Graph Annotations

        /// <summary>
        /// All four milestone getters default to on when their key is missing. Each matching setter
        /// raises GraphPreferencesChanged so the plot is rebuilt with the new milestone set.
        /// </summary>
        public static bool GetMaxDepthMilestonePreference()
        {
            return PlayerPrefs.HasKey(PREF_MILESTONES_MAXDEPTH) is false || PlayerPrefs.GetInt(PREF_MILESTONES_MAXDEPTH) == 1;
        }

        public static void SetMaxDepthMilestonePreference(bool preference)
        {
            var intPref = preference ? 1 : 0;
            PlayerPrefs.SetInt(PREF_MILESTONES_MAXDEPTH, intPref);
            GraphPreferencesChanged?.Invoke();
        }

        public static bool GetHalfPressureMilestonePreference()
        {
            return PlayerPrefs.HasKey(PREF_MILESTONES_HALFPRESSURE) is false || PlayerPrefs.GetInt(PREF_MILESTONES_HALFPRESSURE) == 1;
        }
        
        public static void SetHalfPressureMilestonePreference(bool preference)
        {
            var intPref = preference ? 1 : 0;
            PlayerPrefs.SetInt(PREF_MILESTONES_HALFPRESSURE, intPref);
            GraphPreferencesChanged?.Invoke();
        }

        public static bool GetOneThirdPressureMilestonePreference()
        {
            return PlayerPrefs.HasKey(PREF_MILESTONES_ONETHIRDPRESSURE) is false || PlayerPrefs.GetInt(PREF_MILESTONES_ONETHIRDPRESSURE) == 1;
        }

        public static void SetOneThirdPressureMilestonePreference(bool preference)
        {
            var intPref = preference ? 1 : 0;
            PlayerPrefs.SetInt(PREF_MILESTONES_ONETHIRDPRESSURE, intPref);
            GraphPreferencesChanged?.Invoke();            
        }

        public static bool GetTwoThirdsPressureMilestonePreference()
        {
            return PlayerPrefs.HasKey(PREF_MILESTONES_TWOTHIRDSPRESSURE) is false || PlayerPrefs.GetInt(PREF_MILESTONES_TWOTHIRDSPRESSURE) == 1;
        }

        public static void SetTwoThirdsPressureMilestonePreference(bool preference)
        {
            var intPref = preference ? 1 : 0;
            PlayerPrefs.SetInt(PREF_MILESTONES_TWOTHIRDSPRESSURE, intPref);
            GraphPreferencesChanged?.Invoke();            
        }
        #endregion
    }
}
