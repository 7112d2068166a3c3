using System;
using QuabeRix.TELBETEC.Frames;
using UnityEngine;

namespace QuabeRix.Modules.ImageCapture
{
    /// <summary>
    /// Renders the part of an image that the cropper's capture window shows: the image is moved,
    /// scaled and rotated about the window's centre as the cropper shows it, then read out at the
    /// capture size.
    /// </summary>
    public class ImageCaptureFrame : MonoBehaviour
    {
        private const string FramePath = "FAB_Frame_ImageCapture";

        private Sprite _image;
        private int _width = 320;
        private int _height = 240;
        private Vector2 _shift = Vector2.zero;
        private float _scale = 1f;
        private float _rotationDegrees;

        /// <summary>
        /// Instantiates the capture frame once at startup; the cropper finds it later.
        /// </summary>
        public static ImageCaptureFrame Load()
        {
            FrameInstantiator.TryLoad<ImageCaptureFrame>(FramePath, out _, out var controller);
            return controller;
        }

        public void SetImage(Sprite image)
        {
            _image = image;
        }

        public void SetCapureSize(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public void ShiftPosition(Transform imageTransform)
        {
            _shift = new Vector2(imageTransform.localPosition.x, imageTransform.localPosition.y);
        }

        public void SetScale(float scale)
        {
            _scale = scale;
        }

        public void SetRotation(float degrees)
        {
            _rotationDegrees = degrees;
        }

        /// <summary>
        /// Pixels of the window that the image does not cover stay transparent.
        /// </summary>
        public void Capture(Action<Texture2D> onCaptured)
        {
            var result = new Texture2D(_width, _height);
            var source = _image != null ? _image.texture : null;
            var radians = -_rotationDegrees * Mathf.Deg2Rad;
            var cos = Mathf.Cos(radians);
            var sin = Mathf.Sin(radians);
            for (int y = 0; y < _height; y++)
            {
                for (int x = 0; x < _width; x++)
                {
                    var colour = new Color(0f, 0f, 0f, 0f);
                    if (source != null && _scale != 0f)
                    {
                        // Window pixel back to image pixel: undo the shift, the rotation, then the scale.
                        var px = x - _width / 2f - _shift.x;
                        var py = y - _height / 2f - _shift.y;
                        var ix = (px * cos - py * sin) / _scale + source.width / 2f;
                        var iy = (px * sin + py * cos) / _scale + source.height / 2f;
                        if (ix >= 0 && iy >= 0 && ix < source.width && iy < source.height)
                        {
                            colour = source.GetPixelBilinear(ix / source.width, iy / source.height);
                        }
                    }

                    result.SetPixel(x, y, colour);
                }
            }

            result.Apply();
            onCaptured?.Invoke(result);
        }
    }
}
