/*
 * Configures canvases to render through the cameras held by the scene's CameraStack, and keeps a
 * canvas's game-object layer in step with its CameraType. On enable, CanvasCameraFinder does one
 * of two things. For ScreenSpace it switches the canvas to screen-space overlay. Otherwise it
 * attaches the canvas to the scene or overlay camera through CanvasTools.SetOptions. In the
 * editor, OnValidate re-layers the canvas hierarchy when its root layer differs from the mapped
 * layer.
 */
using Assets.Scripts;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public static class CanvasTools
    {
        /// <summary>
        /// ScreenSpace maps to layer 0. GetCameraGameObjectLayer also returns 0 for an unmapped
        /// type, but SetGameObjectLayer indexes the dictionary directly, which throws
        /// KeyNotFoundException for a type not listed here.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<CameraType, int> CameraTypeLayerMap = new System.Collections.Generic.Dictionary<CameraType, int>
        {
            { CameraType.UI, 5 },
            { CameraType.Overlay, 6 },
            { CameraType.ScreenSpace, 0 }
        };

        public static Camera FindSceneCamera()
        {
            // Looks the CameraStack up on every call rather than caching it.
            CameraStack cameraStack = Object.FindObjectOfType<CameraStack>();
            return cameraStack.GetSceneCamera();
        }

        public static Camera FindOverlayCamera()
        {
            CameraStack cameraStack = Object.FindObjectOfType<CameraStack>();
            return cameraStack.GetOverlayCamera();
        }

        public static void SetOptions(Canvas canvas, Camera camera, CameraLayer cameraLayer)
        {
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera;
            // The enum name is used as the sorting layer name, so each CameraLayer name must match
            // a sorting layer defined in the project.
            canvas.sortingLayerName = cameraLayer.ToString();
            // The layer's integer value doubles as the plane distance, so a layer whose value is
            // 10 places the canvas 10 units in front of the camera.
            canvas.planeDistance = (int)cameraLayer;
        }

        public static int GetCameraGameObjectLayer(CameraType cameraType)
        {
            if (!CameraTypeLayerMap.ContainsKey(cameraType))
            {
                return 0;
            }
            return CameraTypeLayerMap[cameraType];
        }

        /// <summary>
        /// Recurses through the transform hierarchy, giving the object and all of its descendants
        /// the same layer.
        /// </summary>
        public static void SetGameObjectLayer(GameObject gameObject, CameraType cameraType)
        {
            gameObject.layer = CameraTypeLayerMap[cameraType];
            foreach (Transform child in gameObject.transform)
            {
                CanvasTools.SetGameObjectLayer(child.gameObject, cameraType);
            }
        }
    }

    public class CanvasCameraFinder : MonoBehaviour
    {
        [SerializeField]
        private Canvas _canvas;

        [SerializeField]
        private CameraType _cameraType;

        [SerializeField, Tooltip("Setting for CameraType.Scene or Overlay, not ScreenSpace")]
        private CameraLayer _cameraLayer = CameraLayer.Default;

        public void OnEnable()
        {
            if(_cameraType == CameraType.ScreenSpace)
            {
                _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                return;
            }

            // UI uses the scene camera; every other non-ScreenSpace type uses the overlay camera.
            Camera camera = (_cameraType == CameraType.UI) ? CanvasTools.FindSceneCamera() : CanvasTools.FindOverlayCamera();
            CanvasTools.SetOptions(_canvas, camera, _cameraLayer);
        }

        public void OnValidate()
        {
            if (_canvas == null)
            {
                _canvas = GetComponent<Canvas>();
            }

            // Only the root's layer is compared, so children are re-layered only when the root is
            // out of step.
            if(_canvas.gameObject.layer != CanvasTools.GetCameraGameObjectLayer(_cameraType))
            {
                CanvasTools.SetGameObjectLayer(_canvas.gameObject, _cameraType);
            }
        }
    }
}
