// Stand-in for the Unity engine: ScriptableObject, created in code (no asset files).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // An abstract type throws here; Unity logs a warning and returns null.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            all.Add(so);
            Wiring.FillValues(so);
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }
}
