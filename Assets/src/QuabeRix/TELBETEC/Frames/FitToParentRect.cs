/*
 * Anchors a RectTransform to the full rect of its parent with zero offsets, so it exactly covers
 * the parent.
 */
using CalraTo;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FitToParentRect
    {
        public static void FitRectTransformToParent(RectTransform rectTransform)
        {
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
            // Scale is reset as well, so an instance parented under a scaled transform still fills
            // the parent at 1:1.
            rectTransform.localScale = Vector3.one;
        }
    }
}
