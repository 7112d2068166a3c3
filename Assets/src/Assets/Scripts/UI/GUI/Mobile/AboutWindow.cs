/*
 * Drives an about screen. Initialize wires the back and contact buttons and writes the app version
 * into a text field. Open and Close toggle the Frame object, or this component's own game object
 * when Frame is unset. The back button opens the window passed to Initialize before closing this
 * one. Opening a link first checks connectivity and, when offline, shows a localized alert instead
 * of leaving the app.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utility;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class AboutWindow : MonoBehaviour, IMobileWindow
    {
        public GameObject Frame;

        public Button BackButton;
        private IMobileWindow _backButtonTargetWindow;

        public Text VersionText;

        public Button ContactUsButton;

        public void Initialize(IMobileWindow backButtonTargetWindow)
        {
            _backButtonTargetWindow = backButtonTargetWindow;
            BackButton.onClick.AddListener(BackButtonClicked);

            ContactUsButton.onClick.AddListener(() => OpenURL("https://www.divecomputer-vendor.example/pages/contact/"));

            VersionText.text = "Version: " + Application.version;
        }

        public void Open()
        {
            // With no Frame assigned, the whole component object is shown instead; the
            // null-conditional call below then does nothing.
            if (Frame == null) { gameObject.SetActive(true); }

            Frame?.SetActive(true);
        }

        public void Close()
        {
            if (Frame == null) { gameObject.SetActive(false); }
            
            Frame?.SetActive(false);
        }

        public bool IsOpen()
        {
            // Reads visibility from whichever object Open and Close toggle, so it stays consistent
            // with them.
            return Frame != null ? Frame.activeInHierarchy : gameObject.activeInHierarchy;
        }

        private void BackButtonClicked()
        {
            // The target opens before this window closes; Initialize must have run, or the stored
            // target is null.
            _backButtonTargetWindow.Open();
            Close();
        }

        private void OpenURL(string url)
        {
            if (!InternetVerifier.IsInternetOn())
            {
                MaterialUI.DialogManager.ShowAlert(string.Format(I2.Loc.ScriptLocalization.profile.f_about_window_open_url_you_need_0, url), I2.Loc.ScriptLocalization.profile.no_network_detected);
                return;
            }
            Application.OpenURL(url);
        }
    }
}
