// The app's start: plays the engine's part. It creates the objects the app's scenes would hold,
// pumps frames, and reads stdin: an in-app console command, `tree`, `click PATH`, `type PATH TEXT`, `quit`.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Assets.PygmyMonkey.FileBrowser.Scripts;

namespace AppHost
{
    public static class Program
    {
        // The scene: the objects of AppHost/Scenes (prefab lines), then one object holding Main and the platform UI controller.
        static readonly string[] DesktopMain = { "Assets.Scripts.Main", "Assets.Scripts.DesktopPlatformUiController", "Assets.Scripts.ApplicationWatchDog" };
        static readonly string[] MobileMain = { "Assets.Scripts.Main", "Assets.Scripts.MobilePlatformUiController" };

        public static int Main(string[] args)
        {
            bool mobile = args.Contains("--mobile");
            int dataIndex = Array.IndexOf(args, "--data");
            Application.DataRoot = dataIndex >= 0 && dataIndex + 1 < args.Length
                ? args[dataIndex + 1]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".enterprise-divelog");
            Application.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            Application.platform = mobile ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
            EngineLoop.WireSerializedFields = true;
            EngineLoop.WireDepth = 8;
            EngineLoop.EnsureInit();
            Debug.Log("AppHost: " + (mobile ? "mobile" : "desktop") + ", data folder " + Application.DataRoot);

            Assembly.Load("Assets");
            LoadScene(mobile ? "Mobile" : "Desktop");
            var main = new GameObject("Main");
            foreach (var typeName in mobile ? MobileMain : DesktopMain) Create(main, typeName);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            // The file browsers' path question reads the next stdin line too.
            FileBrowserConsolePrompt.ReadLine = () => lines.TryTake(out var answer, -1) ? answer : null;

            while (!EngineLoop.QuitRequested)
            {
                EngineLoop.RunFrame();
                if (!lines.TryTake(out var line, 5))
                {
                    if (lines.IsCompleted) { EngineLoop.RunFrames(600); break; }
                    continue;
                }
                if (!Run(line.Trim())) break;
            }
            EngineLoop.Quit();
            return 0;
        }

