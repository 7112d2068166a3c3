// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin). The frame loop calls OnGUI once a frame;
// nothing is drawn: a window runs its function, labels and buttons record their texts for the pass, and a button the host names is pressed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public sealed class GUISkin : ScriptableObject { }

    public static class GUI
    {
        static List<string> _pass = new List<string>();

        /// <summary>Host: what the last OnGUI pass showed, one text a line (a window's title as "== TITLE ==", a button as "[TEXT]").</summary>
        public static IReadOnlyList<string> Shown { get; private set; } = new List<string>();
        /// <summary>Host: the text of the button that the next pass presses (GUILayout.Button returns true for it); cleared when pressed.</summary>
        public static string PressNext { get; set; }

        internal static void BeginPass() => _pass = new List<string>();
        internal static void EndPass() => Shown = _pass;
        internal static void Show(string text) => _pass.Add(text);

        public delegate void WindowFunction(int id);
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Show("== " + text + " ==");
            func(id);
            return clientRect;
        }
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.Show("[" + text + "]");
            if (text != GUI.PressNext) return false;
            GUI.PressNext = null;
            return true;
        }
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Show(text);
    }

    public sealed class GUILayoutOption { }

    /// <summary>Named by the project only through `using Random = UnityEngine.Random`.</summary>
    public static class Random { }

    /// <summary>Named by the project only through `using Display = UnityEngine.Display`.</summary>
    public class Display { }
}

namespace UnityEngine.Device
{
    /// <summary>Named by the project only through `using Application = UnityEngine.Device.Application`.</summary>
    public static class Application { }
}
