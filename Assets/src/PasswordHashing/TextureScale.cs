using UnityEngine;

namespace PasswordHashing
{
    /// <summary>
    /// Scales a texture to a new size by nearest-neighbour sampling, as the startup image needs.
    /// </summary>
    public static class TextureScale
    {
        public static Texture2D Point(Texture2D source, int newWidth, int newHeight)
        {
            var pixels = source.GetPixels32();
            var scaled = new Texture2D(newWidth, newHeight);
            for (int y = 0; y < newHeight; y++)
            {
                for (int x = 0; x < newWidth; x++)
                {
                    scaled.SetPixel(x, y, pixels[y * source.height / newHeight * source.width + x * source.width / newWidth]);
                }
            }
            scaled.Apply();
            return scaled;
        }
    }
}