        /// <summary>
        /// Reads Scenes/Common.*.scene and Scenes/PLATFORM.*.scene in name order: "OWNER | LINE" is a scene setting (LINE applied to
        /// each OWNER component when it is created); "/ROOT[/PATH]: ..." a line about the scene object ROOT. The roots are built
        /// inactive from their lines, then wake in the order they were named.
        /// </summary>
        static void LoadScene(string platform)
        {
            var files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Scenes"), "*.scene")
                .Where(f => Path.GetFileName(f).StartsWith("Common.") || Path.GetFileName(f).StartsWith(platform + ".")).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal);
            var roots = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            foreach (var line in files.SelectMany(File.ReadAllLines).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                int bar = line.IndexOf(" | ", StringComparison.Ordinal);
                if (bar > 0) { PrefabLines.AddSceneSetting(line.Substring(0, bar).Trim(), line.Substring(bar + 3)); continue; }
                int end = line.IndexOfAny(new[] { '/', ':' }, 1);
                var root = line.Substring(1, end - 1);
                if (!roots.ContainsKey(root)) roots[root] = new System.Collections.Generic.List<string>();
                roots[root].Add(line.Substring(end + 1));
            }
            var built = roots.Select(r =>
            {
                var go = new GameObject(r.Key);
                go.SetActive(false);
                PrefabLines.Build(go, r.Value);
                return go;
            }).ToList();
            foreach (var go in built) go.SetActive(true);
        }

        static Component Create(GameObject go, string typeName)
        {
            var type = System.Type.GetType(typeName + ", Assets") ?? typeof(GameObject).Assembly.GetType(typeName) ?? typeof(Image).Assembly.GetType(typeName);
            if (type == null) { Debug.LogWarning("AppHost: no type " + typeName + " in the build"); return null; }
            return go.AddComponent(type);
        }

        /// <summary>Runs one stdin line; false ends the host.</summary>
        public static bool Run(string line)
        {
            if (line.Length == 0) return true;
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] == "quit") return false;
            // As the engine does, an exception in a handler is logged and the frame loop goes on.
            try
            {
                switch (parts[0])
                {
                    case "tree": Console.Write(Tree()); break;
                    case "frames":
                        // At the display's pace, so that work the app awaits off the main thread lands between frames.
                        for (int i = parts.Length > 1 ? int.Parse(parts[1]) : 60; i > 0; i--) { EngineLoop.RunFrame(); Thread.Sleep(16); }
                        break;
                    case "click": Click(Find(line.Substring(5).Trim())); break;
                    case "type":
                        // A path holding spaces is quoted: type "A/B (Instantiated)/C" TEXT
                        var rest = line.Substring(4).Trim();
                        int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
                        if (end < 0) end = rest.Length;
                        Type(Find(rest.Substring(0, end).Trim('"')), end + 1 < rest.Length ? rest.Substring(end + 1).Trim() : "");
                        break;
                    default: IngameDebugConsole.DebugLogConsole.ExecuteCommand(line); break;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        static GameObject[] Roots() => Resources.FindObjectsOfTypeAll<Transform>()
            .Where(t => t.parent == null && t.gameObject.activeInHierarchy).Select(t => t.gameObject).ToArray();

        /// <summary>The active hierarchy with its texts (the renderer's stand-in).</summary>
        public static string Tree()
        {
            var sb = new StringBuilder();
            foreach (var root in Roots()) Tree(root.transform, "", sb);
            return sb.ToString();
        }

        static void Tree(Transform t, string indent, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var text = Has<Text>(t.gameObject)?.text ?? Has<TMPro.TMP_Text>(t.gameObject)?.text
                       ?? Has<InputField>(t.gameObject)?.text ?? Has<TMPro.TMP_InputField>(t.gameObject)?.text;
            var toggle = Has<Toggle>(t.gameObject);
            sb.Append(indent).Append(t.name);
            if (Has<Button>(t.gameObject) != null) sb.Append(" [button]");
            if (toggle != null) sb.Append(toggle.isOn ? " [x]" : " [ ]");
            if (!string.IsNullOrEmpty(text)) sb.Append(": ").Append(text.Replace("\n", " "));
            sb.AppendLine();
            foreach (Transform child in t) Tree(child, indent + "  ", sb);
        }

        /// <summary>Finds an active object by its path of names from a root, A/B/C.</summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            foreach (var root in Roots().Where(r => r.name == names[0]))
            {
                var t = root.transform;
                for (int i = 1; i < names.Length && t != null; i++)
                    t = t.Cast<Transform>().FirstOrDefault(c => c.name == names[i] && c.gameObject.activeInHierarchy);
                if (t != null) return t.gameObject;
            }
            Console.WriteLine("no active object " + path);
            return null;
        }

        /// <summary>What the object holds (GetComponent would give a wired placeholder the component).</summary>
        static T Has<T>(GameObject go) => go.TryGetComponent<T>(out var component) ? component : default;

        static void Click(GameObject go)
        {
            if (go == null) return;
            var toggle = Has<Toggle>(go.gameObject);
            if (toggle != null) { toggle.isOn = !toggle.isOn; return; }
            var button = Has<Button>(go.gameObject);
            if (button != null && button.interactable) button.onClick.Invoke();
            else Console.WriteLine("no clickable button on " + go.name);
        }

        static void Type(GameObject go, string text)
        {
            if (go == null) return;
            var input = Has<InputField>(go.gameObject);
            if (input != null) { input.text = text; input.onEndEdit.Invoke(text); return; }
            var tmp = Has<TMPro.TMP_InputField>(go.gameObject);
            if (tmp != null) { tmp.text = text; tmp.onEndEdit.Invoke(text); return; }
            Console.WriteLine("no input field on " + go.name);
        }
    }
}
