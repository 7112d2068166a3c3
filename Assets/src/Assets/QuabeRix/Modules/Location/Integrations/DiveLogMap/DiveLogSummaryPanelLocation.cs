/*
 * Shows the map part of a dive log summary: a list of waypoints plus a button that opens a
 * full-screen map panel, both fed from the dives currently displayed. InitDisplayPanel must run
 * first. It stores the dive site repository, wires the map button and the list's edit callback,
 * and builds the full-screen panel controller and its map. DisplayDives then replaces the
 * displayed dives unless their IDs are unchanged, builds a new DiveLogWaypointContainer, hands it
 * to the controller and refreshes the list from it. Closing the full-screen frame re-renders the
 * controller, refreshes the list and recenters on the first waypoint.
 */
using System.Collections.Generic;
using I2.Loc;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.SummaryPanelIntegration;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using System.Linq;
using Castle.Core.Internal;
using DiveLogModels;
using QuabeRix.TELBETEC.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.QuabeRix.Modules.Location.Map;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap
{
    public class DiveLogSummaryPanelLocation : MonoBehaviour
    {
        [Header("Map Feature")]
        [SerializeField] DiveLogSummaryWaypointPool _summaryWaypointPool;
        [SerializeField] Button _mapImageButton;
        [Header("Legacy Location Support - In Prefab")]
        [SerializeField] RowSwitchButton _legacyLocationToggle;
        [SerializeField] TextMeshProUGUI _legacyLabel;
        [Header("Legacy Location Support - In Summary Prefab")]
        [SerializeField] GameObject _legacyLocationContainer;

        DiveLogFullScreenLocationInitializer _fullScreenInitializer;
        /// <summary>
        /// Null until the first DisplayDives call that changes the dives; it is replaced by a new
        /// container each time the display is rebuilt.
        /// </summary>
        DiveLogWaypointContainer _waypointContainer;
        DiveSiteRepository _diveSiteRepository;
        /// <summary>
        /// Holds its own copy of the dive references from the last accepted DisplayDives call, so
        /// clearing the caller's list later does not affect the next comparison.
        /// </summary>
        List<DiveLog> _displayedDiveLogs = new();
        DiveLogLocationPanelController _diveLogLocationPanelController;

        /// <summary>
        /// While this is true, the legacy section is never set up.
        /// </summary>
        readonly bool DisableForNow = true;

        public void InitDisplayPanel(DiveSiteRepository diveSiteRepository)
        {
            _diveSiteRepository = diveSiteRepository;
            // The repository must be stored before InitializeFullScreenPanel, which passes it to
            // the map and the controller.
            SetupWaypoints();
            InitializeFullScreenPanel();

            if(DisableForNow)
            {
                return;
            }

            InitLegacySection();
        }

        void InitLegacySection()
        {
            // The toggle shows or hides the legacy container directly, with no other state kept.
            _legacyLocationToggle.OnValueChanged += (value) =>
            {
                ShowLegacySection(value);
            };

            // Re-subscribing on each call would add the handler again; the label is rebuilt in the
            // new language whenever the setting changes, and is also set once right away.
            Settings.displayLanguageChanged += SetLegacyLabel;

            SetLegacyLabel();
        }

        void SetupWaypoints()
        {
            _mapImageButton.onClick.AddListener(DisplayFullscreenMap);
            // Choosing a waypoint in the summary list goes through EditWaypointInfo, which opens
            // the full-screen map and then its edit menu.
            _summaryWaypointPool.Init(EditWaypointInfo);
        }

        void SetLegacyLabel()
        {
            // Joins two localized strings as "A (B)", with the location text first and the legacy
            // text in parentheses.
            string legacyLocationText = ScriptLocalization.dive_details.location + " (" + ScriptLocalization.common.legacy + ")"; 
            _legacyLabel.text = legacyLocationText;
        }

        void InitializeFullScreenPanel()
        {
            // Needs a DiveLogFullScreenLocationInitializer on the same GameObject; FrameClosed is
            // passed in so that closing the full-screen panel runs this class's FrameClosed.
            _fullScreenInitializer = GetComponent<DiveLogFullScreenLocationInitializer>();
            _diveLogLocationPanelController = _fullScreenInitializer.LoadFullScreenLocationPanel(FrameClosed);
            LocationMap map = _fullScreenInitializer.InstantiateLocationMapAndReturn();
            // The map is sized to the controller's full-screen rect and receives the repository
            // before the controller is initialised with that map.
            map.Initialize(_diveLogLocationPanelController.GetTargetFullscreenMapRect(), _diveSiteRepository);

            // The controller gets RefreshDisplayedDiveSiteSummary as its callback, so its changes
            // are also reflected in the summary list.
            _diveLogLocationPanelController.Init(map, _diveSiteRepository, RefreshDisplayedDiveSiteSummary);
            _diveLogLocationPanelController.ForceTargetedRender();
        }

        public void DisplayDives(List<DiveLog> diveLogList)
        {
            // A null or empty list leaves the current display as it is; nothing is cleared.
            if (diveLogList.IsNullOrEmpty())
            {
                return;
            }

            if (IncomingDivesAreAlreadyDisplayed(diveLogList))
            {
                return;
            }

            _displayedDiveLogs.Clear();
            _displayedDiveLogs.AddRange(diveLogList);

            UpdateDisplayForDiveLogs();
        }

        /// <summary>
        /// Compares dive IDs in order with SequenceEqual, so the same dives in a new order count as
        /// a change: [A, B] against [B, A] rebuilds. Returns false when nothing has been displayed
        /// yet.
        /// </summary>
        bool IncomingDivesAreAlreadyDisplayed(List<DiveLog> incomingDiveLogs)
        {
            if (_displayedDiveLogs.IsNullOrEmpty())
            {
                return false;
            }

            IEnumerable<string> incomingDiveIDs = incomingDiveLogs.Select(log => log.DiveLogDetails.DiveID);
            IEnumerable<string> displayedDiveIDs = _displayedDiveLogs.Select(log => log.DiveLogDetails.DiveID);

            return incomingDiveIDs.SequenceEqual(displayedDiveIDs);
        }

        void UpdateDisplayForDiveLogs()
        {
            // The container gets this method as its refresh action, so after its asynchronous
            // dive-site update finishes, the whole display is rebuilt with a fresh container.
            _waypointContainer = new DiveLogWaypointContainer(_displayedDiveLogs, UpdateDisplayForDiveLogs);
            _diveLogLocationPanelController.DisplayWaypoints(_waypointContainer);
            RefreshDisplayedDiveSiteSummary();

            // The legacy box follows only the first dive. The list is non-empty here because
            // DisplayDives turns away empty input.
            UpdateLegacyLocationBox(_displayedDiveLogs.First());
        }

        void RefreshDisplayedDiveSiteSummary()
        {
            // Nothing to show before the first dives are displayed.
            if (_waypointContainer == null)
            {
                return;
            }
            // GetWaypoints also fills in names and site info and records which dive each waypoint
            // came from; the container's SaveWaypoint relies on that record.
            List<MapWaypoint> waypoints = _waypointContainer.GetWaypoints(_diveSiteRepository);
            _summaryWaypointPool.PopulateWaypointInfo(waypoints);
        }

        void UpdateLegacyLocationBox(DiveLog diveLog)
        {
            // The legacy section is shown when either the legacy location text or the site text of
            // the dive is non-empty.
            bool displayLegacySection = !diveLog.DiveLogDetails.Location.Value.IsNullOrEmpty() || !diveLog.DiveLogDetails.Site.Value.IsNullOrEmpty();
            _legacyLocationToggle.SetInitialState(displayLegacySection);
            ShowLegacySection(displayLegacySection);
        }

        void ShowLegacySection(bool showSection)
        {
            _legacyLocationContainer.gameObject.SetActive(showSection);
        }

        void FrameClosed()
        {
            // Renders first, then refreshes the list from the container, whose waypoints may have
            // changed while full-screen, then recenters and finally notifies the initializer.
            _diveLogLocationPanelController.ForceTargetedRender();
            RefreshDisplayedDiveSiteSummary();
            _diveLogLocationPanelController.CenterOnFirstWaypoint();
            _fullScreenInitializer.FrameClosed();
        }

        void DisplayFullscreenMap()
        {
            _fullScreenInitializer.OpenFullScreenMap();
            _diveLogLocationPanelController.ForceFullScreen();
        }

        void EditWaypointInfo(MapWaypoint mapWaypoint)
        {
            // The full-screen map is opened before the controller is asked to open the edit menu
            // for this waypoint.
            DisplayFullscreenMap();
            _diveLogLocationPanelController.OpenWaypointEditMenu(mapWaypoint);
        }
    }
}
