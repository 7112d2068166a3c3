// Stand-in for the Unity engine: UnityEngine.SceneManagement; scenes have no files, a host fills a loaded scene from sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name => SceneManager.NameOf(handle);
        public bool isLoaded => SceneManager.IsLoaded(handle);
        public GameObject[] GetRootGameObjects() { int h = handle; return GameObject.all.Where(g => g.transform.parent == null && g.sceneHandle == h && !g.destroyed).ToArray(); }
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string> { null, "Main" };
        static readonly List<int> loaded = new List<int> { 1 };
        static int active = 1;

        /// <summary>Raised when a scene loads: scenes have no files here, so a host builds a scene's objects from this event.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string NameOf(int h) => h > 0 && h < names.Count ? names[h] : null;
        internal static bool IsLoaded(int h) => loaded.Contains(h);
        internal static int ActiveHandle => active;

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => new Scene { handle = active };
        public static Scene GetSceneAt(int index) => new Scene { handle = loaded[index] };
        public static Scene GetSceneByName(string name) => new Scene { handle = loaded.FirstOrDefault(h => names[h] == name) };
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.handle;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// Unlike Unity, which finishes a load in the next frame and reports an error for a scene
        /// not in the build, this stub unloads, registers and raises sceneLoaded before returning,
        /// and any unknown name loads as a new empty scene.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var h in loaded.ToArray()) Unload(h);
            int handle = names.IndexOf(sceneName);
            if (handle < 0) { names.Add(sceneName); handle = names.Count - 1; }
            if (!loaded.Contains(handle)) loaded.Add(handle);
            int previous = active;
            active = handle;
            // During sceneLoaded for an additive load, the new scene is briefly the active one
            // here, so objects created then land in it; in Unity an additive load leaves the
            // active scene as it was.
            try { sceneLoaded?.Invoke(new Scene { handle = handle }, mode); }
            finally { if (mode == LoadSceneMode.Additive) active = previous; }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.PostEndOfFrame(() => { LoadScene(sceneName, mode); op.Complete(); });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineLoop.PostEndOfFrame(() => { Unload(GetSceneByName(sceneName).handle); op.Complete(); });
            return op;
        }

        internal static void Reset()
        {
            names.RemoveRange(2, names.Count - 2);
            loaded.Clear();
            loaded.Add(1);
            active = 1;
        }

        static void Unload(int handle)
        {
            if (!loaded.Contains(handle)) return;
            foreach (var g in GameObject.all.Where(g => g.sceneHandle == handle && g.transform.parent == null && !g.dontDestroy).ToArray())
                Object.DestroyImmediate(g);
            loaded.Remove(handle);
            if (active == handle) active = loaded.FirstOrDefault();
        }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Named by the project only through `using UnityEngine.Profiling`.</summary>
    public static class Profiler { }
}

namespace UnityEngine.Assertions
{
    /// <summary>Named by the project only through `using UnityEngine.Assertions`.</summary>
    public static class Assert { }
}
