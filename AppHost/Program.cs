// The app's start: plays the engine's part. It creates the objects the app's scenes would hold,
// pumps frames, and reads stdin: an in-app console command, `tree`, `click PATH`, `type PATH TEXT`, `quit`.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Assets.PygmyMonkey.FileBrowser.Scripts;

namespace AppHost
{
    public static class Program
    {
        // The scene: one object holding Main and the platform UI controller, and the objects Main and the controllers find.
        static readonly string[] DesktopMain = { "Assets.Scripts.Main", "Assets.Scripts.DesktopPlatformUiController", "Assets.Scripts.ApplicationWatchDog" };
        static readonly string[] MobileMain = { "Assets.Scripts.Main", "Assets.Scripts.MobilePlatformUiController" };
        static readonly string[] SceneObjects =
        {
            "Assets.Scripts.Utility.InternetVerifier", "QuabeRix.Modules.DiveComputer.Legacy.CommandManager.CommandManager",
            "Assets.Scripts.UI.GUI.CommonUI.Sync.SyncUiController", "QuabeRix.Modules.AutoComplete.MainAutoCompleteController+QuabeRix.Modules.AutoComplete.AutoCompleteCanvas+UnityEngine.UI.Image",
            "Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaController", "Assets.Scripts.Utility.SWCConsoleCommands", "Assets.Scripts.CameraStack",
        };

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
            EngineLoop.EnsureInit();
            Debug.Log("AppHost: " + (mobile ? "mobile" : "desktop") + ", data folder " + Application.DataRoot);

            // "A+B": one object carrying both components.
            foreach (var names in SceneObjects.Select(n => n.Split('+')))
            {
                var go = new GameObject(names[0].Split('.').Last());
                foreach (var typeName in names) Create(go, typeName);
            }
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

        static void Create(GameObject go, string typeName)
        {
            var type = System.Type.GetType(typeName + ", Assets") ?? typeof(GameObject).Assembly.GetType(typeName) ?? typeof(Image).Assembly.GetType(typeName);
            if (type == null) { Debug.LogWarning("AppHost: no type " + typeName + " in the build"); return; }
            go.AddComponent(type);
        }

        /// <summary>Runs one stdin line; false ends the host.</summary>
        public static bool Run(string line)
        {
            if (line.Length == 0) return true;
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "quit": return false;
                case "tree": Console.Write(Tree()); break;
                case "frames": EngineLoop.RunFrames(parts.Length > 1 ? int.Parse(parts[1]) : 60); break;
                case "click": Click(Find(parts.Length > 1 ? parts[1] : "")); break;
                case "type": Type(Find(parts.Length > 1 ? parts[1] : ""), parts.Length > 2 ? parts[2] : ""); break;
                default: IngameDebugConsole.DebugLogConsole.ExecuteCommand(line); break;
            }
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
            var text = t.GetComponent<Text>()?.text ?? t.GetComponent<TMPro.TMP_Text>()?.text
                       ?? t.GetComponent<InputField>()?.text ?? t.GetComponent<TMPro.TMP_InputField>()?.text;
            var toggle = t.GetComponent<Toggle>();
            sb.Append(indent).Append(t.name);
            if (t.GetComponent<Button>() != null) sb.Append(" [button]");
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

        static void Click(GameObject go)
        {
            if (go == null) return;
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) { toggle.isOn = !toggle.isOn; return; }
            var button = go.GetComponent<Button>();
            if (button != null && button.interactable) button.onClick.Invoke();
            else Console.WriteLine("no clickable button on " + go.name);
        }

        static void Type(GameObject go, string text)
        {
            if (go == null) return;
            var input = go.GetComponent<InputField>();
            if (input != null) { input.text = text; input.onEndEdit.Invoke(text); return; }
            var tmp = go.GetComponent<TMPro.TMP_InputField>();
            if (tmp != null) { tmp.text = text; tmp.onEndEdit.Invoke(text); return; }
            Console.WriteLine("no input field on " + go.name);
        }
    }
}
