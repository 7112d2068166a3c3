/*
 * Moves a RectTransform's world position so that its corners stay inside the screen as seen
 * through a camera, keeping an extra 100 units clear at the bottom. The screen points (0,0) and
 * (width,height) are turned into world points, and the rect is then nudged right, up, left and
 * down in that order, each time by how far the matching corner lies outside. The corners are read
 * only once, before any move, so when both sides overflow the two moves add together.
 */
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    public static class OverlayOffscreenAdjuster
    {
        public static void AdjustOverlayPositionIfOffscreen(RectTransform rectTransform,Camera screenCamera)
        {
            // With no camera, the rect is left where it is.
            if (screenCamera == null) return;
            
            var rectCorners = new Vector3[4];
            rectTransform.GetWorldCorners(rectCorners);
            var bottomLeft = rectCorners[0];
            var bottomLeftScreenPoint = GetScreenPointForVector(screenCamera,Vector3.zero);
            // The 100 is added to a world-space y, so it is in world units, not pixels.
            bottomLeftScreenPoint.y += 100f;
            
            
            if (bottomLeft.x < bottomLeftScreenPoint.x)
            {
                var position = rectTransform.transform.position;
                position.x += bottomLeftScreenPoint.x - bottomLeft.x;
                rectTransform.transform.position = position;
            }

            if (bottomLeft.y < bottomLeftScreenPoint.y)
            {
                var position = rectTransform.transform.position;
                position.y += bottomLeftScreenPoint.y - bottomLeft.y;
                rectTransform.transform.position = position;
            }
            
            var topRight = rectCorners[2];
            var topRightScreenPoint = GetScreenPointForVector(screenCamera,new Vector3(Screen.width,Screen.height,0f));
            
            if (topRight.x > topRightScreenPoint.x)
            {
                var position = rectTransform.transform.position;
                position.x -= topRight.x - topRightScreenPoint.x;
                rectTransform.transform.position = position;
            }

            // When the top fits, this return skips only the last block below; those braces are a
            // plain block, not an else branch.
            if (topRight.y <= topRightScreenPoint.y) return;
            {
                var position = rectTransform.transform.position;
                position.y -= topRight.y - topRightScreenPoint.y;
                rectTransform.transform.position = position;
            }
        }

        /// <summary>
        /// Any exception from ScreenToWorldPoint yields the world origin instead.
        /// </summary>
        private static Vector3 GetScreenPointForVector(Camera screenCamera,Vector3 targetVector)
        {
            try
            {
                return screenCamera.ScreenToWorldPoint(targetVector);
            }
            catch {return Vector3.zero;}
        }
    }
}
