/*
 * Init records the rect's original offsets and must run before UpdateSafeArea, which does nothing
 * until then. Each update turns the share of the screen's width and height that lies outside the
 * safe area into units of the rect's own size, and applies these as offsets chosen by
 * Screen.orientation. The last orientation is kept only to log when it changes.
 */
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    /// <summary>
    /// In landscape, insets the cutout-side edge and the bottom edge by the screen area outside the safe area.
    /// Other orientations are left unchanged.
    /// </summary>
    public class TELBETEC_MobileSafeArea : MonoBehaviour
    {
        private ScreenOrientation _lastScreenOrientationAdjustment = ScreenOrientation.Portrait;
        
        private RectTransform _targetRect;
        private Vector2 _origOffsetMin;
        private Vector2 _origOffsetMax;

        public void Init()
        {
            _targetRect = GetComponent<RectTransform>();
            _origOffsetMin = _targetRect.offsetMin;
            _origOffsetMax = _targetRect.offsetMax;
        }

        public void UpdateSafeArea()
        {
            if (_targetRect == null) return;
            
            var orientation = Screen.orientation;

            if (orientation != _lastScreenOrientationAdjustment)
            {
                Debug.Log("safe orientation good called");
            }
            Debug.Log("screen orientation = " + orientation);

            // For example, a 2400-pixel-wide screen with a 2280-wide safe area gives 120/2400 =
            // 0.05, so a rect 1000 units wide is inset by 50.
            var horizontalOffset = GetHorizontalOffset();

            switch (orientation)
            {
                case ScreenOrientation.LandscapeRight: 
                    Debug.Log("safe set right");
                    // The left and top edges are restored to their originals, and only the right
                    // and bottom are inset.
                    _targetRect.offsetMax = new Vector2(-horizontalOffset, _origOffsetMax.y);
                    _targetRect.offsetMin = new Vector2(_origOffsetMin.x, GetVerticalOffset());
                    break;
                case ScreenOrientation.LandscapeLeft: 
                    Debug.Log("safe set right");
                    // LandscapeLeft restores the top and right offsets and insets the left and
                    // bottom edges instead.
                    _targetRect.offsetMax = _origOffsetMax;
                    _targetRect.offsetMin = new Vector2(horizontalOffset,GetVerticalOffset());
                    break;
            }

            _lastScreenOrientationAdjustment = orientation;
        }

        private float GetHorizontalOffset()
        {
            var scaleFactorX = (Screen.width - Screen.safeArea.width)/Screen.width;
            // The rect's current width already includes any inset from an earlier call, so
            // repeated calls work from the narrowed rect.
            return _targetRect.rect.width * scaleFactorX;
        }

        private float GetVerticalOffset()
        {
            var scaleFactorY = (Screen.height - Screen.safeArea.height)/Screen.height;
            return _targetRect.rect.height * scaleFactorY;
        }
    }
}
