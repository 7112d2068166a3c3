/*
 * Wires the dive-log location panel. Init hands the map, the dive-site repository and a summary
 * refresh callback to the search bar, control bar, scale, edit menus and map-click controller, and
 * passes its own private methods to them as callbacks. DisplayWaypoints must run after Init,
 * because it stores the waypoint container that later refreshes, saves, deletes and centering
 * read. Map clicks reach CreateWaypoint, which either builds a dive site and opens the dive-site
 * editor, or names and saves a standard waypoint and opens the waypoint editor. Edits end by
 * redrawing markers from the container. Opening an overlay hides the listed objects and, in
 * full-screen mode, locks map movement.
 */
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.Integrations.SearchUI;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.GeocodingSearch.PositionStack;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.Modules.Location.Map;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils;
using Assets.QuabeRix.Modules.Location.MapUI.ControlBar;
using Assets.QuabeRix.Modules.Location.MapUI.MapClick;
using Assets.QuabeRix.Modules.Location.MapUI.Menus;
using Assets.QuabeRix.TELBETEC.ControlBar;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Integrations
{
    public class DiveLogLocationPanelController : MonoBehaviour
    {
        [SerializeField] private GeolocationSearchUI       _searchUI;
        [SerializeField] private GPSControlBar             _controlBar;
        [SerializeField] private RectTransform             _fullscreenMapDisplay;
        [SerializeField] private MapScale                  _mapScale;

        [Header("Overlay Menus")]
        [SerializeField] private TELBETEC_OverlayController    _overlayController;
        [SerializeField] private WaypointEditMenu          _waypointEditMenu;
        [SerializeField] private DiveSiteEditMenu          _diveSiteEditMenu;

        [Header("Contextual")]
        [SerializeField] private MapClickController        _mapClickController;
        /// <summary>
        /// UpdateOverlaysForOpenPanel deactivates each of these while an overlay is open and
        /// reactivates them once none is.
        /// </summary>
        [SerializeField] private GameObject[]              _objectsToHideWithOpenMenu;

        private LocationMap                                      _locationMap;
        private DiveSiteRepository                               _diveSiteRepository;
        /// <summary>
        /// Set only by DisplayWaypoints and null until then; CenterOnFirstWaypoint returns early on
        /// null.
        /// </summary>
        private DiveLogWaypointContainer                         _diveLogWaypoints;
        private WaypointDiveSiteGenerator                        _diveSiteGenerator;
        /// <summary>
        /// Supplied by Init and invoked after each save so an outside summary view can redraw; a
        /// null value is skipped.
        /// </summary>
        private Action                                           _summaryDisplayRefresh;

        public void Init(LocationMap locationMap, DiveSiteRepository diveSiteRepository, Action displayRefreshAction)
        {
            _locationMap           = locationMap;
            _diveSiteRepository    = diveSiteRepository;
            _summaryDisplayRefresh = displayRefreshAction;

            // One search object is shared by the search bar and the dive-site generator, so both
            // query the same PositionStack geocoder and repository.
            var dataSearch = new LocationDataSearch(new PositionStackFramework(), diveSiteRepository);
            _searchUI.Init(dataSearch, SearchOptionSelected);

            // The control bar receives CenterOnFirstWaypoint as its callback.
            _controlBar.Init(_locationMap, CenterOnFirstWaypoint);
            _mapScale.Init(_locationMap);
            _diveSiteGenerator = new WaypointDiveSiteGenerator(dataSearch, diveSiteRepository.InsertOrUpdateDiveSite);

            _overlayController.Init(UpdateOverlaysForOpenPanel);
            _waypointEditMenu.Init(diveSiteRepository, SaveWaypoint, DeleteWaypoint);
            _diveSiteEditMenu.Init(diveSiteRepository, CloseDiveSiteEditMenu, RefreshDisplayedWaypoints);
            // The click controller gets HasMenuOpen and SearchTakesPriority as predicates, plus
            // the create, open-editor, centering and search-bar fill actions.
            _mapClickController.Init(_locationMap, HasMenuOpen, OpenWaypointEditMenu, OpenDiveSiteEditMenu,
                CreateWaypoint, ForceCenterAndZoom, _searchUI.PopulateSearchBarWithInfo, _searchUI.SearchTakesPriority);
        }

        public RectTransform GetTargetFullscreenMapRect()
        {
            return _fullscreenMapDisplay;
        }

        public void DisplayWaypoints(DiveLogWaypointContainer waypointContainer)
        {
            _diveLogWaypoints = waypointContainer;
            // Missing dive-site data is filled in through the shared generator before anything is
            // drawn.
            waypointContainer.UpdateMissingDiveSiteData(_diveSiteGenerator);

            // Order matters: RefreshUI clears markers, search text and menus, then the markers are
            // redrawn, then the map centers on them.
            RefreshUI();
            RefreshDisplayedWaypoints();
            CenterOnFirstWaypoint();
        }

        public void RefreshUI()
        {
            _locationMap.ClearWaypointsFromMap();
            _searchUI.ClearCurrentSearch();
            CloseAllMenus();
        }

        private void CloseAllMenus()
        {
            _overlayController.CloseAllOverlays();
            _mapClickController.CloseAll();
        }

        private bool HasMenuOpen()
        {
            // Counts the visible on-screen keyboard as an open menu. The click controller
            // therefore treats the map as busy while the user types.
            return _overlayController.HasOverlayOpen() || _searchUI.HasMenuOpen() || TouchScreenKeyboard.visible;
        }

        private void RefreshDisplayedWaypoints()
        {
            // Asks the container for its current list, resolved against the repository. Every
            // marker is then replaced, so deleted waypoints disappear.
            var waypoints = _diveLogWaypoints.GetWaypoints(_diveSiteRepository);
            _locationMap.ClearWaypointsFromMap();
            _locationMap.AddWaypointsToMap(waypoints);
        }

        private void SearchOptionSelected(GeolocationSite site)
        {
            _locationMap.CenterOnCoordinates(new GPSCoordinates(site.Latitude, site.Longitude));

            // A bounding box takes precedence and refits the view around the center set above. A
            // dive-site result without a box gets the fixed dive-site zoom instead. Any other
            // result keeps the current zoom.
            if (site.BoundingBox != null)
            {
                var minCoordinates = new GPSCoordinates(site.BoundingBox.MinLat, site.BoundingBox.MinLon);
                var maxCoordinates = new GPSCoordinates(site.BoundingBox.MaxLat, site.BoundingBox.MaxLon);
                _locationMap.CenterOnBoundingBox(minCoordinates, maxCoordinates);
            }
            else if (GeoSiteMetaTagUtil.MetaContainsDiveSite(site))
                _locationMap.SetZoom(MapZoomHelper.DiveSiteZoom);
        }

        public void CenterOnFirstWaypoint()
        {
            if (_diveLogWaypoints == null)
                return;

            // Centers on the first element of the returned list. An empty list leaves the map
            // where it is.
            var waypoints = _diveLogWaypoints?.GetWaypoints(_diveSiteRepository);
            if (waypoints.Count == 0)
                return;

            var latestWaypointAdded = waypoints.First();
            _locationMap.CenterOnCoordinates
                (new GPSCoordinates(latestWaypointAdded.Latitude, latestWaypointAdded.Longitude));
        }

        public void ForceCenterAndZoom(MapWaypoint mapWaypoint)
        {
            _locationMap.SetZoom(MapZoomHelper.DiveSiteZoom);
            _locationMap.CenterOnCoordinates(new GPSCoordinates(mapWaypoint.Latitude, mapWaypoint.Longitude));
        }

        #region Waypoint(Dive Site) Management
        /// <summary>
        /// DiveSite clicks branch off entirely to CreateDiveSite. DiveEntry waypoints first get a
        /// dive site attached by the generator, then follow the same naming and save path as the
        /// other types.
        /// </summary>
        private async void CreateWaypoint(GPSCoordinates gpsCoordinates, MapWaypointType waypointType)
        {
            var mapWaypoint = new MapWaypoint(gpsCoordinates);
            mapWaypoint.MapWaypointInfo.MapWaypointType = waypointType;

            if (waypointType == MapWaypointType.DiveSite)
            {
                CreateDiveSite(gpsCoordinates, mapWaypoint);
                return;
            }

            if (waypointType == MapWaypointType.DiveEntry)
                mapWaypoint = await _diveSiteGenerator.AddDiveSiteToWaypoint(mapWaypoint);

            CreateStandardWaypoint(mapWaypoint);
        }

        private async void CreateDiveSite(GPSCoordinates gpsCoordinates, MapWaypoint mapWaypoint)
        {
            var waypointWithDiveSite = await _diveSiteGenerator.CreateWaypointWithNewDiveSite(gpsCoordinates, mapWaypoint);
            // Logged as a dive-site edit event with an empty detail string.
            AppBehaviourAnalyticsTracker.RegisterUserEvent(UserActions.UA_DiveSiteEdited, "");

            // Redraws before opening the editor so the new site is already on the map.
            RefreshDisplayedWaypoints();
            OpenDiveSiteEditMenu(waypointWithDiveSite);
        }

        private void CreateStandardWaypoint(MapWaypoint mapWaypoint)
        {
            // The container generates the display name before the waypoint is saved.
            mapWaypoint.MapWaypointInfo.CustomDisplayName = _diveLogWaypoints.GenerateNameForWaypoint(mapWaypoint);

            SaveWaypoint(mapWaypoint);
            OpenWaypointEditMenu(mapWaypoint);

            AppBehaviourAnalyticsTracker.RegisterUserEvent(UserActions.UA_CreatedWaypoint, "");
        }

        /// <summary>
        /// Serves both creation and the waypoint edit menu's save callback. It saves through the
        /// container, redraws the markers and notifies the summary callback.
        /// </summary>
        private void SaveWaypoint(MapWaypoint mapWaypoint)
        {
            _diveLogWaypoints?.SaveWaypoint(mapWaypoint);
            RefreshDisplayedWaypoints();
            _summaryDisplayRefresh?.Invoke();
        }

        private void DeleteWaypoint(MapWaypoint mapWaypoint)
        {
            _diveLogWaypoints?.DeleteWaypoint(mapWaypoint);
            // Menus close first so the editor still showing the deleted waypoint is dismissed.
            CloseAllMenus();
            RefreshDisplayedWaypoints();
        }

        private void CloseDiveSiteEditMenu()
        {
            CloseAllMenus();
            RefreshDisplayedWaypoints();
        }
        #endregion

        #region Overlay Menu Display Management
        public void OpenWaypointEditMenu(MapWaypoint waypoint)
        {
            // Closes every overlay first so only one editor is visible. A null waypoint therefore
            // just closes menus.
            CloseAllMenus();

            if (waypoint == null)
                return;

            _waypointEditMenu.DisplayWaypointForEditing(waypoint);
            UpdateOverlaysForOpenPanel();
        }

        private void OpenDiveSiteEditMenu(MapWaypoint waypoint)
        {
            CloseAllMenus();

            if (waypoint == null)
                return;

            _diveSiteEditMenu.Display(waypoint);
            UpdateOverlaysForOpenPanel();
        }

        /// <summary>
        /// Runs after an editor opens and as the overlay controller's callback from Init, so the
        /// listed objects and map movement follow whether any overlay is open.
        /// </summary>
        private void UpdateOverlaysForOpenPanel()
        {
            var isMenuOpen = _overlayController.HasOverlayOpen();
            foreach (var objectToToggle in _objectsToHideWithOpenMenu)
                objectToToggle.SetActive(!isMenuOpen);

            ToggleMapMovable(!isMenuOpen);
        }
        #endregion

        #region Map Rendering
        /// <summary>
        /// Starts true. Only in full-screen mode do overlay changes alter map movement.
        /// </summary>
        private bool _isFullScreen = true;

        public void ForceFullScreen()
        {
            // Full-screen mode makes the map movable, turns the render texture off and shows this
            // panel.
            _locationMap.SetMapMovable(true);
            _locationMap.ToggleRenderTexture(false); 
            gameObject.SetActive(true);

            _isFullScreen = true;
        }

        public void ForceTargetedRender()
        {
            // Targeted mode draws the map into a render texture, freezes it and hides this panel.
            _locationMap.SetMapMovable(false);
            _locationMap.ToggleRenderTexture(true);
            gameObject.SetActive(false);

            _isFullScreen = false;
        }

        private void ToggleMapMovable(bool isMovable)
        {
            // In targeted mode the map stays locked whatever the menu state, keeping the immovable
            // setting from ForceTargetedRender.
            if (_isFullScreen == false)
                return;

            _locationMap.SetMapMovable(isMovable);
        }
        #endregion
    }
}
