/*
 * Converts a Unity screen position into the pixel coordinates OxyPlot uses for a plot drawn inside
 * a RectTransform. The point is mapped into the rect's local space through the camera. It is then
 * moved to a top-left origin, with y growing downward.
 */
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    public static class ConverterExtensions
    {
        public static ScreenPoint ToScreenPoint(this Vector3 vector3, RectTransform rectTransform, Camera camera)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, vector3, camera, out Vector2 localPos);

            // Local coordinates are measured from the pivot. With a centred pivot on a 400×300
            // rect, the top-left corner (-200, 150) becomes (0, 0) and the centre (0, 0) becomes
            // (200, 150).
            localPos.x += rectTransform.rect.width / 2;
            localPos.y *= -1; // oxyplot renders on opposite axis
            localPos.y += rectTransform.rect.height / 2;
            return new ScreenPoint(localPos.x, localPos.y);
        }

        /// <summary>
        /// Same conversion as the Vector3 overload, which reaches the Vector2 parameter through
        /// Unity's implicit conversion that drops z.
        /// </summary>
        public static ScreenPoint ToScreenPoint(this Vector2 vector2, RectTransform rectTransform, Camera camera)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, vector2, camera, out Vector2 localPos);

            localPos.x += rectTransform.rect.width / 2;
            localPos.y *= -1; // oxyplot renders on opposite axis
            localPos.y += rectTransform.rect.height / 2;
            return new ScreenPoint(localPos.x, localPos.y);
        }
    }
}
