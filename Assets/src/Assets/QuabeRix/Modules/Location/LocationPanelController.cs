/*
 * Hosts the map panel. Init receives the map wrapper and the waypoint store, then wires the
 * overlay, search, right-click, marker and control-bar components to the wrapper through callbacks
 * into this class. User input in those components comes back here and is passed on either to the
 * wrapper (zoom, terrain, centering) or to the overlay controller (menus). The panel switches
 * between an interactive full-screen map and a fixed render-texture map, and the _isFullScreen
 * flag decides whether later requests to make the map movable are honoured. Init must run before
 * any other public method, since they all use the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.QuabeRix.Modules.GPS.Views.ControlBar;
using Assets.QuabeRix.Modules.Location.MapFrameworks;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Utils;
using Assets.QuabeRix.Modules.Location.MapPanels.Overlays;
using Assets.QuabeRix.Modules.Location.MapPanels.Overlays.Menus;
using Assets.QuabeRix.Modules.Location.Utils;
using Assets.QuabeRix.Modules.Location.GeocodingSearch.Models;
using Assets.QuabeRix.Modules.Location.GeocodingSearch.SearchUI;
using Castle.Core.Internal;
using UnityEngine;
using Assets.QuabeRix.Modules.Location.MapPanels.Persistence;
using DiveLogModels;
using Assets.QuabeRix.Modules.Location.MapPanels.Overlays.MapClick;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location
{
    public class LocationPanelController : MonoBehaviour
    
    {
        [SerializeField] private MapOverlayController _mapOverlayController;
        [SerializeField] private LocationRightClickMenu _locationRightClickHandler;
        [SerializeField] private MapWaypointInteractionHandler _interactionHandler;
        [SerializeField] private LocationPlatformControlBarDeterminer _locationPlatformControlBarDeterminer;
        [SerializeField] private GeolocationSearch _search;
        [SerializeField] private GameObject[]  _objectsToHideWithOpenMenu;
        private LocationMapWrapper _locationMapWrapper;
        private Action<MapWaypoint> _saveAction;
        private Action<MapWaypoint> _deleteAction;
        private GPSControlBar _controlBar;
        private IEditWaypointData _waypointEditor;

        /// <summary>
        /// Starts true to match full-screen mode; ForceFullScreen and ForceTextureRender keep it in
        /// step with the wrapper's render mode.
        /// </summary>
        private bool _isFullScreen = true;


        public void Init(LocationMapWrapper mapFrameworkWrapper, IEditWaypointData waypointEditor)
        {
            // Both fields are assigned before InitializeDependencies because the callbacks it
            // hands out read them.
            _locationMapWrapper = mapFrameworkWrapper;
            _waypointEditor = waypointEditor;
            InitializeDependencies();
            UpdateMapVisibility();
        }

        private void InitializeDependencies()
        {
            // The wrapper is initialized against this panel's RectTransform first, since the
            // camera and the coordinate lookup passed on below come from it.
            _locationMapWrapper.Initialize(GetComponent<RectTransform>());
            _interactionHandler.Init(_locationMapWrapper.GetMapCamera(), InteractionWaypointMenuButtonClicked);
            _search.Init(CenterOnWaypoint);
            _locationRightClickHandler.Init(CreateWaypoint, _locationMapWrapper.GetCoordinatesFromPosition);
            _controlBar = _locationPlatformControlBarDeterminer.GetControlBarForPlatform();
            _controlBar.Init(ControlBarButtonPressed);
            // The overlay controller gets ToggleMapMovable rather than the wrapper itself, so
            // overlay changes cannot make the map movable in texture mode.
            _mapOverlayController.Init(_waypointEditor, CenterOnWaypoint, ToggleMapMovable, GetDisplayedWaypoints, _objectsToHideWithOpenMenu);
        }

        private void OnEnable()
        {
            UpdateMapVisibility();
        }

        private void OnDisable()
        {
            UpdateMapVisibility();
        }

        private void UpdateMapVisibility()
        {
        }

        public void Refresh()
        {
            _locationMapWrapper.ClearWaypointsFromMap();
        }

        public void DisplayWaypoints(List<MapWaypoint> waypoints)
        {
            // Clearing first leaves the map showing only the given list.
            Refresh();
            _locationMapWrapper.AddWaypointsToMap(waypoints);
        }

        public void CenterOnWaypoint(MapWaypoint waypoint)
        {
            _locationMapWrapper.CenterOnCoordinates(waypoint);
        }

        private List<MapWaypoint> GetDisplayedWaypoints()
        {
            return _locationMapWrapper.GetWaypointsInMapRegion();
        }

        private void CreateWaypoint(GPSCoordinates gpsCoordinates)
        {
            var waypoint = new MapWaypoint(gpsCoordinates);
            // Reverse-geocodes the clicked point. Only when at least one result arrives is the
            // waypoint named after the first result, saved through the editor if there is one, and
            // opened in the edit menu. A null or empty result saves nothing and shows no menu.
            _search.GetLocationsWithCoordinates(gpsCoordinates, (GeoLocationSearchResult[] searchResults) =>
            {
                if (!searchResults.IsNullOrEmpty())
                {
                    var result = searchResults.First();
                    waypoint.LocationName = result.Name;
                    _waypointEditor?.SaveWaypoint(waypoint);
                    _mapOverlayController.ShowWaypointEditMenu(waypoint);
                }
            });
        }

        public void InteractionWaypointMenuButtonClicked(MapWaypoint waypoint, int index)
        {
            _mapOverlayController.ShowWaypointEditMenu(waypoint);
        }

        /// <summary>
        /// Index is the button's position on the bar: 0 opens the waypoint list, 1 toggles terrain,
        /// 2 calls ChangeZoom(true) and 3 calls ChangeZoom(false). Any other index does nothing.
        /// </summary>
        private void ControlBarButtonPressed(int index, bool toggleState)
        {
            switch (index)
            {
                case 0:
                    _mapOverlayController.ShowApplicableWaypointMenu();
                    break;
                case 1:
                    _locationMapWrapper?.ToggleTerrainType();
                    break;
                case 2:
                    _locationMapWrapper.ChangeZoom(true);
                    break;
                case 3:
                    _locationMapWrapper.ChangeZoom(false);
                    break;
            }
        }

        /// <summary>
        /// The map is made movable even if an overlay is open, and right-click waypoint creation is
        /// enabled again.
        /// </summary>
        public void ForceFullScreen()
        {
            _locationMapWrapper.SetMapMovable(true);
            _locationMapWrapper.ToggleRenderTexture(false);
            _locationRightClickHandler.gameObject.SetActive(true);
            _isFullScreen = true;
        }

        /// <summary>
        /// Right-click creation is disabled and all overlays are closed through the overlay
        /// controller.
        /// </summary>
        public void ForceTextureRender()
        {
            _locationMapWrapper.SetMapMovable(false);
            _locationMapWrapper.ToggleRenderTexture(true);
            _locationRightClickHandler.gameObject.SetActive(false);
            _isFullScreen = false;
            _mapOverlayController.Refresh();
        }

        private void ToggleMapMovable(bool isMovable)
        {
            // While rendering to a texture the map stays fixed, so open and close requests from
            // overlays are ignored here.
            if (!_isFullScreen)
            {
                return;
            }
            
            _locationMapWrapper.SetMapMovable(isMovable);
        }
    }
}
