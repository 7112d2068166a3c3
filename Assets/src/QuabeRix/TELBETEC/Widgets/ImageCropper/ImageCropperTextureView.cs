/*
 * A cropping window. The user loads an image, then two sliders set the scale and Z rotation of
 * _imageTransformToScale. Capture passes the sprite, capture size, transform, scale and rotation
 * to an ImageCaptureFrame, whose callback hands the Texture2D to OnCapture. Show loads or reuses
 * the frame through a FrameController, opens it, and wires the ImageCaptureFrame and the close
 * action. Open and Close toggle _frame, and Close also raises OnCloseAction.
 */
using System;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.UI.GUI.Mobile;
using LitMotion.Extensions;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using QuabeRix.TELBETEC.Frames;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Widgets.ImageCropper
{
    public class ImageCropperTextureView : MonoBehaviour, IMobileWindow
    {
        /// <summary>
        /// Starts at 320×240, is replaced by SetResolutionCapture, and is passed to the capture
        /// frame as ints.
        /// </summary>
        private Vector2 CaptureSize = new Vector2(320, 240);
        [SerializeField] private GameObject _frame;
        
        [SerializeField] private Image imageToCapture;

        [SerializeField] private RectTransform _imageTransformToScale;
        [SerializeField, Tooltip("This is the rect that is used for area of capture")] 
        private RectTransform _imageCaptureRect;
        
        [SerializeField] private Slider _scaleSlider;
        [SerializeField] private Slider _rotateSlider;
        private Vector3 _scaleSize = Vector3.one;
        
        [Space]
        [SerializeField] private Image TestImage;

        private Sprite _sprite;
        
        public Action<Texture2D> OnCapture;
        public Action OnCloseAction;
        
        public QuabeRix.Modules.ImageCapture.ImageCaptureFrame ImageCaptureFrame;

        private void Start()
        {
            _scaleSlider.onValueChanged.AddListener(ScaleChange);
            _rotateSlider.onValueChanged.AddListener(RotateChange);
            // Scale is forced to 1 whatever the slider shows, so the transform and _scaleSize
            // agree until the slider moves.
            ScaleChange(1);
        }
        
        public void Open()
        {
            _frame.SetActive(true);
        }

        public void Close()
        {
            _frame.SetActive(false);
            OnCloseAction?.Invoke();
        }
        
        public bool IsOpen()
        {
            return _frame.activeInHierarchy;
        }

        public void SetResolutionCapture(int width, int height)
        {
            CaptureSize.x = width;
            CaptureSize.y = height;
            
            // Example: a rect 650 wide with a 320×240 capture gives width 600, ratio 1.875 and
            // height 450, keeping the capture's aspect ratio.
            float parentWidth = _imageCaptureRect.rect.width-50;
            float ratio = parentWidth / CaptureSize.x;
            float newHeight = CaptureSize.y * ratio;
            _imageCaptureRect.sizeDelta = new Vector2(parentWidth, newHeight);
        }
        
        public void OnLoadImageClicked()
        {
            // The chosen path comes back into LoadImage(string).
            CalraTo.FileUtil.RequestFileBrowserPathImage(LoadImage);
        }

        private async void LoadImage(string filePath)
        {
            await new WaitForUpdate();
            var canvasParent = GetComponentInParent<Canvas>();
            var ppu = canvasParent.referencePixelsPerUnit;
            var texture = SplashScreenHelper.LoadTexture(filePath);
            // The sprite covers the whole texture, with its pivot at the bottom-left. Pixels per
            // unit come from the parent canvas's reference value.
            _sprite = Sprite.Create(texture, 
                new Rect(0.0f, 0.0f, (float)texture.width, (float)texture.height), 
                new Vector2(0.0f, 0.0f),
                ppu);
            _sprite.texture.Apply();
            imageToCapture.sprite = _sprite;
        }

        public static void LoadImage(byte[] bytes, Image applyImageTo)
        {
            // Falls back to 100 pixels per unit when the image is not under a canvas.
            var ppu = applyImageTo.canvas?.referencePixelsPerUnit  ?? 100;
            Sprite sprite = GetSpriteFromBytes(bytes, ppu);
            applyImageTo.sprite = sprite;
        }
        
        public static Sprite GetSpriteFromBytes(byte[] bytes, float pixelsPerUnit)
        {
            // This 2×2 size is only a start; LoadImage resizes the texture to the decoded image.
            // On failure the method returns null, and LoadImage(bytes) then clears the sprite.
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(bytes))
            {
                Debug.LogError("Failed to convert bytes to texture");
                return null;
            }

            var sprSprite = Sprite.Create(texture, 
                new Rect(0.0f, 0.0f, (float)texture.width, (float)texture.height), 
                new Vector2(0.0f, 0.0f), 
                pixelsPerUnit);
            sprSprite.texture.Apply();
            return sprSprite;
        }


        private void ScaleChange(float scale)
        {
            // The scale is uniform; Capture passes only _scaleSize.x on.
            _scaleSize = Vector3.one * scale;
            _imageTransformToScale.localScale = _scaleSize;
        }

        private Vector3 _rotVector3;
        private void RotateChange(float angle)
        {
            // Rebuilt from zero each time, so only Z comes from the slider; Capture reads
            // _rotVector3.z.
            _rotVector3 = Vector3.zero;
            _rotVector3.z = angle;
            _imageTransformToScale.localEulerAngles = _rotVector3;
        }

        public void Capture()
        {
            // Without a frame from Show, the first active ImageCaptureFrame in the scene is used.
            if (this.ImageCaptureFrame == null)
                this.ImageCaptureFrame = FindObjectOfType<Modules.ImageCapture.ImageCaptureFrame>();
            
            var imgSizeDelta = _imageCaptureRect.rect.size;
            // A loaded sprite takes priority; otherwise the Image's current sprite is used.
            this.ImageCaptureFrame.SetImage(_sprite ?? imageToCapture.sprite);
            this.ImageCaptureFrame.SetCapureSize((int) CaptureSize.x, (int)CaptureSize.y);
            this.ImageCaptureFrame.ShiftPosition(_imageTransformToScale);
            this.ImageCaptureFrame.SetScale(_scaleSize.x);
            this.ImageCaptureFrame.SetRotation(_rotVector3.z);
            // All settings are passed before Capture, and the result arrives in
            // RectScreenCaptureCallback.
            this.ImageCaptureFrame.Capture(RectScreenCaptureCallback);
        }
        
        private void RectScreenCaptureCallback(Texture2D texture)
        {
            // Subscribers get the texture first; the TestImage preview is optional and uses the
            // default 100 pixels per unit.
            OnCapture?.Invoke(texture);

            if (TestImage == null)
                return;
            var sprite = Sprite.Create(texture,
                new Rect(0.0f, 0.0f, (float)texture.width, (float)texture.height),
                Vector2.zero);
            TestImage.sprite = sprite;
            TestImage.sprite.texture.Apply();

        }

      public static ImageCropperTextureView Show(
            RectTransform parent, FrameController frameController)
        {
            string frameName = "FAB_Frame_Desktop_ImageCropper";
            frameController.GetOrLoad<ImageCropperTextureView>(frameName, out var frame,
                out var texture, parent);

            frameController.Open(frame);
            //Select the camera that is used to capture the image
            frameController.Get<Modules.ImageCapture.ImageCaptureFrame>(
                out var imageCaptureFrame, out var imageCapure);
            texture.ImageCaptureFrame = imageCapure;
            // Close on the cropper then also closes the controller's frame through OnCloseAction.
            texture.OnCloseAction = () => { frame.Close(); };
            
            return texture;
        }
    } 
}
