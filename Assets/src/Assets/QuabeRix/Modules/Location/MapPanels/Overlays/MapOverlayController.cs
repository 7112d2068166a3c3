/*
 * Coordinates the map's overlay menus. It opens the waypoint list or the edit menu, closing other
 * overlays first, and after each change it checks again whether any overlay is open. That open or
 * closed state hides or shows the configured objects and turns map interaction off or on through
 * the callback given to Init. Init must run before any Show method, because the array of objects
 * to hide and the callbacks are set only there.
 */
using System;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using Assets.QuabeRix.Modules.Location.MapPanels.Overlays.Menus;
using Assets.QuabeRix.Modules.Location.MapPanels.Persistence;
using Assets.QuabeRix.Modules.Location.Models;
using Assets.QuabeRix.TELBETEC.ControlBar;
using Assets.QuabeRix.TELBETEC.Overlays;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapPanels.Overlays 
{
    class MapOverlayController : MonoBehaviour
    {
        [SerializeField] private TELBETEC_OverlayController _overlayController;
        [SerializeField] private WaypointEditMenu _waypointEditMenu;
        [SerializeField] private ApplicableWaypointsMenu _applicableWaypointMenu;
        

        private Action<bool> _toggleMapInteractionEnabled;

        private GameObject[] _objectsToHideWhenMenuOpen;

        private Func<List<MapWaypoint>> _getWaypointsToDisplay;

        private bool _lastOverlayStateWasOpen = false;


        public void Init(IEditWaypointData waypointEditor, Action<MapWaypoint> centerOnWaypointAction, Action<bool> toggleMapInteraction, Func<List<MapWaypoint>> getWaypointsToDisplay, GameObject[] objectToHideWithOpenMenu)
        {
            // Registering UpdateOverlaysForOpenPanel here lets the overlay controller run the same
            // hide/show and interaction update when it changes overlays itself.
            _overlayController.Init(UpdateOverlaysForOpenPanel);
            _waypointEditMenu.Init(waypointEditor);
            _applicableWaypointMenu.Init(centerOnWaypointAction);
            _toggleMapInteractionEnabled = toggleMapInteraction;
            _getWaypointsToDisplay = getWaypointsToDisplay;
            _objectsToHideWhenMenuOpen = objectToHideWithOpenMenu;
        }

        public void Refresh()
        {
            _overlayController.CloseAllOverlays();
        }

        public void ShowApplicableWaypointMenu()
        {
            // If the list is already showing it is only refilled. Otherwise the other overlays are
            // closed before it opens.
            if (!_applicableWaypointMenu.gameObject.activeInHierarchy)
            {
                _overlayController.CloseAllOverlays();
            }
            // With no waypoint source set, this passes null to the menu.
            var waypoints = _getWaypointsToDisplay?.Invoke();
            _applicableWaypointMenu.UpdateScrollerWithWaypoints(waypoints);
            UpdateOverlaysForOpenPanel();
        }

        public void ShowWaypointEditMenu(MapWaypoint waypoint)
        {
            _overlayController.CloseAllOverlays();
            _waypointEditMenu.DisplayWaypointForEditing(waypoint);
            UpdateOverlaysForOpenPanel();
        }

        private void UpdateOverlaysForOpenPanel()
        {
            // Interaction is the inverse of the open state: while any overlay is open, the objects
            // are hidden and the callback receives false.
            var hasOpenOverlays = _overlayController.HasOverlayOpen();
            foreach (var gameObject in _objectsToHideWhenMenuOpen)
            {
                gameObject.SetActive(!hasOpenOverlays);
            }

            _toggleMapInteractionEnabled?.Invoke(!hasOpenOverlays);
        }
    }
}
