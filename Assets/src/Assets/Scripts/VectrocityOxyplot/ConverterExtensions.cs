/*
 * Converts Unity screen positions into OxyPlot screen points local to a RectTransform, with the
 * origin moved to the rect's top-left corner and y growing downward.
 */
using OxyPlot;
using UnityEngine;

namespace Assets.Scripts.VectrocityOxyplot
{
    public static class ConverterExtensions
    {
        public static ScreenPoint ToScreenPoint(this Vector3 vector3, RectTransform rectTransform, Camera camera)
        {
            Vector2 pos;
            // The Vector3 overload drops z through the cast and otherwise matches the Vector2 one.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform,
                (Vector2) vector3, camera, out pos);
            
            // The local point is relative to the pivot, so adding half the size moves the origin
            // to the top-left only for a centered pivot. Example: for a 200x100 rect, local (-100,
            // 50) becomes (0, 0) and (100, -50) becomes (200, 100).
            pos.x += rectTransform.rect.width / 2;
            pos.y = -pos.y;
            pos.y += rectTransform.rect.height / 2;

            return new ScreenPoint(pos.x, pos.y);
        }

        public static ScreenPoint ToScreenPoint(this Vector2 vector2, RectTransform rectTransform, Camera camera)
        {
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, vector2, camera, out pos);

            pos.x += rectTransform.rect.width / 2;
            pos.y = -pos.y;
            pos.y += rectTransform.rect.height / 2;

            return new ScreenPoint(pos.x, pos.y);
        }
    }
}
