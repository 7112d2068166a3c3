/*
 * Keeps a RawImage square at the height of a target rect. Awake caches both rects and a dimension
 * watcher. Each frame, Update resizes only when the watcher reports that the target's dimensions
 * changed.
 */
using Assets.QuabeRix.TELBETEC.Helpers;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapUI.Utils
{
    internal class RawImageSizer : MonoBehaviour
    {
        [SerializeField] private RectTransform _targetRect;

        private RectTransform _rawImageRect;
        private RectDimensionsWatchDog _rectWatchDog;

        private void Awake()
        {
            _rawImageRect = gameObject.GetComponent<RectTransform>();
            _rectWatchDog = new RectDimensionsWatchDog(_targetRect);
        }

        private void Update()
        {
            if (_rectWatchDog == null)
            {
                return;
            }
            
            if (!_rectWatchDog.DimensionsChanged())
            {
                return;
            }
            
            // Recording the new dimensions first stops the next frame from resizing again.
            _rectWatchDog.UpdateRectDimensions();
            UpdateRect();
        }

        public void UpdateRect()
        {
            var sizeOfCanvas = _targetRect.rect.height;
            // The width also takes the height, so a target 720 units high gives a 720 by 720
            // image.
            _rawImageRect.sizeDelta = new Vector2(sizeOfCanvas, sizeOfCanvas);
        }
    }
}
