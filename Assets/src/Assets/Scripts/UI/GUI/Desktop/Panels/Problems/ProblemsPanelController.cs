/*
 * Keeps the problems panel in step with the dive selection and writes the user's edits back into
 * the local cache. Initialize stores the cache and the selection, subscribes a redraw to cache
 * invalidation, settings changes, language changes and new selections, and hands the view one edit
 * callback for each field. On a redraw the selected dive's details are copied into a
 * ProblemsPanelModel of plain strings and given to the view. An empty selection disables the view
 * instead.
 */
using System;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.UI.GUI.Desktop.Panels.Notes;
using Assets.Scripts.UI.ViewState;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Problems
{
    [RequireComponent(typeof(ProblemsPanelView))]
    public class ProblemsPanelController : MonoBehaviour
    {
        #region FIelds

        /// <summary>
        /// View driven by this controller, set in the inspector; RequireComponent ensures a
        /// ProblemsPanelView sits on the same GameObject.
        /// </summary>
        public ProblemsPanelView ProblemsPanelView;

        private ILocalCache _localCache;
        private SelectionState _selectionState;

        #endregion
        
        #region PUblic Interface

        /// <summary>
        /// Must run once before any of the subscribed events fire, because ReloadDisplay reads
        /// _selectionState and _localCache without checking them.
        /// </summary>
        public void Initialize(ILocalCache localCache, SelectionState selectionState)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            
            // Any of these four sources triggers a full redraw from the cache, so the panel
            // reflects changes made elsewhere as well as a new selection.
            _localCache.Invalidated += (sender, args) => ReloadDisplay();
            Settings.SettingsChanged += ReloadDisplay;
            Settings.displayLanguageChanged += ReloadDisplay;
            _selectionState.OnDivesSelected += list => ReloadDisplay();

            // Argument order must match ProblemsPanelView.Initialize: thermal comfort, workload,
            // problems, malfunctions, symptoms, altitude exposure, issue notes. Each callback is
            // built from the node selector passed to DetailsUiHelper.
            ProblemsPanelView.Initialize(
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.ThermalComfort),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.Workload),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.Problems),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.Malfunctions),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.Symptoms),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.ExposureToAltitude),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(localCache, selectionState, (log) => log.DiveLogDetails.IssueNotes)
            );
        }
        
        #endregion
        
        #region Helper Methods

        private void ReloadDisplay()
        {
            // Zero selected dives locks the panel; exactly one selected dive is loaded from the
            // cache by its identifier and shown.
            switch (_selectionState.SelectedDives.Count)
            {
                case 0:
                    ProblemsPanelView.Disable();
                    break;
                case 1:
                    var diveLog = _localCache.GetDiveLog(_selectionState.SelectedDives[0]);
                    DisplaySingleDive(diveLog);
                    break;
            }
        }

        /// <summary>
        /// Copies the Value string of each details node, so the view receives stored keys rather
        /// than localized text.
        /// </summary>
        private void DisplaySingleDive(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            ProblemsPanelModel problemsPanelModel = new ProblemsPanelModel()
            {
                Workload = diveLog.DiveLogDetails.Workload.Value,
                ThermalComfort = diveLog.DiveLogDetails.ThermalComfort.Value,
                ExposureToAltitude = diveLog.DiveLogDetails.ExposureToAltitude.Value,
                EquipmentMalfunctions = diveLog.DiveLogDetails.Malfunctions.Value,
                Problems = diveLog.DiveLogDetails.Problems.Value,
                AnySymptoms = diveLog.DiveLogDetails.Symptoms.Value,
                IssueNotes = diveLog.DiveLogDetails.IssueNotes.Value,
            };
            ProblemsPanelView.DisplaySingleDive(problemsPanelModel);
        }
        #endregion
    }

    /// <summary>
    /// Holds the stored string values of the problem fields; the view turns each one back into a
    /// dropdown index through the matching key list.
    /// </summary>
    public class ProblemsPanelModel
    {
        public string ThermalComfort;
        public string Workload;
        public string Problems;
        public string EquipmentMalfunctions;
        public string AnySymptoms;
        public string ExposureToAltitude;
        public string IssueNotes;
    }
}
