/*
 * Draws a draggable IMGUI debug window for checking localization. ShowLangWindow adds a
 * LocalizationSpy to every canvas, creates one LocalizationSpyUi if none exists and turns the
 * window on. OnGUI then draws it each frame, scaled from a 1280x720 design size to the screen. The
 * window shows the static scan fields that LocalizationSpy fills and can list the term in every
 * language. It can also make texts raycastable, share a screenshot with the scan details, and
 * start or stop a coroutine that steps through all languages. That coroutine runs on the instance
 * kept in _routineRunner.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using System;
using Assets.Scripts.UI.Marketing;


namespace Assets.Scripts.Testing.UI
{
    public class LocalizationSpyUi : MonoBehaviour
    {

        private GUIStyle myStyle = new GUIStyle();

        public float DesignWidth = 1280;
        public float DesignHeight = 720;

        public static bool showSpyWindow = false;

        /// <summary>
        /// Whole-number factor taken from the device resolution width and used to size the window.
        /// </summary>
        private static int _sizeScale = 1;

        private static LocalizationSpyUi _routineRunner;


        /// <summary>
        /// Static so the position survives across instances; OnGUI stores the dragged rectangle
        /// back each frame.
        /// </summary>
        private static Rect windowRect = new Rect(20, 20, 200, 260);

        private static bool _enableRay = false;
        private static bool _showAllTranslates = false;

        public GUISkin customSkin;

        /// <summary>
        /// Doubles as the run flag: LanguageCycle keeps looping only while this is non-null.
        /// </summary>
        public static Coroutine LanguageCycleRoutine;

        public void Start()
        {
            _routineRunner = this;

            // Integer division, kept at least 1 for screens narrower than 800 pixels; 1920 gives 2.
            _sizeScale = Mathf.Max(1, Screen.currentResolution.width / 800);
            // The height set here is overwritten in OnGUI, which sets it to 260 or 580 each frame.
            windowRect = new Rect(20 * _sizeScale, 20 * _sizeScale, 200 * _sizeScale, 240);
            myStyle = new GUIStyle();

            myStyle.fontSize = 20;
        }

        public static void ShowLangWindow()
        {
            // Lets touches produce mouse events, which the IMGUI buttons react to.
            Input.simulateMouseWithTouches = true;

            AddSpyToCanvasesWhereNeeded();
            // Keeps a single UI instance; the new component's Start, run before its first update,
            // sets _routineRunner.
            var exists = FindObjectOfType<LocalizationSpyUi>();
            if (exists == null)
            {
                var securitySpyUi = new GameObject { name = "Localization Ui Spy" };
                securitySpyUi.AddComponent<LocalizationSpyUi>();
            }


            showSpyWindow = true;
        }

        public static void AddSpyToCanvasesWhereNeeded()
        {
            var allCanvases = FindObjectsOfType<Canvas>();
            foreach (var canvas in allCanvases)
            {
                var localizationSpy = canvas.GetComponent<LocalizationSpy>();
                if (localizationSpy == null)
                {
                    canvas.gameObject.AddComponent<LocalizationSpy>();
                }
            }
        }

        /// <summary>
        /// Ignores the call while a cycle is running. It needs _routineRunner, which is set only in
        /// Start.
        /// </summary>
        public static void StartLanguageCycle(int seconds = 3)
        {
            Debug.Log("Start Language Cycle");
            if (LanguageCycleRoutine != null)
            {
                return;
            }

            LanguageCycleRoutine = _routineRunner.StartCoroutine(LanguageCycle(seconds));
        }

        /// <summary>
        /// Stops the running coroutine and clears the field so a new cycle can be started.
        /// </summary>
        public static void StopLanguageCycle()
        {
            Debug.Log("Stop Language Cycle");
            if (LanguageCycleRoutine != null && _routineRunner != null)
            {
                _routineRunner.StopCoroutine(LanguageCycleRoutine);
            }
            LanguageCycleRoutine = null;
        }

        private static IEnumerator LanguageCycle(int seconds)
        {
            var languageList = LocalizationManager.GetAllLanguages();
            var languageCount = languageList.Count;


            int currentIndex = 0;

            // StartCoroutine runs up to this first yield before returning, so LanguageCycleRoutine
            // has been assigned by the time the loop test runs.
            yield return new WaitForSeconds(seconds);

            // With 3 languages the order is 0, 1, 2, 0 and so on. There is one change every
            // seconds, and the first comes after one initial wait.
            while (LanguageCycleRoutine != null)
            {
                if (currentIndex >= languageCount)
                {
                    currentIndex = 0;
                }

                Settings.DisplayLanguage = languageList[currentIndex];

                yield return new WaitForSeconds(seconds);
                currentIndex++;
            }

            LanguageCycleRoutine = null;
        }

        /// <summary>
        /// Does nothing until a scan has set scanObject. The subject uses a path of up to 50
        /// levels, and the title adds the term and local time.
        /// </summary>
        private static void ScreenShot()
        {
            if (LocalizationSpy.scanObject == null)
            {
                return;
            }

            var path = ScreenShotter.TakePicture();
            var subject = "\r\nTerm: " + LocalizationSpy.scanTerm + "\r\nUI: " + LocalizationSpy.GetNamePath(LocalizationSpy.scanObject, 50) + "\r\nEnglish: " + LocalizationSpy.scanEnglish + "\r\nLocalized: " + LocalizationSpy.scanLocalized;

            NativeShare nativeShare = new NativeShare();
            nativeShare.AddFile(path);
            nativeShare.SetSubject(subject);
            nativeShare.SetTitle($"Localization {LocalizationSpy.scanTerm} {DateTime.Now}");
            nativeShare.Share();
        }


        void OnGUI()
        {
            if (!showSpyWindow) {
                return;
            }

            // Taller when every language's translation is listed.
            windowRect.height = _showAllTranslates ? 580 :  260;

            // Scale from design size to screen: at 1920x1080 both rx and ry are 1.5, so windowRect
            // is measured in 1280x720 units.
            float rx = Screen.width / DesignWidth;
            float ry = Screen.height / DesignHeight;

            GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1));
            var col = Color.black;
            col.a = 1;
            GUI.backgroundColor = col;

            windowRect = GUI.Window(0, windowRect, DoMyWindow, "Localization Spy");

        }


        /// <summary>
        /// Window contents, run inside GUI.Window. Each BeginHorizontal must be closed before the
        /// next layout group starts.
        /// </summary>
        static void DoMyWindow(int windowID)
        {

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Enable Raycast"))
            {
                RecursiveTextSpiesOn();
            }

            if (GUILayout.Button("Screen Shot"))
            {
                ScreenShot();
            }

          

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            var status = LanguageCycleRoutine == null ? "OFF" : "ON";
            GUILayout.Label("Cycle[" + status +"] [" + LocalizationManager.CurrentLanguage + "]" );

            if (LanguageCycleRoutine == null)
            {
                if (GUILayout.Button("Start"))
                {
                    StartLanguageCycle();
                }
            }
            else
            {
                if (GUILayout.Button("Stop"))
                {
                    StopLanguageCycle();
                }
            }

            GUILayout.EndHorizontal();

            GUILayout.Label("--------"  );
            LayoutLine("Language", LocalizationSpy.scanLanguage);
            LayoutLine("Ui", LocalizationSpy.scanUiElement);
            LayoutLine("Term", LocalizationSpy.scanTerm);
            LayoutLine("English", LocalizationSpy.scanEnglish);
            LayoutLine("Localized", LocalizationSpy.scanLocalized);

            if (GUILayout.Button((_showAllTranslates ? "Hide" : "Show") + " All Localized")) {
                _showAllTranslates = !_showAllTranslates;
            }

            // Lists scanTerm in each language, reading the language list again each frame.
            var languages = LocalizationManager.GetAllLanguages();
            if (_showAllTranslates) {
                foreach(var language in languages) {
                    LayoutLine(language, LocalizationManager.GetTranslation(LocalizationSpy.scanTerm, true, 0, true, false, null, language));
                }
            }

            // Only the top 20 units across the full width act as the drag handle, so clicks on the
            // buttons below still reach them.
            GUI.DragWindow(new Rect(0, 0, 10000, 20));
        }

        private static void RecursiveTextSpiesOn()
        {
            AddSpyToCanvasesWhereNeeded();
            // Destroyed spies compare equal to null in Unity and are skipped.
            foreach (var spy in LocalizationSpy.Spies) {
                if (spy == null) {
                    continue;
                }
                LocalizationSpy.RecursiveTextOnOMG(spy.transform, true);
            }

            _enableRay = true;
        }


        private static void LayoutLine(string label, string value)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label + ": " + value);
            GUILayout.EndHorizontal();
        }

    }
}
