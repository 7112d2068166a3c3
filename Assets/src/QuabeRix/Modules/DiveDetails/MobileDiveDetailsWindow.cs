/*
 * Shows the mobile dive details view for the first selected dive. Init passes the cache, selection
 * state and dive site repository to the panel controller, autocomplete and analytics, then listens
 * for selection changes. Each selection refreshes export visibility and calls SetDiveId. SetDiveId
 * loads the log from the cache and sets the header, the no-dive frame and the partner panels.
 * Delete and export actions forward to DiveDeleter, AlbeviaController and DiveTordefenExport,
 * whose inputs Init sets up.
 */
using Assets.Scripts;
using Assets.Scripts.DiveLogs;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.DiveDetails.Config;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Components;
using Assets.QuabeRix.Modules.OEMs.Albevia.UI;
using QuabeRix.Modules.AutoComplete;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using System;
using UnityEngine;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Mobile;
using TMPro;
using I2.Loc;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using System.Collections.Generic;

namespace QuabeRix.Modules.DiveDetails
{
    public class MobileDiveDetailsWindow : MonoBehaviour
    {
        [Header(" ")]
        [SerializeField] private GameObject _noDiveSelectedFrame;
        [SerializeField] private TextMeshProUGUI _diveInfoTitleHeader;

        // Note: Move to a config script or something, during the VC rebuild
        [Header("To remove when we rebuild the VC stack")]
        [SerializeField] private GraphMobileController _graphMobileController;

        private DiveDisplayPanelController _displayPanelController;
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        private DiveLog _targetDiveLog;
        private DiveDeleter _diveDeleter;

        [Header("Albevia Related")]
        [SerializeField] private HideIfNotAlbevia _hideIfNotAlbevia;
        [SerializeField] private GameObject _albeviaPanel;

        private AlbeviaController _albeviaController;

        [Header("Export Related")]
        [SerializeField] private GameObject _exportToDiveTordefen;

        /// <summary>
        /// Must run before the other public methods, because it creates the DiveDeleter and stores
        /// the cache. The DiveDisplayPanelController must sit on this same GameObject, since it is
        /// fetched with GetComponent.
        /// </summary>
        public void Init(ILocalCache localCache, SelectionState selectionState, DiveSiteRepository diveSiteRepository)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            _diveDeleter = new DiveDeleter(localCache);

            DiveDetailsConfig.Initialize();
            FindObjectOfType<MainAutoCompleteController>().InitController(localCache);
            _displayPanelController = GetComponent<DiveDisplayPanelController>();
            _displayPanelController.InitializePanelControllers(localCache, selectionState, diveSiteRepository);
            GetComponent<MobileDiveDetailsAnalytics>().Init();

            _albeviaController = FindObjectOfType<AlbeviaController>();

            selectionState.OnDivesSelected += OnDivesSelected;
        }

        /// <summary>
        /// Only the first id is shown, and an empty list resets the window to the no-dive frame.
        /// Export visibility is refreshed on every selection, empty ones included.
        /// </summary>
        private void OnDivesSelected(List<string> ids)
        {
            _exportToDiveTordefen.SetActive(NewAppSupport.EnableExport);

            if (ids.Count <= 0)
            {
                SetDiveId(null);
                return;
            }

            SetDiveId(ids[0]);
        }

        /// <summary>
        /// A null or empty id only shows the no-dive frame and returns, leaving the header and
        /// partner panels as they were. An id the cache cannot find gives a null log, an empty dive
        /// number and a visible no-dive frame.
        /// </summary>
        public void SetDiveId(string diveId)
        {
            if (string.IsNullOrEmpty(diveId))
            {
                _noDiveSelectedFrame.SetActive(true);
                return;
            }

            _targetDiveLog = _localCache?.GetDiveLog(diveId);

            string diveNumber = _targetDiveLog is null
                ? string.Empty
                : ExtendedCoreParserUtilities.DiveLogMetaDataResolver.GetDiveNumber(_targetDiveLog);

            _diveInfoTitleHeader.text = ScriptLocalization.dive_details.dive_num_hash + diveNumber;

            _noDiveSelectedFrame.SetActive(_targetDiveLog is null);

            _hideIfNotAlbevia.UpdateDisplayState(new List<DiveLog>() { _targetDiveLog }, _albeviaController.CanShowExportOptions());
            // Runs even when the log is null; the partner panel's state then depends on how
            // IsAlbeviaDive handles null.
            _albeviaPanel.gameObject.SetActive(CoreParserUtilities.DiveLogModeUtils.IsAlbeviaDive(_targetDiveLog));

            // This replaces the prefixed title set above, so the header ends up holding the dive
            // number alone.
            _diveInfoTitleHeader.text = diveNumber;
        }

        /// <summary>
        /// The wrapped action runs the caller's action first and then resets this window to the
        /// no-dive state. Before Init, nothing is registered.
        /// </summary>
        public void SetDeleteConfirmationAction(Action confirmationAction)
        {
            _diveDeleter?.SetConfirmAction(() =>
            {
                confirmationAction();
                SetDiveId(null);
            });
        }

        public void DeleteDive()
        {
            _diveDeleter.ShowDeleteDialog();
        }

        public void ExportToAlbevia()
        {
            _albeviaController.SendSelectedDivesToAlbevia();
        }

        /// <summary>
        /// Exports every selected dive, not only the one shown, using the account held by the
        /// Albevia controller.
        /// </summary>
        public void ExportToDiverService()
        {
            var sw_Account = _albeviaController.GetAccountFromThisBecauseItsEasyAndTheCloudIsDead();
            DiveTordefenExport.ExportSelectedToDiveTordefen(_selectionState, sw_Account);
        }
    }
}
