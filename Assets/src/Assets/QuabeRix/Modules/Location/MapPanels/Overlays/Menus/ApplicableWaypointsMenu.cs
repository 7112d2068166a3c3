/*
 * Owns the waypoint list overlay. Init builds the scroller delegate around the cell prefab and
 * attaches it to the scroller. UpdateScrollerWithWaypoints replaces the data, reloads the scroller
 * and opens the overlay if it is hidden.
 */
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using Assets.QuabeRix.TELBETEC.Overlays;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using Assets.QuabeRix.TELBETEC.OverlayMenus;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapPanels.Overlays.Menus
{
    class ApplicableWaypointsMenu : MonoBehaviour
    {
        [SerializeField] private EnhancedScrollerCellView _cellPrefab;
        [SerializeField] private EnhancedScroller _waypointScroller;

        private TELBETEC_MenuOverlay _menuOverlay;
        private ApplicableWaypointScrollerDelegate _enhancedScrollerWaypointGroupDelegate;

        /// <summary>
        /// Expects an TELBETEC_MenuOverlay on the same object.
        /// </summary>
        public void Init(Action<MapWaypoint> centerOnWaypointAction)
        {
            // The overlay is expected on the same object. Init must run before
            // UpdateScrollerWithWaypoints, which uses both fields set here.
            _menuOverlay = GetComponent<TELBETEC_MenuOverlay>();
            _enhancedScrollerWaypointGroupDelegate = new ApplicableWaypointScrollerDelegate(_cellPrefab, centerOnWaypointAction);
            _waypointScroller.Delegate = _enhancedScrollerWaypointGroupDelegate;
        }

        public void UpdateScrollerWithWaypoints(List<MapWaypoint> waypoints)
        {
            _enhancedScrollerWaypointGroupDelegate.SetWaypointList(waypoints);
            // The data is reloaded before the overlay opens, so the menu first appears with the
            // new rows. A menu that is already visible is only refreshed.
            _waypointScroller.ReloadData();
            if (!gameObject.activeInHierarchy)
            {
                _menuOverlay.OpenOverlay(true);
            }
        }
    }
}
