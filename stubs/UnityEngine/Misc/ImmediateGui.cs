// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin); the frame loop never calls OnGUI, so nothing is drawn or clicked.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public sealed class GUISkin : ScriptableObject { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static void Label(string text, params GUILayoutOption[] options) { }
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
