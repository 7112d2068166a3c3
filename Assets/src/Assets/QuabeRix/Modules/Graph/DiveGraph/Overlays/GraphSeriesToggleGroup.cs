using Assets.QuabeRix.Modules.Graphs.DiveGraph;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.Scripts.Graph.Styles.Scriptables;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.QuabeRix.TELBETEC.Columns;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.DiveGraph.Overlays
{
    /// <summary>
    /// Header + Graph toggles group for the bottom left cursor display
    /// </summary>
    class GraphSeriesToggleGroup : MonoBehaviour
    {
        [SerializeField]
        private KeyColourList _colourList = null;

        private TELBETEC_ToggleColumn _toggleColumn;
        private GraphSeriesType[] _graphSeriesTypes;
        private Action<GraphSeriesType, bool> _graphToggleAction;
        private string _headerScriptTerm;

        /// <summary>
        /// Provide all needed info
        /// </summary>
        public void Init(GraphSeriesType[] seriesTypes, Action<GraphSeriesType, bool> togglePressed, string headerTranslationPath)
        {
            _toggleColumn = GetComponent<TELBETEC_ToggleColumn>();
            _graphSeriesTypes = seriesTypes;
            _graphToggleAction = togglePressed;
            _headerScriptTerm = headerTranslationPath;
            InitToggles();
            // The handler is removed before it is added, so calling Init more than once keeps a
            // single subscription.
            Settings.displayLanguageChanged -= UpdateLabels;
            if (_graphSeriesTypes != null)
            {
                Settings.displayLanguageChanged += UpdateLabels;
            }
        }

        private void OnDestroy()
        {
            Settings.displayLanguageChanged -= UpdateLabels;
        }

        private void InitToggles()
        {
            if (_graphSeriesTypes == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // Depth is always shown in mid grey, and every other series takes its colour from the
            // key colour list.
            Color[] toggleColours = new Color[_graphSeriesTypes.Length];
            for (int i = 0; i < _graphSeriesTypes.Length; i++)
            {
                if (_graphSeriesTypes[i] == GraphSeriesType.Depth)
                {
                    toggleColours[i] = new Color(.5f, .5f, .5f, 1f);
                }
                else
                {
                    toggleColours[i] = _colourList.GetColour(GraphSeriesDictionaries.GraphColourKeys[_graphSeriesTypes[i]]);
                }
            }

            _toggleColumn.InitToggleButtons(TogglePressed, _graphSeriesTypes.Length);
            _toggleColumn.SetToggleColours(toggleColours);

            UpdateLabels();
        }

        private void UpdateLabels()
        {
             string[] translatedLabels = new string[_graphSeriesTypes.Length];
            for (int i = 0; i < translatedLabels.Length; i++)
            {
                translatedLabels[i] = GraphSeriesLocalizations.GetTranslationForSeries(_graphSeriesTypes[i]);
            }
            string colSubtitle = LocalizeHelper.Get(_headerScriptTerm);
            _toggleColumn.UpdateToggleButtonLabels(colSubtitle, translatedLabels);
        }

        private void TogglePressed(int index, bool toggleActive)
        {
            // Index i of a toggle lines up with _graphSeriesTypes[i] because both were built from
            // that same array.
            _graphToggleAction?.Invoke(_graphSeriesTypes[index], toggleActive);
        }

        /// <summary>
        /// Sets which toggles can be used and what state they show from the validity map; Depth is
        /// always switched on.
        /// </summary>
        public void UpdateToggleState(GraphDisplayType displayType, Dictionary<GraphSeriesType, bool> validityMap)
        {
            if (_graphSeriesTypes == null)
            {
                return;
            }
           
            for (int i = 0; i < _graphSeriesTypes.Length; i++)
            {
                GraphSeriesType seriesType = _graphSeriesTypes[i];
                // An Unknown entry stops the loop, so the toggles after it are left as they were.
                if(seriesType == GraphSeriesType.Unknown)
                {
                    return;
                }
                // A series missing from the map disables its toggle and the loop moves on to the
                // toggles after it.
                if (!validityMap.ContainsKey(seriesType))
                {
                    //User defined profile, assume can not have Icd Lockout or others. 
                    _toggleColumn.ForceToggleIndexInteractability(i, false);
                    continue;
                }

                // In range mode an unsupported series is skipped, and the toggles after it are
                // still updated.
                if (displayType == GraphDisplayType.Range && MultiGraphUtil.UnsupportedRangeSeries.Contains(seriesType))
                {
                    continue;
                }

                bool newInteractibility = validityMap[seriesType];
                
                _toggleColumn.ForceToggleIndexInteractability(i, newInteractibility);

                if (newInteractibility)
                {
                    _toggleColumn.ForceToggleIndexToState(i, GraphPreferences.GetGraphTogglePreference(seriesType)); //Make ui match state
                }
                
                if(seriesType == GraphSeriesType.Depth)
                {
                    _toggleColumn.ForceToggleIndexToState(i, true); //Depth should always be on since the curser depth indicator uses it.
                }
            }
        }
    }
}
