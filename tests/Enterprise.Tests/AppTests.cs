using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MaterialUI;
using QuabeRix.App.CloudUpdate;
using QuabeRix.App.SWAppVersion;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in, PlayerPrefs and the accounts live in static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    /// <summary>
    /// Part A: the app's own buttons and commands (version, what's new, cloud update, settings, console commands).
    /// </summary>
    [Collection("Engine")]
    public partial class AppTests : IDisposable
    {
        readonly List<string> _log = new List<string>();

        public AppTests()
        {
            EngineLoop.Reset();
            EngineLoop.WireSerializedFields = true;
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "appa-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.version = "1.0.0";
            Application.logMessageReceivedThreaded += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceivedThreaded -= OnLog;
            EngineLoop.Reset();
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (_log) _log.Add(condition);
        }

        bool Logged(string text)
        {
            lock (_log) return _log.Exists(l => l.Contains(text));
        }

        [Fact]
        public void WhatsNew_OpensTheReleaseNotesOfThisVersionAndMarksThemSeen()
        {
            Assert.False(SWCVersion.HasUserLookedAtWhatsNew);

            WhatsNewLink.OpenLinkCurrentVersion();

            Assert.True(Logged("swc_release_notes/index.html?version=1.0.0"));
            Assert.True(SWCVersion.HasUserLookedAtWhatsNew);
            Application.version = "1.1.0";
            Assert.False(SWCVersion.HasUserLookedAtWhatsNew);
        }

        [Fact]
        public void CloudUpdateButton_OffersTheNewerReleaseFromTheUpdateServer()
        {
            // the cloud (SWC_CLOUD_URL) serves the latest release's description from its data folder
            var folder = Path.Combine(Application.DataRoot, "cloud");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "latest.json"), "{\"Version\":\"2.0.0\",\"Description\":\"Faster downloads\"," +
                                                  "\"InstallerPath\":\"http://127.0.0.1/setup.exe\",\"ReleaseNotesURI\":\"http://127.0.0.1/notes\"}");
            using var server = new CloudServer.LocalCloudServer(folder);
            server.Start();
            Assets.Scripts.Communication.Cloud.CloudEndpoints.BaseUrl = server.BaseUrl;
            new GameObject("CloudUpdateManager").AddComponent<CloudUpdateManager>();
            // The About panel's own buttons: contact us opens only the contact page, the update button runs only the check.
            Application.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            var about = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("FAB_Frame_Desktop_Overlay_About"));
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

            about.transform.Find("ContactUs").GetComponent<Button>().onClick.Invoke();
            about.transform.Find("CloudUpdate").GetComponent<Button>().onClick.Invoke();
            DialogAlert alert = null;
            for (int i = 0; i < 500 && alert == null; i++)
            {
                EngineLoop.RunFrame();
                alert = UnityEngine.Object.FindObjectOfType<DialogAlert>();
                if (alert == null) Thread.Sleep(10);
            }
            // A second check, had the contact button started one, answers meanwhile.
            for (int i = 0; i < 50; i++) { EngineLoop.RunFrame(); Thread.Sleep(10); }
            Assets.Scripts.Communication.Cloud.CloudEndpoints.BaseUrl = null;

            Assert.NotNull(alert);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<DialogAlert>());
            lock (_log) Assert.Single(_log, l => l.StartsWith("Application.OpenURL") && l.Contains("contact/?additional-information="));
            Assert.Equal("Faster downloads", alert.bodyText.text);
            alert.buttonSection.affirmativeButton.buttonObject.onClick.Invoke();
            Assert.True(Logged("Application.OpenURL: http://127.0.0.1/setup.exe"));
        }
    }
}
