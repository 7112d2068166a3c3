/*
 * Turns render textures into CPU-side Texture2D or Sprite objects and captures a screen region
 * through a camera. There are two copy paths. Graphics.CopyTexture is a GPU copy that needs
 * matching sizes and compatible formats. ReadPixels reads from whichever render texture is active,
 * so every ReadPixels path sets RenderTexture.active first. CaptureTextureReadPixel and
 * ScreenRectCapture reset it to null afterwards. ToTexture2D reuses one static texture across all
 * calls and instances, while the other capture methods allocate a new texture on every call.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender
{
    public class RenderTextureCapture : MonoBehaviour
    {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private RectTransform _cropRect;
        private static Texture2D _tex;

        /// <summary>
        /// Copies the whole texture at its own size; the pivot Vector2.zero puts the sprite's
        /// origin at its bottom-left corner.
        /// </summary>
        public Sprite CaptureSprite(RenderTexture rt)
        {
            return Sprite.Create(CaptureTexture(rt, rt.width, rt.height),
                new Rect(0f, 0f, rt.width, rt.height), Vector2.zero);
        }
        /// <summary>
        /// Goes through ReadPixels, so width and height may be smaller than rt; for example 800x600
        /// from a 1024x768 texture reads only the 800x600 block starting at (0,0).
        /// </summary>
        public Sprite CaptureSprite(RenderTexture rt, int width, int height)
        {
            return Sprite.Create(CaptureTextureReadPixel(rt, width, height),
                new Rect(0f, 0f, width, height), Vector2.zero);
        }

        /// <summary>
        /// Capture a texture from renderTexture with width x height size.
        /// </summary>
        /// <param name="renderTexture"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        Texture2D CaptureTexture(RenderTexture renderTexture, int width, int height)
        {
            // The returned texture is not tracked or destroyed here; the caller owns it.
            Texture2D texture2D = new Texture2D(width, height, TextureFormat.ARGB32, false);
            Graphics.CopyTexture(renderTexture, texture2D);
            return texture2D;
        }
        
        /// <summary>
        /// Capture a texture from renderTexture with width x height size.
        /// </summary>
        /// <param name="renderTexture"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Texture2D CaptureTextureReadPixel(RenderTexture renderTexture, int width, int height)
        {
            // Non-positive sizes return null before anything is allocated or any render state is
            // touched.
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            
            Texture2D texture2D = new Texture2D(width, height, TextureFormat.ARGB32, false);
            // This changes the caller's render texture itself, and the setting stays in effect
            // after the method returns.
            renderTexture.antiAliasing = 1;
            RenderTexture.active = renderTexture;
            texture2D.ReadPixels(new Rect(0f, 0f, width, height), 0, 0, false);
            // Apply uploads the read pixels to the GPU so the texture can be drawn.
            texture2D.Apply(false);
            RenderTexture.active = null;
            return texture2D;
        }

        /// <summary>
        /// Copy RenderTexture to Texture2D without allocation.
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="targetTexture"></param>
        public void RenderTextureToTexture(RenderTexture rt, Texture2D targetTexture)
        {
            // Nothing is allocated here; targetTexture must already match rt in size and have a
            // compatible format for the GPU copy.
            Debug.Log($"TakeScreenShot w[{rt.width}] h[{rt.height}] ");
            Graphics.CopyTexture(rt, targetTexture);
        }
        
        /// <summary>
        /// Convert RenderTexture to Texture2D without allocation. 
        /// </summary>
        /// <param name="rTex"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Texture2D ToTexture2D(RenderTexture rTex, int width, int height)
        {
            // Non-positive sizes return null and leave the shared texture unchanged.
            if (width <= 0 || height <= 0)
            {
                return null;
            }

            // _tex is static and shared by every caller, so each call overwrites and returns the
            // same object, and a texture returned earlier changes on the next call. It is created
            // as RGB24, so no alpha is kept.
            if (_tex == null)
            {
                _tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            }
        
            // Only a size change reinitializes; repeated calls at the same size reuse the existing
            // texture.
            if (_tex.width != width || _tex.height != height)
            {
                _tex.Reinitialize(width, height);
            }
        
            // RenderTexture.active is left pointing at rTex after this method returns.
            RenderTexture.active = rTex;
            try
            {
                // The read rectangle is limited to both the source size and width and height; a
                // failed read is logged below instead of thrown.
                _tex.ReadPixels(new Rect(0, 0, Mathf.Min(width, rTex.width), Mathf.Min(height, rTex.height)), 0, 0);
                _tex.Apply();
            }
            catch (Exception ex)
            {
                Debug.LogError("ToTexture2D ReadPixels failed with " + ex.Message);
            }
        
            // After a failed read the shared texture is still returned, holding whatever it held
            // before.
            return _tex;
        }
        
        public static IEnumerator ScreenRectCapture(Camera capCamera, RectTransform rect, Action<Texture2D> callback)
        {
            // Waiting for the end of the frame lets that frame finish before the camera is
            // redirected and read; as an IEnumerator this runs only when started as a coroutine.
            yield return new WaitForEndOfFrame();
            //根据指导尺寸设置 截屏尺寸
            int CapWidth = (int)rect.rect.width;
            int CapHeight = (int)rect.rect.height;
            //创建一个RenderTexture对象
            RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
            //临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
            capCamera.targetTexture = rt;
            capCamera.Render();
            //激活这个rt, 并从中中读取像素。
            RenderTexture.active = rt;
            // The rect's pivot position is converted to screen pixels, and the x and y below treat
            // that point as the rect's centre.
            Vector2 ScreenshotPoint = RectTransformUtility.WorldToScreenPoint(capCamera, rect.position);
            float ox = ScreenshotPoint.x;
            float oy = ScreenshotPoint.y;
            // For a 400x300 rect at screen point (540, 1000) on a 1920-high screen: x = 540 - 200
            // = 340, and y = 1920 - 150 - 1000 = 770 in the default branch, or 1000 - 150 = 850
            // under Metal or OpenGL; the integer halving drops half a pixel for odd sizes.
            int x = (int)ox - CapWidth / 2;
            int y = Convert.ToInt32(Screen.height - CapHeight / 2 - oy);
            // Only device version strings containing Metal or OpenGL use the unmirrored formula;
            // every other graphics API keeps the one above.
            if (SystemInfo.graphicsDeviceVersion.Contains("Metal") || SystemInfo.graphicsDeviceVersion.Contains("OpenGL"))
            {
                y = (int)(oy - CapHeight / 2);
            }
            Texture2D tex = new Texture2D(CapWidth, CapHeight, TextureFormat.ARGB32, false);
            tex.ReadPixels(new Rect(x, y, CapWidth, CapHeight), 0, 0);
            tex.Apply();
            //重置相关参数，以使用camera继续在屏幕上显示
            capCamera.targetTexture = null;
            RenderTexture.active = null;
            // Only the temporary render texture is destroyed; the captured Texture2D handed to
            // callback is not, so the callback owns it.
            GameObject.Destroy(rt);
            callback(tex);
        }
    }
}
