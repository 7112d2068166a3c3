/*
 * Turns mouse and touch input over the map into one of three actions: opening a waypoint's menu,
 * zooming on a waypoint clicked twice, or opening the placement menu on empty ground. Init must
 * run first, because Update does nothing until the map and rect are set. Each frame, Update
 * records the pointer position on button down. On release it rejects clicks outside the map rect,
 * clicks inside an open contextual menu and clicks that moved past the drag threshold, and then
 * picks a single action. Holding the left button and dragging closes every menu and forgets the
 * last clicked waypoint, so the next click on it counts as a first click.
 */
using Assets.Scripts;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.Modules.Location.Map;
using Assets.QuabeRix.Modules.Location.Map.Common;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapUI.MapClick
{
    /// <summary>
    /// 
    /// Handles Left and Right click events on the map
    /// Hides and show markers and interaction menus accordingly.
    /// Monitors click on empty space to add new markers.
    /// 
    /// </summary>

    internal class MapClickController : MonoBehaviour
    {
        [SerializeField] private MapWaypointMarkerMenu _waypointMarkerMenu;
        [SerializeField] private ClickMarkerPlacementMenu _clickMarkerPlacementMenu;
        [SerializeField] private RectTransform _mapDisplayRect;

        private LocationMap _locationMap;

        private CameraStack _cameraStack;
        private RectTransform _rect;

        /// <summary>
        /// Distance the pointer may move between press and release, or while the button is held,
        /// before the input counts as a drag rather than a click. For example, a release 10 units
        /// from the press is still a click, but one 20 units away is not.
        /// </summary>
        private readonly float _dragThreshold = 15.0f;

        private Func<bool> _hasMenuOpenFunc;
        private Func<GPSCoordinates> _mapCoordinatesRetrievalFunc;

        private Action<string, bool> _updateSearchAction;
        private Func<bool> _searchOptionsOpen;

        private Vector2 _downMousePos;
        /// <summary>
        /// Set on each press. It is false when the press began outside the map, over a menu or
        /// while any menu was open. A release can then still open a waypoint menu, but not the
        /// placement menu.
        /// </summary>
        private bool _canRegisterUp;

        /// <summary>
        /// Waypoint from the previous marker click, compared with the next clicked waypoint to
        /// detect a second click in a row.
        /// </summary>
        private MapWaypoint _lastMarkerInteractedWith = null;
        private Action<MapWaypoint> _forceCenterAndZoom;

        public void Init(LocationMap locationMap, Func<bool> hasMenuOpenFunc, Action<MapWaypoint> markerMenuButtonClicked, Action<MapWaypoint> openEditWaypointDiveSiteMenu, Action<GPSCoordinates, MapWaypointType> createWaypointAction, Action<MapWaypoint> forceCenterAndZoom, Action<string, bool> updateSearchAction, Func<bool> searchOptionsOpen)
        {
            _cameraStack = FindObjectOfType<CameraStack>();
            _rect = GetComponent<RectTransform>();

            _locationMap = locationMap;
            _waypointMarkerMenu.Init(markerMenuButtonClicked, openEditWaypointDiveSiteMenu, createWaypointAction);
            _clickMarkerPlacementMenu.Init(createWaypointAction);

            // Wraps the map's coordinate lookup so that ShowRightClickMenu can call it without
            // arguments.
            _mapCoordinatesRetrievalFunc = new(locationMap.GetCoordinatesFromMapRectPosition);
            _hasMenuOpenFunc = hasMenuOpenFunc;

            _updateSearchAction = updateSearchAction;
            _searchOptionsOpen = searchOptionsOpen;

            _forceCenterAndZoom = forceCenterAndZoom;
        }

        private void OnDisable()
        {
            CloseAll();
        }

        public void CloseAll()
        {
            _waypointMarkerMenu.ToggleMarkerHighlight(false);
            _waypointMarkerMenu.gameObject.SetActive(false);
            _clickMarkerPlacementMenu.Close();
        }

        private void Update()
        {
            if (_locationMap == null || _rect == null)
            {
                return;
            }

            if (OverlayMenuIsOpen())
            {
                return;
            }

            // Any frame with two or more touches closes the menus and skips click handling.
            bool isMultiTouch = Input.touchCount >= 2;

            if (isMultiTouch)
            {
                CloseAll();
                return;
            }

            // Press and release are handled in separate branches, and returning here keeps a press
            // frame from also being checked as a release or a drag.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                RegisterMouseDown();
                return;
            }

            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                if (!CanRegisterMapClick())
                {
                    return;
                }

                if (MouseWasDragged())
                {
                    return;
                }

                // Read before CloseAll, because afterwards every menu is closed. It lets a click
                // on empty ground that only dismisses a menu stop there.
                bool menuOpenPreClose = ContextualMenuIsOpen();
                MapWaypointMarker clickedMarker = _locationMap.GetWaypointMarkerAtMousePosition();
                // This call also updates _lastMarkerInteractedWith, so it must run exactly once
                // per accepted release and before the marker branch below.
                bool canZoom = ZoomOnMarkerIfClickedTwice(clickedMarker);

                CloseAll();

                if (canZoom)
                {
                    return;
                }

                if (menuOpenPreClose && clickedMarker == null)
                {
                    return;
                }

                if (clickedMarker != null)
                {
                    InteractWithMapMarker(clickedMarker);

                    return;
                }

                // Only clicks on empty ground reach this point. They open the placement menu only
                // if the matching press passed the checks in RegisterMouseDown.
                if (!_canRegisterUp)
                {
                    return;
                }
                
                ShowRightClickMenu();

                return;
            }

            // While the left button is held past the drag threshold, menus close and the
            // double-click memory resets.
            if (Input.GetMouseButton(0))
            {
                if (!MouseWasDragged())
                {
                    return;
                }

                CloseAll();
                _lastMarkerInteractedWith = null;
            }
        }

        /// <summary>
        /// Returns true if Waypoint has been clicked twice in a row
        /// </summary>
        private bool ZoomOnMarkerIfClickedTwice(MapWaypointMarker marker)
        {
            // A click on empty ground breaks a double-click sequence.
            if (marker == null)
            {
                _lastMarkerInteractedWith = null;
                return false; 
            }

            // A second click on the same waypoint zooms through the callback and clears the
            // memory, so a third click counts as a first click again.
            if(_lastMarkerInteractedWith != null)
            {
                MapWaypoint waypoint = marker.GetMarkerWaypoint();

                if(_lastMarkerInteractedWith == waypoint)
                {
                    _forceCenterAndZoom?.Invoke(waypoint);
                    _lastMarkerInteractedWith = null;
                    return true;
                }
            }

            // A first click, or a click on a different waypoint, becomes the new reference.
            _lastMarkerInteractedWith = marker.GetMarkerWaypoint();
            return false;
        }

        private bool CanRegisterMapClick()
        {
            if (!_cameraStack.MouseIsInRect(_rect))
            {
                return false;
            }

            // Clicks inside either open menu belong to that menu's buttons, not to the map.
            if (_waypointMarkerMenu.MouseIsInMenuRect() || _clickMarkerPlacementMenu.MouseIsInMenuRect())
            {
                return false;
            }

            return true;
        }

        private bool OverlayMenuIsOpen()
        {
            return _hasMenuOpenFunc.Invoke() || _searchOptionsOpen.Invoke();
        }

        private bool ContextualMenuIsOpen()
        {
            return _waypointMarkerMenu.gameObject.activeInHierarchy || _clickMarkerPlacementMenu.MenuIsOpen();
        }

        private void RegisterMouseDown()
        {
            _downMousePos = Input.mousePosition;
            _canRegisterUp = CanRegisterMapClick() && !OverlayMenuIsOpen() && !ContextualMenuIsOpen();
        }

        private void InteractWithMapMarker(MapWaypointMarker waypointMarker)
        {
            if (waypointMarker == null)
            {
                return;
            }

            MapWaypoint mapWaypoint = waypointMarker.GetMarkerWaypoint();
            _waypointMarkerMenu.ShowWaypointMarkerMenuAtPosition(mapWaypoint, waypointMarker);


            // Waypoints without linked site info still open the menu but skip the search update.
            if(mapWaypoint.MapWaypointInfo.SiteInfo == null)
            {
                return;
            }
            _updateSearchAction?.Invoke(mapWaypoint.MapWaypointInfo.SiteInfo.Name, false);
        }

        private bool MouseWasDragged()
        {
            return Vector3.Distance(Input.mousePosition, _downMousePos) > _dragThreshold;
        }

        private void ShowRightClickMenu()
        {
            // This checks the map display rect, which is separate from the controller's own rect
            // checked on press and release.
            if (!_cameraStack.MouseIsInRect(_mapDisplayRect))
            {
                return;
            }

            GPSCoordinates placementCoordinates = _mapCoordinatesRetrievalFunc.Invoke();

            // A lookup that gives the null island point (latitude 0, longitude 0) is treated as no
            // valid position, and no menu opens.
            if(GeocoordinateHelperUtil.IsNullIsland(placementCoordinates))
            {
                return;
            }

            Vector3 mousepos = _cameraStack.GetMouseScreenToWorldConversion();

            _clickMarkerPlacementMenu.ShowRightClickMenu(mousepos, placementCoordinates);
        }
    }
}
