/*
 * Captures a composite screenshot by rendering the background, scene and overlay cameras in turn
 * into one RenderTexture and saving the result as a PNG. A capture starts from the key chord in
 * Update, from the OnGUI button that appears once ShowUi has been called, or directly through
 * TakePicture. The key chord and the button only set the static TakePic flag, which Update polls
 * every frame and TakeScreenshot clears. SetupScreenShotterAsRequired attaches this component to
 * the scene camera, with a screen-sized render texture, when it is not already there.
 */
using System;
using System.IO;
using CalraTo;
using UnityEngine;

namespace Assets.Scripts.UI.Marketing
{
    public class ScreenShotter : MonoBehaviour {
        public RenderTexture renderTexture;
        public string TargetPath;
        /// <summary>
        /// The flag is static and shared by every instance, so any instance's Update performs the
        /// pending capture.
        /// </summary>
        public static bool TakePic = false;
        static Rect windowRect;

        static bool _showUI;
        public string writePath {
            get {
                return Application.persistentDataPath;
            }
        }

        void Update()
        {
            // Fires on the frame S goes down while Left Shift is held together with Left Alt or
            // Left Command. Both combinations set the same flag and give the same capture.
            bool TakeOptiTransparentPic = Input.GetKeyDown(KeyCode.S) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftShift);
            bool TakeOptiOpaquePic = Input.GetKeyDown(KeyCode.S) && Input.GetKey(KeyCode.LeftCommand) && Input.GetKey(KeyCode.LeftShift);
            
            if (TakeOptiTransparentPic || TakeOptiOpaquePic)
            {
                TakePic = true;
            }

            if (TakePic)
            {
                TakeScreenshot();
            }

        }

        public string TakeScreenshot()
        {
            var cameras = GameObject.FindObjectOfType<CameraStack>();
            var backgroundCam = UnityEngine.GameObject.Find("BackgroundCamera").GetComponent<Camera>();
            var scene = cameras.GetSceneCamera();
            var ui = cameras.GetOverlayCamera();
            
            Debug.Log("Taking Screen Shot");
            
            // The current active RenderTexture is saved so it can be restored after the capture.
            var related = RenderTexture.active;
            // ReadPixels copies from the active RenderTexture, so ours must be active before the
            // read below.
            RenderTexture.active = renderTexture;
            // The cameras render back to front, background then scene then UI, each drawing over
            // the previous one in the shared texture.
            backgroundCam.targetTexture = renderTexture;
            backgroundCam.Render();
            scene.targetTexture = renderTexture;
            scene.Render();
            ui.targetTexture = renderTexture;
            ui.Render();

            // RGB24 has no alpha channel, so the saved PNG is opaque.
            var image = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
            image.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            image.Apply();
            
            var path = !string.IsNullOrEmpty(TargetPath) ? TargetPath : writePath;
            // For a 1920x1080 texture the name reads screenshot_<name>_1920x1080_<timestamp>.png,
            // where the timestamp keeps repeated captures from overwriting each other.
            var fullPath = Path.Combine(path, string.Format("screenshot_{0}_{1}x{2}_{3}.png", renderTexture.name, renderTexture.width, renderTexture.height, DateTime.Now.ToLocalUnixTimeStamp()));
            
            // A write failure is logged instead of thrown. Cleanup still runs and fullPath is
            // still returned.
            try {
                File.WriteAllBytes(fullPath, image.EncodeToPNG());
                Debug.Log("Screenshot saved at " + path);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Error Saving Screen shot Path [{0}]\n{1}",path, e));
            }
            
            // Restoring the previous active texture and clearing the camera targets returns
            // rendering to the screen.
            RenderTexture.active = related;
            backgroundCam.targetTexture = null;
            scene.targetTexture = null;
            ui.targetTexture = null;
            TakePic = false;
            return fullPath;
        }

        public static void ShowUi()
        {
            SetupScreenShotterAsRequired();
            _showUI = true;
        }

        #region UI

        private static ScreenShotter SetupScreenShotterAsRequired()
        {
            var cameraMonobehaviour = UnityEngine.Object.FindObjectOfType<CameraStack>();
            var sceneCamera = cameraMonobehaviour.GetSceneCamera();
            var cameraObject = sceneCamera.gameObject;
            var screenshotter = cameraObject.GetComponent<ScreenShotter>();
            
            // An existing component is reused, so repeated calls don't stack components on the
            // camera.
            if (screenshotter != null)
                return screenshotter;

            screenshotter = cameraObject.AddComponent<ScreenShotter>();
            // The texture takes the screen size at the moment it is created. A later window resize
            // does not change it.
            screenshotter.renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            
            
            var folderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "/ShearwaterScreenShots";

            
            // The Pictures subfolder is created only if it is missing.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            return screenshotter;
        }

        public void OnGUI()
        {
            if (!_showUI) return;
            // The button is hidden while a capture is pending.
            if (TakePic) return;
            RenderWindow();
        }
        
        static void RenderWindow()
        {
            if (GUILayout.Button("Take Picture"))
            {
                TakePic = true;
            }
        }
        #endregion
        
        /// <summary>
        /// Captures immediately, without going through the flag, and returns the path that was
        /// written.
        /// </summary>
        public static string TakePicture()
        {
            return SetupScreenShotterAsRequired().TakeScreenshot();
        }
    }
}
