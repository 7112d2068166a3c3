/*
 * Wires a tile map controller, its camera and a marker pool into one view. Initialize must run
 * first; after that the controller calls MapUpdated whenever the map changes, which repositions
 * every marker. Update turns mouse drags and the wheel into pans and zooms while the map is
 * movable. The pointer helpers convert between screen, world and GPS positions through the camera
 * and the controller.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.Modules.Location.Map.Common;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Map;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.TileUrlResolvers;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map
{
    /// <summary>
    /// The map of the location panels: the tile map (SWMapController), its camera, and the pooled
    /// waypoint markers placed on it. Rendered full screen, or into a render texture for the summary image.
    /// </summary>
    public class LocationMap : MonoBehaviour
    {
        [SerializeField] private SWMapController _mapController;
        [SerializeField] private MapFrameworkCamera _mapCamera;
        [SerializeField] private MapWaypointMarkerPool _markerPool;
        /// <summary>
        /// Sets the camera size, the marker scale and the pointer pick radius, so changing it keeps
        /// those three in step.
        /// </summary>
        [SerializeField] private float _orthographicSize = 10f;
        [SerializeField] private Vector2Int _renderTextureSize = new Vector2Int(512, 256);

        /// <summary>
        /// Markers handed out by the pool in this view, searched when picking a marker under the
        /// pointer.
        /// </summary>
        private readonly List<MapWaypointMarker> _markersOnMap = new List<MapWaypointMarker>();
        /// <summary>
        /// The tile sources that ToggleTerrainType cycles through; _tileUrlResolverIndex picks the
        /// current one.
        /// </summary>
        private IResolveTileUrls[] _tileUrlResolvers;
        private int _tileUrlResolverIndex;
        private RenderTexture _renderTexture;
        private bool _isMovable;
        /// <summary>
        /// World position of the pointer on the previous dragged frame, so each frame pans by the
        /// change since then.
        /// </summary>
        private Vector3 _lastDragWorldPosition;

        public void Initialize(RectTransform targetMapRect, DiveSiteRepository diveSiteRepository)
        {
            // Starts by drawing to the screen; ToggleRenderTexture can redirect the camera later.
            _mapCamera.Init(targetMapRect);
            _mapCamera.SetRenderTexture(null, _orthographicSize);
            _markerPool.SetMarkerScale(_orthographicSize);

            // Only one source is listed, so toggling the terrain type selects the same resolver
            // again.
            _tileUrlResolvers = new IResolveTileUrls[] { new OsmTileUrlResolver() };
            _mapController.Init(MapUpdated, _tileUrlResolvers[_tileUrlResolverIndex]);
            _mapController.ResetZoom();
        }

        private void MapUpdated()
        {
            _markerPool.UpdateAllMarkerPositions();
        }

        private void Update()
        {
            if (!_isMovable || _mapCamera == null || !_mapCamera.MouseInMapRect())
            {
                return;
            }

            // dragging pans the map under the pointer, the wheel zooms
            var worldPosition = _mapCamera.GetWorldPositionOfMouseInMapRect();
            // The press frame only records the start point. Later held frames pan by the pointer's
            // movement, e.g. a move from x 2 to x 2.5 pans by 0.5.
            if (Input.GetMouseButtonDown(0))
            {
                _lastDragWorldPosition = worldPosition;
            }
            else if (Input.GetMouseButton(0))
            {
                _mapController.PanTheMap(worldPosition - _lastDragWorldPosition);
                _lastDragWorldPosition = worldPosition;
            }

            float scroll = Input.mouseScrollDelta.y;
            if (scroll != 0)
            {
                // Wheel steps are clamped, so the scale factor stays between 0.75 and 1.25 per
                // frame, e.g. a delta of 3 zooms by 1.25.
                _mapController.ScaleTheMap(1.0f + Mathf.Clamp(scroll, -1f, 1f) * 0.25f);
            }
        }

        public void AddWaypointsToMap(List<MapWaypoint> waypoints)
        {
            foreach (var waypoint in waypoints)
            {
                var marker = _markerPool.GetFreePooledMapMarker();
                // Each marker gets the controller's projection so it can place itself whenever
                // positions are updated.
                marker.Init(_mapController.LocationToPosition);
                marker.SetMarkerGPSLocation(waypoint);
                _markersOnMap.Add(marker);
            }
        }

        public void ClearWaypointsFromMap()
        {
            // Disables every pooled marker, not only those listed here.
            _markerPool.DisableAllPrefabs();
            _markersOnMap.Clear();
        }

        public void CenterOnCoordinates(GPSCoordinates coordinates)
        {
            // Vector2d takes longitude first; GetCoordinatesFromTargetMapPosition swaps the order
            // back the same way.
            _mapController.Location = new Vector2d(coordinates.Longitude, coordinates.Latitude);
            MapUpdated();
        }

        // centers between the corners and zooms so that the box's diagonal fits
        public void CenterOnBoundingBox(GPSCoordinates minCoordinates, GPSCoordinates maxCoordinates)
        {
            CenterOnCoordinates(new GPSCoordinates((minCoordinates.Latitude + maxCoordinates.Latitude) / 2,
                (minCoordinates.Longitude + maxCoordinates.Longitude) / 2));
            // The distance is scaled by 1000 to the metres named here and truncated for the zoom
            // call, e.g. 1.2507 becomes 1250.
            double distanceInMeters = GeocoordinateHaversine.Distance(minCoordinates, maxCoordinates) * 1000;
            _mapController.ZoomForBoundingDistance((int)distanceInMeters);
        }

        public void SetZoom(float zoom)
        {
            _mapController.SetZoom(zoom);
        }

        public void ChangeZoom(bool zoomIn)
        {
            _mapController.ZoomTheMap(zoomIn);
        }

        // switches to the next tile source; every tile is requested again from it
        public void ToggleTerrainType()
        {
            _tileUrlResolverIndex = (_tileUrlResolverIndex + 1) % _tileUrlResolvers.Length;
            _mapController.UpdateTileUrlResolver(_tileUrlResolvers[_tileUrlResolverIndex]);
        }

        public MapFrameworkCamera GetMapCamera()
        {
            return _mapCamera;
        }

        public GPSCoordinates GetCoordinatesFromMapRectPosition()
        {
            return GetCoordinatesFromTargetMapPosition(_mapCamera.GetWorldPositionOfMouseInMapRect());
        }

        public GPSCoordinates GetCoordinatesFromTargetMapPosition(Vector3 worldPosition)
        {
            var location = _mapController.PositionToLocation(worldPosition);
            return new GPSCoordinates(location.y, location.x);
        }

        // the marker under the pointer: the nearest shown marker within one marker size of it
        public MapWaypointMarker GetWaypointMarkerAtMousePosition()
        {
            if (!_mapCamera.MouseInMapRect())
            {
                return null;
            }
            var mouseWorldPosition = _mapCamera.GetWorldPositionOfMouseInMapRect();
            // The reach starts at 0.09 of the orthographic size (0.9 with the default of 10) and
            // shrinks to each hit's distance, so the closest marker in range wins.
            float reach = 0.09f * _orthographicSize;
            MapWaypointMarker closestMarker = null;
            foreach (var marker in _markersOnMap)
            {
                if (!marker.IsActive)
                {
                    continue;
                }
                var position = marker.transform.localPosition;
                // Distance is measured on the x/z ground plane, ignoring height.
                float distance = Vector2.Distance(new Vector2(position.x, position.z), new Vector2(mouseWorldPosition.x, mouseWorldPosition.z));
                if (distance <= reach)
                {
                    reach = distance;
                    closestMarker = marker;
                }
            }
            return closestMarker;
        }

        public void SetMapMovable(bool isMovable)
        {
            _isMovable = isMovable;
        }

        // on: the camera draws into a texture (the summary's map image); off: it draws to the screen
        public void ToggleRenderTexture(bool renderToTexture)
        {
            if (renderToTexture && _renderTexture == null)
            {
                // Created once, at the first request, with a 16-bit depth buffer, and kept for
                // later switches.
                _renderTexture = new RenderTexture(_renderTextureSize.x, _renderTextureSize.y, 16);
            }
            _mapCamera.SetRenderTexture(renderToTexture ? _renderTexture : null, _orthographicSize);
        }
    }
}
