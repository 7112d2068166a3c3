/*
 * Loads a Sprite from a Unity Resources path, logging a warning and returning null when none is
 * found.
 */
using UnityEngine;

namespace Assets.Scripts.Printing.Printer.Pdf
{
    internal class PdfImageLoader
    {
        public static Sprite GetImageFromResources(string path)
        {
            var sprite = Resources.Load<Sprite>(path);
            if (sprite == null)
            {
                Debug.LogWarning("Texture " + path + " not found");
            }
            return sprite;
        }
    }
}
