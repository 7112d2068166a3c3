/*
 * Turns a left click on the map into the waypoint marker menu. Each frame it checks for a new
 * press that lands inside this panel and outside the open marker menu. It then raycasts from the
 * map camera into the 3D marker objects and opens the menu for the waypoint of the marker that was
 * hit. Init supplies the camera and the callback that the menu buttons report to.
 */
using System;
using Assets.Scripts;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Common;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using Assets.QuabeRix.Modules.Location.MapPanels.Overlays.MapClick;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapPanels.Overlays
{
    class MapWaypointInteractionHandler : MonoBehaviour
    {
        [SerializeField] private MapWaypointMarkerMenu _waypointMarkerMenu;
        private Camera _mapCamera;
        private CameraStack _cameraStack;
        private RectTransform _rect;

        public void Init(Camera mapCamera, Action<MapWaypoint, int> markerMenuButtonClicked)
        {
            _mapCamera = mapCamera;
            // Looked up once, in Init.
            _cameraStack = FindObjectOfType<CameraStack>();
            _rect = GetComponent<RectTransform>();
            _waypointMarkerMenu.Init(markerMenuButtonClicked);
        }


        private void Update()
        {
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }       
            
            // The camera check comes first, so before Init the short-circuit keeps the unset
            // _cameraStack from being used.
            if (_mapCamera == null || !_cameraStack.MouseIsInRect(_rect))
            {
                return;
            }

            // Clicks on the marker menu are left to its own buttons, so they do not reopen or move
            // the menu.
            if (_waypointMarkerMenu.MouseIsInMenuRect())
            {
                return;
            }

            GetUserMapInteraction();
        }

        private void GetUserMapInteraction()
        {
            var waypointMarker = GetGPSMarkerFromRaycast();
            if (waypointMarker != null)
            {
                MapWaypoint mapWaypoint = waypointMarker.GetMarkerWaypoint();
                UserInteractedWithWaypoint(mapWaypoint);
            }
        }


        private MapWaypointMarker GetGPSMarkerFromRaycast()
        {
            if (_mapCamera == null)
            {
                return null;
            }
            var ray = _mapCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Bits 7 and 8 select physics layers 7 and 8. Only colliders on those layers and
            // within 100 units of the camera can be hit.
            var mapMarkerMaskValue = (1 << 8) | (1 << 7);
            var mask = (LayerMask)mapMarkerMaskValue;
            if (Physics.Raycast(ray, out hit, 100, mask))
            {
                // A hit collider without a MapWaypointMarker gives null, which the caller treats
                // as no interaction.
                return hit.collider.gameObject.GetComponent<MapWaypointMarker>();
            }
            return null;
        }

        private void UserInteractedWithWaypoint(MapWaypoint mapWaypoint)
        {
            if (mapWaypoint == null)
            {
                return;
            }
            _waypointMarkerMenu.ShowWaypointMenuAtInputPosition(mapWaypoint);
        }
        
    }
}
