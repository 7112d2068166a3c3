/*
 * Opens the release-notes page for a version and records that version as examined.
 */
using System;
using UnityEngine;


namespace QuabeRix.App.SWAppVersion
{
    public class WhatsNewLink : MonoBehaviour
    {
        [SerializeField]
        private Assets.Scripts.Build.BuildSettingsSO _buildSettings;

        public void OpenLink()
        {
            // Uses the build settings' version, so HasUserLookedAtWhatsNew turns true only if it
            // equals Application.version.
            OpenLink(_buildSettings.Version);
        }

        public static void OpenLinkCurrentVersion()
        {
            OpenLink(Application.version);
        }


        public static void OpenLink(string version)
        {
            Application.OpenURL($"https://downloads.example/swc_release_notes/index.html?version={version}");
            // The version is recorded right after the open request, whether or not the page loads.
            SWCVersion.LastUserInfoExaminedVersion = version;
        }
    }
}
