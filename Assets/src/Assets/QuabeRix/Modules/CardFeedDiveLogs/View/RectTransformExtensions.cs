/*
 * Extension methods that set a RectTransform's inset from one edge, with positive values meaning
 * inward, while keeping the other axis of that offset.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public static class RectTransformExtensions
    {
        public static void SetLeft(this RectTransform rt, float left)
        {
            rt.offsetMin = new Vector2(left, rt.offsetMin.y);
        }

        public static void SetRight(this RectTransform rt, float right)
        {
            // offsetMax is measured from the upper-right anchor, so an inward inset is negative.
            // For example, SetRight(100) sets offsetMax.x to -100.
            rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
        }

        public static void SetTop(this RectTransform rt, float top)
        {
            // As with SetRight, SetTop(20) stores -20 in offsetMax.y.
            rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
        }

        public static void SetBottom(this RectTransform rt, float bottom)
        {
            rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
        }
    }
}
