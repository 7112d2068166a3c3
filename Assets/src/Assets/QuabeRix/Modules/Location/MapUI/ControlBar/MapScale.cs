/*
 * Shows the distance covered by the map scale line. On each enable or explicit update it projects
 * the line's two bottom corners onto the map, converts them to geographic coordinates and writes
 * their haversine distance with a km suffix. Init hides the object, so the first reading happens
 * when it is next enabled.
 */
using Assets.Scripts;
using Assets.QuabeRix.Modules.Location.Map;
using Assets.QuabeRix.Modules.Location.Map.Common;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using TMPro;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapUI.ControlBar
{
    internal class MapScale : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _scaleText;
        [SerializeField] private RectTransform _line;
        
        private CameraStack _stack;
        private LocationMap _locationMap;

        public void Init(LocationMap locationMap)
        {
            _locationMap = locationMap;
            _stack = FindObjectOfType<CameraStack>();
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            UpdateDisplayedScale();
        }

        public void UpdateDisplayedScale()
        {
            // Skips work while hidden, because OnEnable runs the update once the object is shown
            // again.
            if (!gameObject.activeInHierarchy || _stack == null)
            {
                return;
            }

            var lineRectCornerPositions = new Vector3[4];
            // Unity fills the corners as bottom-left, top-left, top-right, bottom-right, so
            // indices 0 and 3 span the line's bottom edge.
            _line.GetWorldCorners(lineRectCornerPositions);

            var mapCamera = _locationMap.GetMapCamera();

            var leftPositionLineRect = mapCamera.GetWorldPositionOfTargetInMapRect(lineRectCornerPositions[0]);
            var leftMapCoordinates = _locationMap.GetCoordinatesFromTargetMapPosition(leftPositionLineRect);

            var rightPositionLineRect = mapCamera.GetWorldPositionOfTargetInMapRect(lineRectCornerPositions[3]);
            var rightMapCoordinates = _locationMap.GetCoordinatesFromTargetMapPosition(rightPositionLineRect);

            var distance = GeocoordinateHaversine.Distance(leftMapCoordinates, rightMapCoordinates);
            _scaleText.text = $"{distance} km";
        }
    }
}
