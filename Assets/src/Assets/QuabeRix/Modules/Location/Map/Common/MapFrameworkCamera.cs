using Assets.Scripts;
using Assets.QuabeRix.TELBETEC.Helpers;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.Common
{
    public class MapFrameworkCamera : MonoBehaviour
    { 
        Camera _mapCamera;
        CameraStack _cameraStack;
        RectTransform _fullscreenMapRect;

        RectDimensionsWatchDog _rectWatchDog;

        /// <summary>
        /// Finds the camera stack and the map camera, and sets the rect the map is shown in
        /// </summary>
        /// <param name="targetRect"></param> 
        public void Init(RectTransform targetRect)
        {
            _cameraStack = FindObjectOfType<CameraStack>();
            _mapCamera = GetComponent<Camera>();
            _fullscreenMapRect = targetRect;
            _rectWatchDog = new RectDimensionsWatchDog(targetRect);
        }

        public Camera GetMapCamera()
        {
            return _mapCamera;
        }

        /// <summary>
        /// Get's the nearly world postion that corresponds to mouses position in map
        /// ex: a ray that goes from the mouse to corresponding position in map
        /// 
        /// Only usefull while mousing is within the <see cref="_fullscreenMapRect"/>
        /// </summary>
        public Vector3 GetWorldPositionOfMouseInMapRect()
        {
            // Dividing by the rect size and doubling maps a position measured from the rect centre
            // to -1..1. For example, a rect 800 wide with x 200 gives 0.5, which becomes 0.5 *
            // orthographicSize in world space.
            var mousePos = _cameraStack.GetMousePositionInRect(_fullscreenMapRect);
            var rectSize = _fullscreenMapRect.sizeDelta;
            var horiztionalVal = (mousePos.x / rectSize.x) * 2.0f;
            var verticalVal = (mousePos.y / rectSize.y) * 2.0f;

            var viewport = new Vector3(horiztionalVal, verticalVal, 0);
            
            // Screen x maps to world x and screen y to world z, on the y = 0 plane; GetRaycast
            // assumes this -ortho..ortho range.
            return new Vector3(viewport.x * _mapCamera.orthographicSize, 0, viewport.y * _mapCamera.orthographicSize); 
        }

        /// <summary>
        /// Same mapping as GetWorldPositionOfMouseInMapRect, applied to any point given in rect
        /// coordinates.
        /// </summary>
        public Vector3 GetWorldPositionOfTargetInMapRect(Vector3 targetPositionInRect)
        {
            var rectSize = _fullscreenMapRect.sizeDelta;
            var horiztionalVal = (targetPositionInRect.x / rectSize.x) * 2.0f;
            var verticalVal = (targetPositionInRect.y / rectSize.y) * 2.0f;

            var viewport = new Vector3(horiztionalVal, verticalVal, 0);

            return new Vector3(viewport.x * _mapCamera.orthographicSize, 0, viewport.y * _mapCamera.orthographicSize);
        }

        /// <summary>
        /// Gives postion of mouse in rect
        /// </summary>
        public Vector3 GetMousePositionInRect()
        {
            return _cameraStack.GetMousePositionInRect(_fullscreenMapRect);
        }

        /// <summary>
        /// Checks with the cameraStack if mouse is within the map screen boundaries
        /// </summary>
        /// <returns>IsWithin</returns>
        public bool MouseInMapRect()
        {
            // Before Init, or when no CameraStack was found, the mouse counts as outside the map.
            if (_cameraStack == null)
            {
                return false;
            }
            return _cameraStack.MouseIsInRect(_fullscreenMapRect);
        }
        /// <summary>
        ///             Will assign the cameras render texture and releases the render texture to fix issues on Android builds.
        ///             This texture holds what the map frame work is showing/displaying.
        ///             NOTE: do not use the GPUTextureToCPU.resetRenders on Android, it will cause rendering issues
        ///                   <seealso cref="GPUTextureToCPU"/>for more detail why we do this.
        /// </summary>
        /// <param name="targetTexture">The render texture that holds whats being rendered.</param>
        /// <param name="orthographicSize">The new map zoom level.</param>
        public void SetRenderTexture(RenderTexture targetTexture, float orthographicSize)
        {
            _mapCamera.targetTexture = targetTexture;
            _mapCamera.orthographicSize = orthographicSize;

            if (targetTexture != null)
            {
                // Release only frees the GPU copy; Unity recreates it the next time the camera
                // renders into it.
                targetTexture.Release();
                // A full viewport makes the camera fill the whole texture.
                _mapCamera.rect = new Rect(new Vector2(0, 0), new Vector2(1, 1));
            }
        }

        public Ray GetRaycast()
        {
            if (_mapCamera == null)
            {
                // Without a camera (Init not yet called), a default ray is returned.
                return new Ray();
            }

            var worldPos = GetWorldPositionOfMouseInMapRect();
            var orthoSize = _mapCamera.orthographicSize;
            var scaleModifier = orthoSize * 2f;

            Vector3 viewportTarget = Vector3.zero;
            // This inverts the mouse mapping, taking world -ortho..ortho to viewport 0..1. For
            // example, ortho 5 and x 2.5 give 7.5 / 10 = 0.75.
            viewportTarget.x = (worldPos.x + orthoSize)/scaleModifier;
            viewportTarget.y = (worldPos.z + orthoSize)/scaleModifier;

            return _mapCamera.ViewportPointToRay(viewportTarget);
        }
    }
}
