/*
 * Handles the More screen. Awake binds the settings button, which opens the deferred settings
 * frame passed to Initialize and logs the More window to analytics, so Initialize must run before
 * the first click. ExportLogs is static and stands alone: it gathers all in-game console logs,
 * encrypts them, overwrites one file under the persistent data path and hands that file to the
 * native share sheet.
 */
using QuabeRix.TELBETEC.Frames;
using UnityEngine;
using UnityEngine.UI;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using System.IO;
using Assets.Scripts.Utility;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class MoreWindowController : MonoBehaviour
    {
        [Header("Buttons")]
        public Button SettingsButton;

        private DeferredFrame _settingsWindow;
        
        public void Awake()
        {
            SettingsButton.onClick.AddListener(OnSettingsButtonClicked);
        }

        public void Initialize(DeferredFrame settingsWindow)
        {
            _settingsWindow = settingsWindow;
        }

        public static void ExportLogs()
        {
            var logsText = IngameDebugConsole.DebugLogManager.Instance.GetAllLogs();
            logsText = SimpleEncryption.Encrypt(logsText);
            // The write replaces any earlier export; the same path is then attached to the share.
            File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + "DebugLog.txt", logsText);

            var share = new NativeShare();
            share.AddFile(Application.persistentDataPath + Path.DirectorySeparatorChar + "DebugLog.txt");
            share.SetSubject("Debugging Log");
            share.SetTitle("Pick an app to share with.");
            share.Share();
        }

        private void OnSettingsButtonClicked()
        {
            _settingsWindow.Open();
            AppBehaviourAnalyticsTracker.TrackActiveWindow(TrackableWindows.More);
        }
    }
}
