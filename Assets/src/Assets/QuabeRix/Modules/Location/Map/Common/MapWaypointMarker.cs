/*
 * Places one map pin for a waypoint and keeps it in sync with the map. Init stores the function
 * that turns latitude and longitude into a local position, and it must run before any waypoint is
 * set, because UpdatePosition invokes that function. SetMarkerGPSLocation stores the waypoint,
 * then sets colour and sprite from WaypointSpriteUtil and places the pin. UpdatePosition can be
 * called again to re-place it. SetActive clears the waypoint, so a reused marker shows nothing
 * until it is given a waypoint again.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.Common
{
    public class MapWaypointMarker : MonoBehaviour
    {
        [SerializeField]
        SpriteRenderer _waypointSpriteRenderer;
        [SerializeField]
        SpriteRenderer _waypointHighlight;
        Func<double, double, Vector3> _locationToPositionFunc;

        MapWaypoint _markerWaypoint;
        int _markerLayer;

        public bool IsActive { get; private set; }

        public void Init(Func<double, double, Vector3> locationToPositionFunc)
        {
            _locationToPositionFunc = locationToPositionFunc;
            // The highlight starts hidden and is shown only through SetHighlighted.
            _waypointHighlight.gameObject.SetActive(false);
        }

        public void SetMarkerGPSLocation(MapWaypoint waypoint)
        {
            _markerWaypoint = waypoint;
            UpdateSpriteImages();
            UpdatePosition();
        }

        public void SetMarkerLayer(int layerLevel)
        {
            _markerLayer = layerLevel;
        }

        public void SetHighlighted(bool setHighlighted)
        {
            _waypointHighlight.gameObject.SetActive(setHighlighted);
        }

        void UpdateSpriteImages()
        {
            var wayPointColor = WaypointSpriteUtil.GetColourForWaypoint(_markerWaypoint.MapWaypointInfo.MapWaypointType);

            _waypointSpriteRenderer.color = wayPointColor;
            _waypointHighlight.color = Color.white;
            _waypointSpriteRenderer.sprite = WaypointSpriteUtil.GetSpriteForWaypoint(_markerWaypoint);
        }

        public void UpdatePosition()
        {
            // Skips markers that are inactive or have no waypoint, which includes every marker
            // since its last SetActive call.
            if (!gameObject.activeInHierarchy || _markerWaypoint == null)
            {
                return;
            }

            var position = _locationToPositionFunc.Invoke(_markerWaypoint.Latitude, _markerWaypoint.Longitude);
            // The projected y is replaced by the layer, so layer 100 sits at y 1.0 and layer 99 at
            // 0.99, keeping overlapping pins at distinct heights.
            position.y = _markerLayer * 0.01f;
            transform.localPosition = position;
        }

        public MapWaypoint GetMarkerWaypoint()
        {
            return _markerWaypoint;
        }

        /// <summary>
        /// Sets the marker as active or not within the prefab pool
        /// </summary>
        /// <param name="toActive"></param>
        public void SetActive(bool toActive)
        {
            IsActive = toActive;
            gameObject.SetActive(toActive);

            // Clearing on both activation and deactivation means a pooled marker never carries
            // over its previous waypoint.
            _markerWaypoint = null;
        }
    }
}
