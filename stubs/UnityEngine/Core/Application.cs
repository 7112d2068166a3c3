// Stand-in for the Unity engine: Application (paths under a settable data root, platform, quitting, log events).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string _root = Path.Combine(Path.GetTempPath(), "UnityStandIn");
        static string _streamingAssets;

        /// <summary>The folder under which persistentDataPath, dataPath, streamingAssetsPath and temporaryCachePath lie (host setting).</summary>
        public static string DataRoot
        {
            get => _root;
            set { _root = Path.GetFullPath(value); PlayerPrefs.Reload(); }
        }
        /// <summary>Host setting: points streamingAssetsPath at a folder of shipped data (default dataPath/StreamingAssets).</summary>
        public static string StreamingAssetsRoot { get => _streamingAssets; set => _streamingAssets = value == null ? null : Path.GetFullPath(value); }

        /// <summary>Host setting: the folder Resources.Load reads (default dataPath/Resources).</summary>
        public static string ResourcesRoot { get => _resources ?? Path.Combine(dataPath, "Resources"); set => _resources = value == null ? null : Path.GetFullPath(value); }
        static string _resources;

        static string Dir(string path) { Directory.CreateDirectory(path); return path; }
        public static string persistentDataPath => Dir(Path.Combine(_root, "persistent"));
        public static string dataPath => Dir(Path.Combine(_root, "Data"));
        public static string streamingAssetsPath => _streamingAssets ?? Dir(Path.Combine(dataPath, "StreamingAssets"));
        public static string temporaryCachePath => Dir(Path.Combine(_root, "cache"));

        /// <summary>Host setting: the platform the app believes it runs on (desktop by default).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor;
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0.0";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Host setting: whether the app believes it is online.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public static event Action<string> deepLinkActivated;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            if (EngineLoop.IsMainThread || EngineLoop.mainThreadId < 0) logMessageReceived?.Invoke(condition, stackTrace, type);
            else EngineLoop.MainThreadSynchronizationContext.Post(_ => logMessageReceived?.Invoke(condition, stackTrace, type), null);
        }

        /// <summary>Hands a URL to the host: it is logged, as a desktop would open it in a browser.</summary>
        /// <summary>Logs the address; a mailto: message (what the mail app would send) is written to a file in the data folder.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            if (!url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)) return;
            var path = Path.Combine(Dir(Path.Combine(_root, "Mail")), DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt");
            File.WriteAllText(path, Uri.UnescapeDataString(url));
            Debug.Log("Mail written to " + path);
        }

        public static void Quit()
        {
            if (wantsToQuit != null)
                foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            quitting?.Invoke();
            EngineLoop.Quit();
        }
    }
}
