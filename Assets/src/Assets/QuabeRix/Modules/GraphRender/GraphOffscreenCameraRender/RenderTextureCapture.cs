/*
 * Turns render textures into Texture2D and Sprite objects, either by a GPU-side
 * Graphics.CopyTexture or by ReadPixels from RenderTexture.active. It can also capture the screen
 * area under a UI rect by rendering the main camera into a temporary screen-sized texture at frame
 * end. CaptureTextureReadPixel and the screen capture set RenderTexture.active to null after
 * reading. ToTexture2D hands every caller the same static texture, so each call overwrites the
 * pixels returned by the one before.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WaitForEndOfFrame = UnityEngine.WaitForEndOfFrame;
using System.Text;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    /// <summary>
    /// Utility component that converts RenderTextures into Unity Sprite or Texture2D assets.
    /// </summary>
    public class RenderTextureCapture : MonoBehaviour
    {
        [SerializeField]
        private Canvas _canvas;

        [SerializeField]
        private RectTransform _cropRect;

        private static Texture2D _tex;

        /// <summary>
        /// Copies the whole render texture. The sprite therefore matches its full size, and the
        /// zero pivot puts the pivot at the bottom-left.
        /// </summary>
        public Sprite CaptureSprite(RenderTexture rt)
        {
            return Sprite.Create(
                CaptureTexture(rt, rt.width, rt.height),
                new Rect(0, 0, rt.width, rt.height),
                Vector2.zero);
        }

        /// <summary>
        /// Reads back only width by height pixels, and the sprite rect uses that same size.
        /// </summary>
        public Sprite CaptureSprite(RenderTexture rt, int width, int height)
        {
            // A zero or negative size returns null, and no texture is created.
            if (width <= 0 || height <= 0)
                return null;

            return Sprite.Create(
                CaptureTextureReadPixel(rt, width, height),
                new Rect(0, 0, width, height),
                Vector2.zero);
        }

        /// <summary>
        /// A whole-texture CopyTexture needs matching sizes and compatible formats. The only caller
        /// passes the render texture's own width and height.
        /// </summary>
        private Texture2D CaptureTexture(RenderTexture renderTexture, int width, int height)
        {
            // Graphics.CopyTexture: GPU-to-GPU copy, no pixel readback cost.
            Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            Graphics.CopyTexture(renderTexture, tex);
            return tex;
        }

        public static Texture2D CaptureTextureReadPixel(RenderTexture renderTexture, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return null;

            Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);

            // Sets the source to single-sample antialiasing before reading, and the setting stays
            // on the caller's texture after return.
            renderTexture.antiAliasing = 1;
            // Set active texture — ReadPixels reads from RenderTexture.active.
            RenderTexture.active = renderTexture;

            // Read pixels from render texture into Texture2D.
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
            // Apply uploads the read pixels to the GPU side of the texture. Passing false skips
            // mipmap generation, which suits this texture since it was created without mipmaps.
            tex.Apply(false);

            // Clearing the active texture keeps later reads and draws from landing on the source
            // texture.
            RenderTexture.active = null;

            return tex;
        }

        /// <summary>
        /// Copies the whole render texture into a texture the caller supplies, so the two must
        /// match in size and compatible format.
        /// </summary>
        public void RenderTextureToTexture(RenderTexture rt, Texture2D targetTexture)
        {
            Debug.Log(string.Format($"TakeScreenShot w[{rt.width}] h[{rt.height}] "));
            
            Graphics.CopyTexture(rt, targetTexture);
        }

        /// <summary>
        /// Returns the shared static texture. It is created as RGB24 on first use, so it has no
        /// alpha, and it is resized to each requested size. A caller holding the result sees it
        /// change on the next call.
        /// </summary>
        public static Texture2D ToTexture2D(RenderTexture rTex, int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            if (_tex == null)
            {
                _tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            }
            if (_tex.width != width || _tex.height != height)
            {
                // Resizing leaves the pixel contents undefined until ReadPixels overwrites them
                // below.
                _tex.Resize(width, height);
            }

            RenderTexture.active = rTex;
            try
            {
                // Reads the requested width and height, limited to the source size.
                _tex.ReadPixels(new Rect(0, 0, Mathf.Min(width, rTex.width), Mathf.Min(height, rTex.height)), 0, 0);
                _tex.Apply();
            }
            catch (Exception e)
            {
                // A failed read is only logged, and the texture is still returned with whatever
                // pixels it held.
                Debug.LogError($"ToTexture2D ReadPixels failed with {e.Message}");
            }

            return _tex;
        }

        /// <summary>
        /// Coroutine that captures the screen area under a UI rect. After frame end it renders the
        /// main camera into a screen-sized texture, then turns the rect's projected position and
        /// canvas-scaled size into a pixel area. It reads that area into a new Texture2D and passes
        /// it to the callback.
        /// </summary>
        public static IEnumerator StaticScreenRectCaptureTopLeftAnchored(Canvas canvas, RectTransform rect, Action<Texture2D> callback)
        {
            // Wait until rendering is finished for this frame.
            // Required — ReadPixels must not happen mid-frame.
            yield return new WaitForEndOfFrame();

            Debug.Log($" StaticScreenRectCaptureTopLeftAnchored from\ncanvas[{canvas.gameObject.name} - {canvas.transform.GetComponent<RectTransform>().sizeDelta}]" +
                      $"\nrect[{rect.name} - {rect.sizeDelta}]");

            // Render camera output into the temporary render texture.
            var renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            // Renders the main camera once into the temporary texture, which is then read instead
            // of the screen buffer. The camera's target is set back to null afterwards.
            Camera.main.targetTexture = renderTexture;
            Camera.main.Render();

            // Point RenderTexture.active at our target so ReadPixels reads correctly.
            RenderTexture.active = renderTexture;

            var mainTransform = canvas.gameObject.GetComponent<RectTransform>();

            // Project world position to screen coordinates.
            var worldScreenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, rect.transform.position);

            // Map UI rect dimensions to pixel space.
            var rectWidth = rect.rect.width * canvas.scaleFactor;
            var rectHeight = rect.rect.height * canvas.scaleFactor;

            // Convert.ToInt32 rounds to the nearest whole number, with ties going to even: a width
            // of 200.5 becomes 200 and 201.5 becomes 202.
            var renderTextureWidth = Convert.ToInt32(rectWidth);
            var renderTextureHeight = Convert.ToInt32(rectHeight);

            // Treats the projected transform position as the rect's center, so the left edge is
            // the center minus half the width. For example, center x 500 and width 200 give 400.
            // Integer division drops the odd pixel of an odd width.
            var startX = (int)worldScreenPoint.x - renderTextureWidth / 2;

            // Screen points count upward from the bottom, so this flips the center into a
            // top-origin y and subtracts half the height. For example, screen height 1000, center
            // y 700 and height 200 give 1000 − 100 − 700 = 200.
            var startY = Convert.ToInt32(Screen.height - (renderTextureHeight / 2) - worldScreenPoint.y);

            // Adjust for metal/openGL API direction.
            if (SystemInfo.graphicsDeviceVersion.Contains("Metal") ||
                SystemInfo.graphicsDeviceVersion.Contains("OpenGL"))
            {
                // On Metal or OpenGL the bottom-up value is used directly: with the same numbers,
                // 700 − 100 = 600.
                startY = (int)(worldScreenPoint.y - renderTextureHeight / 2);
            }

            var debugOutput = new StringBuilder("ScreenRectDims");
            debugOutput.Append($"\ncanvas size {(int)mainTransform.rect.width} {(int)mainTransform.rect.height}");
            debugOutput.Append($"\nrect size {(int)rect.rect.width} {(int)rect.rect.height}");
            debugOutput.Append($"\n---------------------");
            debugOutput.Append($"\ncanvas scale{canvas.scaleFactor}");
            debugOutput.Append($"\nPixel Screen Size {Screen.width} {Screen.height}");
            debugOutput.Append($"\nrect worldScreenPoint {worldScreenPoint}");
            debugOutput.Append($"\nscaledTextDim {renderTextureWidth} {renderTextureHeight}");
            debugOutput.Append($"\nscaled Start {startX} {startY}");

            Debug.Log(debugOutput);

            // Copy pixels from the render texture into a Texture2D.
            var targetTexture = new Texture2D(renderTextureWidth, renderTextureHeight, TextureFormat.ARGB32, false);

            // Reads the computed area from the camera render made active above into the
            // bottom-left of the new texture.
            targetTexture.ReadPixels(new Rect(startX, startY, renderTextureWidth, renderTextureHeight), 0, 0);
            targetTexture.Apply();

            Camera.main.targetTexture = null;
            RenderTexture.active = null;

            // The temporary texture is destroyed after the read, so the callback receives only the
            // copied Texture2D. The callback runs last, after the camera target and the active
            // texture have been reset.
            UnityEngine.Object.Destroy(renderTexture);

            callback(targetTexture);
        }
    }
}
