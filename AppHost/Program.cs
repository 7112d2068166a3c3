// The app's start: plays the engine's part. It creates the objects the app's scenes would hold,
// pumps frames, and reads stdin: an in-app console command, `tree`, the user's hands (`click`, `type`, keys, mouse, pointer,
// `pick`), the IMGUI windows (`gui`, `guiclick`), `frames N`, `quit`.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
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
            Application.StreamingAssetsRoot = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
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
            if (!EngineLoop.QuitRequested) EngineLoop.Quit();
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
            var type = PrefabLines.FindType(typeName);
            if (type == null) { Debug.LogWarning("AppHost: no type " + typeName + " in the build"); return null; }
            return go.AddComponent(type);
        }

        /// <summary>Runs one stdin line; false ends the host.</summary>
        public static bool Run(string line)
        {
            if (line.Length == 0) return true;
            var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The words after a PATH (which may hold spaces) are the last ones of the line.
            string PathBefore(int last) => string.Join(" ", words.Take(words.Length - last)).Trim('"');
            // As the engine does, an exception in a handler is logged and the frame loop goes on.
            try
            {
                switch (parts[0])
                {
                    // The app is asked as the engine asks it (Application.wantsToQuit); it ends only when all allow.
                    case "quit": Application.Quit(); return !EngineLoop.QuitRequested;
                    case "tree": Console.Write(Tree()); break;
                    case "frames":
                        // At the display's pace, so that work the app awaits off the main thread lands between frames.
                        for (int i = parts.Length > 1 ? int.Parse(parts[1]) : 60; i > 0; i--) { EngineLoop.RunFrame(); Thread.Sleep(16); }
                        break;
                    case "click": Click(Find(rest.Trim('"'))); break;
                    case "type":
                        // A path holding spaces is quoted: type "A/B (Instantiated)/C" TEXT
                        int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
                        if (end < 0) end = rest.Length;
                        Type(Find(rest.Substring(0, end).Trim('"')), end + 1 < rest.Length ? rest.Substring(end + 1).Trim() : "");
                        break;
                    case "pick": Pick(Find(PathBefore(1)), int.Parse(words.Last())); break;
                    case "pointer":
                        bool drag = words.Length > 3 && words[words.Length - 3] == "drag";
                        Pointer(Find(PathBefore(drag ? 3 : 1)), drag ? "drag" : words.Last(), drag ? new Vector2(float.Parse(words[words.Length - 2]), float.Parse(words.Last())) : Vector2.zero);
                        break;
                    // Keys go down (and up) through the Input stand-in for the frames they last.
                    case "key": Keys(rest, true); Keys(rest, false); break;
                    case "hold": Keys(rest, true); break;
                    case "release": Keys(rest, false); break;
                    case "mouse":
                        Input.mousePosition = new Vector3(float.Parse(words[0]), float.Parse(words[1]), 0f);
                        var button = (KeyCode.Mouse0 + (words.Length > 2 ? int.Parse(words[2]) : 0)).ToString();
                        var action = words.Length > 3 ? words[3] : words.Length > 2 ? "click" : "move";
                        if (action != "up") Keys(action == "move" ? "" : button, true);
                        if (action == "up" || action == "click") Keys(button, false);
                        break;
                    case "wheel": Input.mouseScrollDelta = new Vector2(0f, float.Parse(rest)); EngineLoop.RunFrame(); break;
                    case "gui": foreach (var text in GUI.Shown) Console.WriteLine(text); break;
                    case "guiclick":
                        GUI.PressNext = rest;
                        EngineLoop.RunFrame();
                        if (GUI.PressNext != null) { Console.WriteLine("no gui button " + rest); GUI.PressNext = null; }
                        break;
                    default: IngameDebugConsole.DebugLogConsole.ExecuteCommand(line); break;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        static GameObject[] Roots() => Resources.FindObjectsOfTypeAll<Transform>()
            .Where(t => t.parent == null && t.gameObject.activeInHierarchy).Select(t => t.gameObject).ToArray();

        /// <summary>What would be drawn, with its texts (the renderer's stand-in).</summary>
        public static string Tree()
        {
            var sb = new StringBuilder();
            foreach (var root in Roots()) Tree(root.transform, "", sb);
            return sb.ToString();
        }

        static void Tree(Transform t, string indent, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            // A disabled canvas or a transparent canvas group draws nothing below it.
            var canvas = Has<Canvas>(t.gameObject);
            var group = Has<CanvasGroup>(t.gameObject);
            if ((canvas != null && !canvas.enabled) || (group != null && group.enabled && group.alpha <= 0f)) return;
            var dropdown = Has<Dropdown>(t.gameObject);
            var text = Has<Text>(t.gameObject)?.text ?? Has<TMPro.TMP_Text>(t.gameObject)?.text
                       ?? Has<InputField>(t.gameObject)?.text ?? Has<TMPro.TMP_InputField>(t.gameObject)?.text
                       ?? dropdown?.options.ElementAtOrDefault(dropdown.value)?.text;
            var toggle = Has<Toggle>(t.gameObject);
            sb.Append(indent).Append(t.name);
            if (Has<Button>(t.gameObject) != null) sb.Append(" [button]");
            if (toggle != null) sb.Append(toggle.isOn ? " [x]" : " [ ]");
            if (Has<RawImage>(t.gameObject)?.texture is Texture picture) sb.Append(" [image ").Append(picture.width).Append('x').Append(picture.height).Append(']');
            if (!string.IsNullOrEmpty(text)) sb.Append(": ").Append(text.Replace("\n", " "));
            sb.AppendLine();
            foreach (Transform child in t) Tree(child, indent + "  ", sb);
        }

        /// <summary>Finds an active object by its path of names from a root, A/B/C; NAME#K is the K-th of the same-named (from 1).</summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            foreach (var root in Named(Roots(), names[0]))
            {
                var t = root.transform;
                for (int i = 1; i < names.Length && t != null; i++)
                    t = Named(t.Cast<Transform>().Where(c => c.gameObject.activeInHierarchy).Select(c => c.gameObject), names[i]).FirstOrDefault()?.transform;
                if (t != null) return t.gameObject;
            }
            Console.WriteLine("no active object " + path);
            return null;
        }

        static GameObject[] Named(System.Collections.Generic.IEnumerable<GameObject> objects, string name)
        {
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k))
                return objects.Where(o => o.name == name.Substring(0, hash)).Skip(k - 1).Take(1).ToArray();
            return objects.Where(o => o.name == name).ToArray();
        }

        /// <summary>What the object holds (GetComponent would give a wired placeholder the component).</summary>
        static T Has<T>(GameObject go) => go.TryGetComponent<T>(out var component) ? component : default;

        /// <summary>Sends a pointer event as the input module does: to the nearest object up from go that handles it; gives that object.</summary>
        static GameObject Send<T>(GameObject go, ExecuteEvents.EventFunction<T> handler, PointerEventData e) where T : IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (ExecuteEvents.Execute(t.gameObject, e, handler)) return t.gameObject;
            return null;
        }

        static PointerEventData PointerAt(GameObject go, Vector2 delta = default) => new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition, delta = delta, pointerCurrentRaycast = new RaycastResult { worldPosition = go.transform.position },
        };

        /// <summary>A left click on the object: the selection moves to what is pressed, then pointer down, up and click.</summary>
        static void Click(GameObject go)
        {
            if (go == null) return;
            var selectable = go.GetComponentInParent<Selectable>();
            if (selectable != null && !selectable.IsInteractable()) { Console.WriteLine("not interactable: " + go.name); return; }
            var e = PointerAt(go);
            if (EventSystem.current.currentSelectedGameObject != selectable?.gameObject) EventSystem.current.SetSelectedGameObject(null, e);
            Send(go, ExecuteEvents.pointerDownHandler, e);
            Send(go, ExecuteEvents.pointerUpHandler, e);
            if (Send(go, ExecuteEvents.pointerClickHandler, e) == null) Console.WriteLine("no clickable object " + go.name);
        }

        static void Pointer(GameObject go, string action, Vector2 delta)
        {
            if (go == null) return;
            var e = PointerAt(go);
            switch (action)
            {
                case "enter": ExecuteEvents.Execute(go, e, ExecuteEvents.pointerEnterHandler); break;
                case "exit": ExecuteEvents.Execute(go, e, ExecuteEvents.pointerExitHandler); break;
                case "down": Send(go, ExecuteEvents.pointerDownHandler, e); break;
                case "up": Send(go, ExecuteEvents.pointerUpHandler, e); break;
                case "click": Send(go, ExecuteEvents.pointerClickHandler, e); break;
                case "drag":
                    // Begin, one move by (DX, DY), end; the mouse ends where the drag ends.
                    var target = Send(go, ExecuteEvents.beginDragHandler, e) ?? go;
                    Input.mousePosition += (Vector3)delta;
                    ExecuteEvents.Execute(target, PointerAt(go, delta), ExecuteEvents.dragHandler);
                    ExecuteEvents.Execute(target, PointerAt(go), ExecuteEvents.endDragHandler);
                    break;
                default: Console.WriteLine("pointer: enter, exit, down, up, click or drag DX DY"); break;
            }
        }

        /// <summary>Keys (NAME+NAME, KeyCode names) go down or up together, and a frame sees it.</summary>
        static void Keys(string names, bool down)
        {
            foreach (var name in names.Split('+', StringSplitOptions.RemoveEmptyEntries))
            {
                var key = Enum.Parse<KeyCode>(name, true);
                if (down) Input.Press(key); else Input.Release(key);
            }
            EngineLoop.RunFrame();
        }

        /// <summary>Typing: the field is selected (focus), the keys change its text, the edit ends and the field loses focus.</summary>
        static void Type(GameObject go, string text)
        {
            if (go == null) return;
            var input = Has<InputField>(go.gameObject);
            var tmp = Has<TMPro.TMP_InputField>(go.gameObject);
            var field = (Selectable)input ?? tmp;
            if (field == null) { Console.WriteLine("no input field on " + go.name); return; }
            if (!field.IsInteractable()) { Console.WriteLine("not interactable: " + go.name); return; }
            EventSystem.current.SetSelectedGameObject(go);
            EngineLoop.RunFrame();
            // The keys replace the text that focus selected; no key at all clears it.
            if (text.Length == 0) { if (input != null) input.text = ""; else tmp.text = ""; }
            if (input != null) input.Append(text); else tmp.Append(text);
            EngineLoop.RunFrame();
            if (input != null) input.DeactivateInputField(); else tmp.DeactivateInputField();
            EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>Option N (from 0) of a dropdown, as a user picks it from the open list.</summary>
        static void Pick(GameObject go, int option)
        {
            if (go == null) return;
            var dropdown = Has<Dropdown>(go);
            var tmp = Has<TMPro.TMP_Dropdown>(go);
            if (dropdown != null) dropdown.value = option;
            else if (tmp != null) tmp.value = option;
            else Console.WriteLine("no dropdown on " + go.name);
        }
    }
}
