/*
 * Lets the user scale and rotate a loaded image with two sliders inside a window frame, then
 * capture a screen rectangle as a Texture2D. LoadImage turns a file into a sprite sized for the
 * parent canvas. The sliders change the transform of _imageTransformToScale. Capture runs a
 * coroutine that grabs _imageCaptureRect and passes the texture to a callback. The default
 * callback raises OnCapture and, if TestImage is set, previews the result there.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender;
using Assets.Scripts.UI.GUI.Mobile;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.DiveComputerWindow.Scripts.ImageByteFetcher
{
    public class ImageCropperTextureView : MonoBehaviour, IMobileWindow
    {
        [SerializeField] private GameObject _frame;

        //Nothing uses
        [SerializeField] private RenderTextureCapture _renderTextureCapture;

        [SerializeField] private Image imageToCapture;
        [SerializeField] private RectTransform _imageTransformToScale;
        [SerializeField] 
        [Tooltip("This is the rect that is used for area of capture")]
        private RectTransform _imageCaptureRect;

        [SerializeField] private Slider _scaleSlider;
        [SerializeField] private Slider _rotateSlider;
        [Space]
        [SerializeField] private Image TestImage;

        public Action<Texture2D> OnCapture;

        private Vector3 _scaleSize = Vector3.one;
        private Vector3 _rotVector3;

        private void Start()
        {
            // The sliders drive the transform directly; no other state tracks their values.
            _scaleSlider.onValueChanged.AddListener(ScaleChange);
            _rotateSlider.onValueChanged.AddListener(RotateChange);
            // The scale is reset to 1 at startup, whatever the slider starts at.
            ScaleChange(1f);
        }

        public void Open()
        {
            _frame.SetActive(true);
        }

        public void Close()
        {
            _frame.SetActive(false);
        }

        public bool IsOpen()
        {
            // activeInHierarchy is false while any parent is inactive, even if the frame itself is
            // active.
            return _frame.activeInHierarchy;
        }

        public void LoadImage(string filePath)
        {
            // Using the canvas reference pixels per unit keeps the sprite's size consistent with
            // the canvas scaling.
            var ppu = GetComponentInParent<Canvas>().referencePixelsPerUnit;

            var texture2D = SplashScreenHelper.LoadTexture(filePath);
            var sprite = Sprite.Create(texture2D, 
                new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0, 0), ppu);

            imageToCapture.sprite = sprite;
            imageToCapture.sprite.texture.Apply();
        }

        private void ScaleChange(float scale)
        {
            _scaleSize = Vector3.one * scale;
            _imageTransformToScale.localScale = _scaleSize;
        }

        private void RotateChange(float angle)
        {
            // Only the z angle is set, and any x or y rotation is cleared.
            _rotVector3 = Vector3.zero;
            _rotVector3.z = angle;
            _imageTransformToScale.localEulerAngles = _rotVector3;
        }

        public void Capture()
        {
            //We'll set the default for this setup
            Capture(RectScreenCaptureCallback);
        }

        public void Capture(Action<Texture2D> callback)
        {
            // StartCoroutine runs on this component, so the capture needs an active GameObject.
            StartCoroutine(RenderTextureCapture.StaticScreenRectCaptureTopLeftAnchored(GetComponentInParent<Canvas>(), _imageCaptureRect, callback));
        }

        private void RectScreenCaptureCallback(Texture2D texture)
        {
            // Subscribers get the texture before the optional preview is built.
            OnCapture?.Invoke(texture);

            if (TestImage == null)
            {
                return;
            }
            // No pixels-per-unit is given, so the preview sprite uses Unity's default of 100.
            var sprite = Sprite.Create(texture,
                new Rect(0, 0, texture.width, texture.height), Vector2.zero);

            TestImage.sprite = sprite;
            TestImage.sprite.texture.Apply();
        }
    }
}
