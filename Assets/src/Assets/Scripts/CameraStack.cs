/*
 * Holds the scene and overlay cameras and converts the mouse position into world, viewport or
 * RectTransform-local coordinates. Every mouse conversion goes through the main camera. If the
 * camera call throws, the conversion logs the error and returns Vector3.zero. GetOverlayCamera
 * falls back to Camera.main when no overlay camera is assigned.
 */
using UnityEngine;

namespace Assets.Scripts {
    public class CameraStack : MonoBehaviour {
        [SerializeField] private Camera _mainCamera;
        [SerializeField] private Camera _overlayCamera;

        public Camera GetSceneCamera() {
            return _mainCamera;
        }

        public Camera GetOverlayCamera() {
            if(_overlayCamera == null) {
                return Camera.main;
            }

            return _overlayCamera;
        }

        public bool MouseIsInRect(RectTransform targetRect) {
            var mouseWPos = GetMouseScreenToWorldConversion();
            // The world point is moved into the rect's local space because rect.Contains works in
            // local coordinates. The z value is dropped when the point becomes a Vector2.
            Vector3 localPos = targetRect.InverseTransformPoint(mouseWPos);
            return targetRect.rect.Contains(localPos);
        }

        public Vector3 GetMousePositionInRect(RectTransform targetRect) {
            var mouseWPos = GetMouseScreenToWorldConversion();
            return targetRect.InverseTransformPoint(mouseWPos);
        }

        public Vector3 GetMouseScreenToWorldConversion() {
            try {
                return _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            }
            catch {
                Debug.Log("Error in ScreenToWorldPoint Conversion");
                return Vector3.zero;
            }
        }

        public Vector3 GetMouseScreenToViewportConversion() {
            try {
                return _mainCamera.ScreenToViewportPoint(Input.mousePosition);
            }
            catch {
                Debug.Log("Error in ScreenToViewportPoint Conversion");
                return Vector3.zero;
            }
        }
    }
}
