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
        // The scene: one object holding Main and the platform UI controller, and the objects Main and the controllers find.
        static readonly string[] DesktopMain = { "Assets.Scripts.Main", "Assets.Scripts.DesktopPlatformUiController", "Assets.Scripts.ApplicationWatchDog" };
        static readonly string[] MobileMain = { "Assets.Scripts.Main", "Assets.Scripts.MobilePlatformUiController" };
        static readonly string[] SceneObjects =
        {
            "Assets.Scripts.Utility.InternetVerifier", "QuabeRix.Modules.DiveComputer.Legacy.CommandManager.CommandManager",
            "Assets.Scripts.UI.GUI.CommonUI.Sync.SyncUiController", "QuabeRix.Modules.AutoComplete.MainAutoCompleteController+QuabeRix.Modules.AutoComplete.AutoCompleteCanvas+UnityEngine.UI.Image+UnityEngine.Canvas",
            "Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaController+Assets.QuabeRix.Modules.OEMs.Albevia.Export.AlbeviaDiveLogExport", "Assets.Scripts.Utility.SWCConsoleCommands", "Assets.Scripts.CameraStack",
            "Assets.Scripts.Source.OxyPlot.Rendering.RenderContext.VectrosityReferencePackage",
        };
        // What the scenes set on the objects they hold: "OwnerType.gameObjectField=ComponentType" adds that component
        // to the object the field holds; "OwnerType.arrayField=N" fills a component array with N new objects;
        // "OwnerType.arrayField=A+B,C" fills an array with one new object an item, carrying its components;
        // "OwnerType.assetField=@NAME" sets the Resources asset NAME.
        static readonly string[] SceneSettings =
        {
            "Assets.Scripts.UI.GUI.Desktop.DesktopDiveList.ColumnComponentGameObject=Assets.Scripts.UI.GUI.DiveListColumnComponent",
            "Assets.Scripts.UI.GUI.Mobile.HomeNavigationController.NavigationWidgets=5",
            "QuabeRix.Modules.DiveDetails.DiveDisplayPanelController._displayPanelReferences=" +
                "Assets.Scripts.UI.GUI.Panels.Summary.DiveSummaryPanel,Assets.Scripts.UI.GUI.Panels.Environment.EnvironmentPanel,Assets.Scripts.UI.GUI.Panels.Gear.GearPanel," +
                "Assets.Scripts.UI.GUI.Panels.Problems.ProblemsPanel,Assets.Scripts.UI.GUI.Panels.Computer.ComputerPanel," +
                "Assets.QuabeRix.Modules.Gases.GasPanel.DiveGasPanel,Assets.QuabeRix.Modules.DiveDetails.Panels.AlbeviaPanel",
            "Assets.QuabeRix.Modules.Gases.GasPanel.DiveGasPanel._tankWidgets=4",
            "QuabeRix.Modules.DiveDetails.DiveDisplayPanelController._displayPanelRefsThatNeedSamples=Assets.QuabeRix.Modules.Graphs.DiveGraph.DiveGraphPanel",
            "Assets.QuabeRix.TELBETEC.ControlBar.TELBETEC_ControlBarForTextButtons._controlButtons=4",
            "Assets.QuabeRix.TELBETEC.ControlBar.TELBETEC_ControlBarForTextButtons._backButton=UnityEngine.UI.Image",
            "Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus.DiveGraphAnalysisMenu._graphDataToggleColumns=3",
            "Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus.DiveGraphDisplayMenu._graphOptionToggleColumns=3",
            "Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus.DiveGraphSettingsMenu._graphSettingsToggleColumns=3",
            "Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus.GraphSeriesToggleMenu._toggleColumnGroups=" +
                string.Join(",", Enumerable.Repeat("Assets.QuabeRix.TELBETEC.Columns.TELBETEC_ToggleColumn+Assets.QuabeRix.Modules.Graph.DiveGraph.Overlays.GraphSeriesToggleGroup", 6)),
            "Assets.QuabeRix.TELBETEC.Columns.TELBETEC_ToggleColumn._columnToggleButtons=8",
            "Assets.QuabeRix.TELBETEC.Buttons.TELBETEC_ToggleButton._button=UnityEngine.UI.Image",
            "Assets.QuabeRix.Modules.Graphs.DiveGraph.DiveGraphDisplayController._graphStyleModelSO=@DiveGraphStyleModel",
            "Assets.Scripts.Source.OxyPlot.Rendering.RenderContext.VectrosityReferencePackage.PolygonMaterial=@GraphPolygon",
            "Assets.Scripts.Source.OxyPlot.Rendering.RenderContext.VectrosityReferencePackage.BarMaterial=@GraphBar",
            "Assets.Scripts.Source.OxyPlot.Rendering.RenderContext.VectrosityReferencePackage.DashedLineMaterial=@GraphDashedLine",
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
            EngineLoop.WireDepth = 8;
            EngineLoop.EnsureInit();
            Debug.Log("AppHost: " + (mobile ? "mobile" : "desktop") + ", data folder " + Application.DataRoot);

            // "A+B": one object carrying both components.
            foreach (var names in SceneObjects.Select(n => n.Split('+')))
            {
                var go = new GameObject(names[0].Split('.').Last());
                foreach (var typeName in names) Create(go, typeName);
            }
            new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
            var main = new GameObject("Main");
            foreach (var typeName in mobile ? MobileMain : DesktopMain) Create(main, typeName);
            foreach (var setting in SceneSettings.Select(n => n.Split('=')))
            {
                int dot = setting[0].LastIndexOf('.');
                var owner = System.Type.GetType(setting[0].Substring(0, dot) + ", Assets");
                var field = owner.GetField(setting[0].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (var component in Roots().SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(owner.IsInstanceOfType))
                {
                    if (setting[1].StartsWith("@")) { field.SetValue(component, Resources.Load(setting[1].Substring(1), field.FieldType)); continue; }
                    if (field.FieldType.IsArray && !int.TryParse(setting[1], out _))
                    {
                        // One new object an item, carrying the item's components ("A+B").
                        var element = field.FieldType.GetElementType();
                        var objects = setting[1].Split(',').Select(item =>
                        {
                            var go = new GameObject(item.Split('+')[0].Split('.').Last());
                            go.transform.SetParent(component.transform, false);
                            foreach (var typeName in item.Split('+')) Create(go, typeName);
                            return element == typeof(GameObject) ? (object)go : go.GetComponent(element);
                        }).ToArray();
                        var array = Array.CreateInstance(element, objects.Length);
                        Array.Copy(objects, array, objects.Length);
                        field.SetValue(component, array);
                        continue;
                    }
                    if (!int.TryParse(setting[1], out int count))
                    {
                        // A Selectable's object that gets an Image takes it as its graphic, as the editor sets it.
                        var value = field.GetValue(component);
                        var added = Create(value as GameObject ?? ((Component)value).gameObject, setting[1]);
                        if (value is Selectable selectable && added is Image image) selectable.image = image;
                        continue;
                    }
                    var items = Array.CreateInstance(field.FieldType.GetElementType(), count);
                    for (int i = 0; i < count; i++)
                    {
                        var item = new GameObject(field.Name + i);
                        item.transform.SetParent(component.transform, false);
                        items.SetValue(item.AddComponent(field.FieldType.GetElementType()), i);
                    }
                    field.SetValue(component, items);
                }
            }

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
