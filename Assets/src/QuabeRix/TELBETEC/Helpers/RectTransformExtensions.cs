/*
 * Sets one edge of a stretched RectTransform as an inset from the parent's edge, keeping the other
 * component of offsetMin or offsetMax unchanged.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Helpers
{
    public static class RectTransformExtensions
    {
        public static void SetLeftOffset(this RectTransform rt, float left)
        {
            rt.offsetMin = new Vector2(left, rt.offsetMin.y);
        }

        public static void SetRight(this RectTransform rt, float right)
        {
            // offsetMax points toward the positive axes, so right and top are negated:
            // SetRight(20) stores offsetMax.x = -20, an inset of 20.
            rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
        }

        public static void SetTop(this RectTransform rt, float top)
        {
            rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
        }

        public static void SetBottom(this RectTransform rt, float bottom)
        {
            rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
        }
    }
}
