/*
 * Tests the what's-new link against engine and app state held in statics. Each test resets that
 * state, gets its own temporary data root and version 1.0.0, and records every log message.
 * Assertions then search the recorded messages for text the app printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuabeRix.App.SWAppVersion;
using UnityEngine;
using Xunit;

// The engine stand-in, PlayerPrefs and the accounts live in static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    /// <summary>
    /// The app's own buttons and commands (version, what's new, settings, console commands).
    /// </summary>
    [Collection("Engine")]
    public partial class AppTests : IDisposable
    {
        readonly List<string> _log = new List<string>();

        public AppTests()
        {
            EngineLoop.Reset();
            EngineLoop.WireSerializedFields = true;
            // A new GUID per test keeps persisted data, such as the what's-new flag, from carrying
            // over into the next test.
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "appa-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.version = "1.0.0";
            Application.logMessageReceivedThreaded += OnLog;
        }

        public void Dispose()
        {
            // The log event is static, so a handler left attached would keep adding to the log of
            // a finished test.
            Application.logMessageReceivedThreaded -= OnLog;
            EngineLoop.Reset();
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            // The lock is needed because threaded log callbacks can arrive off the test thread.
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
            // Changing the version makes the flag false again, so "looked at" holds only for the
            // version it was set under.
            Application.version = "1.1.0";
            Assert.False(SWCVersion.HasUserLookedAtWhatsNew);
        }
    }
}
