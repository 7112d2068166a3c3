/*
 * Reuses waypoint marker instances instead of creating new ones each time. GetFreePooledMapMarker
 * returns the first inactive marker in the list, or instantiates a new one parented under this
 * object, and in both cases the marker is switched active. Each new marker gets layer _baseLayer
 * minus the number of markers already made, so with the default the first is 100, the next 99, and
 * so on. Scale is applied only when a marker is created, so SetMarkerScale should run before new
 * markers are needed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.Common
{
    internal class MapWaypointMarkerPool : MonoBehaviour
    {
        [SerializeField]
        MapWaypointMarker _waypointMarkerPrefab;
        [Tooltip("The depth that the markers begin at, for layering purposes")]
        [SerializeField]
        int _baseLayer = 100;
        List<MapWaypointMarker> _waypointMarkers = new List<MapWaypointMarker>();

        const float _scaleFactor = 0.09f;
        float _targetScale;

        public void SetMarkerScale(float orthographicCameraSize)
        {
            // With orthographic size 10 the scale is 0.09 × 10 = 0.9. Markers that already exist
            // keep their old scale.
            _targetScale = _scaleFactor * orthographicCameraSize;
        }

        public MapWaypointMarker GetFreePooledMapMarker()
        {
            for(int i = 0; i < _waypointMarkers.Count; ++i) 
            { 
                if(!_waypointMarkers[i].IsActive)
                {
                    _waypointMarkers[i].SetActive(true);
                    return _waypointMarkers[i];
                }
            }

            return CreateNewPrefab();
        }

        MapWaypointMarker CreateNewPrefab()
        {
            var markerInstance = Instantiate(_waypointMarkerPrefab);
            markerInstance.SetMarkerLayer(_baseLayer - _waypointMarkers.Count);
            _waypointMarkers.Add(markerInstance);
            markerInstance.transform.SetParent(transform);
            // If SetMarkerScale was never called, _targetScale is still zero here.
            var scaleFactor = GetScaleForPlatform();
            markerInstance.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
            markerInstance.SetActive(true);
            return markerInstance;
        }

        float GetScaleForPlatform()
        {
            return _targetScale;
        }

        public void DisableAllPrefabs()
        {
            for(int i = 0; i < _waypointMarkers.Count; ++i)
            {
                // Deactivating also clears each marker's waypoint, but the instances stay in the
                // list for reuse.
                _waypointMarkers[i].SetActive(false);
            }
        }

        public void UpdateAllMarkerPositions()
        {
            for (int i = 0; i < _waypointMarkers.Count; ++i)
            {
                _waypointMarkers[i].UpdatePosition();
            }
        }
    }
}
