// Stand-in for the Unity engine: what the editor stores in a prefab or scene file (child objects, components, serialized
// values, persistent listeners), written as lines; and the host's scene settings, applied to a component when it is created.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// One statement a line: <c>[PATH:] [TYPE] [member=VALUE | event+=TARGET&gt;TYPE.METHOD[(ARG)] ...]</c>; README describes it.
    /// </summary>
    public static class PrefabLines
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly List<(string owner, string line)> sceneSettings = new List<(string, string)>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static int building;

        /// <summary>A host's scene setting: LINE is applied to the object of every OWNER component when it is created, before its Awake.</summary>
        public static void AddSceneSetting(string ownerTypeName, string line) => sceneSettings.Add((ownerTypeName, line));

        internal static void ApplySceneSettings(Component c)
        {
            foreach (var (owner, line) in sceneSettings.ToArray())
                if (FindType(owner)?.IsInstanceOfType(c) == true) Apply(c.gameObject, line, c);
        }

        /// <summary>Applies the lines to an inactive root with the wiring held back, then wires what no line set, as a loaded prefab or scene stands.</summary>
        public static void Build(GameObject root, IEnumerable<string> lines)
        {
            building++;
            try { foreach (var line in lines) Apply(root, line, null); }
            finally { building--; }
            var list = new List<GameObject>();
            root.Collect(list);
            foreach (var c in list.SelectMany(g => g.components.ToArray())) Wiring.Wire(c);
        }

        public static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var known)) return known;
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
                if (type == null)
                    foreach (var reference in Assembly.GetEntryAssembly()?.GetReferencedAssemblies() ?? new AssemblyName[0])
                        if ((type = Assembly.Load(reference).GetType(name)) != null) break;
                if (type != null) types[name] = type;
                return type;
            }
        }

        /// <summary>Applies one line with ROOT as its root; with an owner, a line of settings only sets the owner's members.</summary>
        public static void Apply(GameObject root, string line, Component owner = null)
        {
            var tokens = Tokens(line);
            if (tokens.Count == 0 || tokens[0].StartsWith("#")) return;
            var made = new List<GameObject>();
            try
            {
                int i = 0;
                var go = root;
                if (tokens[0].EndsWith(":")) go = Path(root, tokens[i++].TrimEnd(':'), made);
                if (go != root && i < tokens.Count && tokens[i].StartsWith("@"))
                {
                    // PATH: @NAME, a nested prefab: the object at PATH is an instance of the Resources prefab NAME.
                    var nested = (GameObject)Object.Instantiate(Resources.Load<GameObject>(tokens[i++].Substring(1)), go.transform.parent);
                    nested.name = go.name;
                    made.Remove(go);
                    Object.DestroyImmediate(go);
                    go = nested;
                }
                object target = go == root && owner != null ? owner : (object)go;
                if (i < tokens.Count && !tokens[i].Contains("="))
                {
                    var type = FindType(tokens[i]);
                    if (type == null) { Debug.LogWarning("Prefab line: no type " + tokens[i]); return; }
                    target = type == typeof(GameObject) ? go : Component(go, type);
                    i++;
                }
                for (; i < tokens.Count; i++)
                {
                    int eq = tokens[i].IndexOf('=');
                    if (eq <= 0) { Debug.LogWarning("Prefab line: not a setting: " + tokens[i]); continue; }
                    if (tokens[i][eq - 1] == '+') Listen(root, target, tokens[i].Substring(0, eq - 1), tokens[i].Substring(eq + 1));
                    else if (target is GameObject g && tokens[i].StartsWith("active=")) { made.Remove(g); g.SetActive(bool.Parse(tokens[i].Substring(eq + 1))); }
                    else Set(root, go, target, tokens[i].Substring(0, eq), tokens[i].Substring(eq + 1));
                }
            }
            finally { foreach (var g in made) g.SetActive(true); }
        }

        /// <summary>Splits at spaces; double quotes group what they enclose and are dropped.</summary>
        static List<string> Tokens(string line)
        {
            var tokens = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var ch in line.Trim())
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (ch == ' ' && !quoted) { if (any) tokens.Add(sb.ToString()); sb.Clear(); any = false; }
                else { sb.Append(ch); any = true; }
            }
            if (any) tokens.Add(sb.ToString());
            return tokens;
        }

        /// <summary>The object at A/B/C under the root; missing ones are made, held inactive until the line is applied.</summary>
        static GameObject Path(GameObject root, string path, List<GameObject> made)
        {
            var t = root.transform;
            foreach (var name in path.Split('/').Where(n => n.Length > 0 && n != "."))
            {
                var child = t.Cast<Transform>().FirstOrDefault(c => c.name == name);
                if (child == null)
                {
                    var g = new GameObject(name);
                    if (made != null) { g.SetActive(false); made.Add(g); }
                    g.transform.SetParent(t, false);
                    child = g.transform;
                }
                t = child;
            }
            return t.gameObject;
        }

        static Component Component(GameObject go, Type type) =>
            go.components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)) ?? (type.IsAbstract ? null : go.AddComponent(type));

        static MemberInfo Member(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Members);
                if (f != null) return f;
                var p = t.GetProperty(name, Members);
                if (p != null) return p;
            }
            return null;
        }

        static Type TypeOf(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
        static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
        static void Put(MemberInfo m, object o, object v) { if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v); }

        static void Set(GameObject root, GameObject holder, object target, string name, string value)
        {
            var m = Member(target.GetType(), name);
            if (m == null) { Debug.LogWarning("Prefab line: " + target.GetType().Name + " has no " + name); return; }
            var old = Get(m, target);
            var set = Value(TypeOf(m), value, root, holder, name);
            Put(m, target, set);
            // A placeholder that the wiring made for this member before the line set it is no part of the prefab or scene.
            var placeholder = old is Component c ? c.gameObject : old as GameObject;
            var now = set is Component n ? n.gameObject : set as GameObject;
            if (placeholder != null && placeholder.wired && placeholder.name == name && !ReferenceEquals(placeholder, now)) Object.DestroyImmediate(placeholder);
        }

        /// <summary>A value read by the member's type.</summary>
        static object Value(Type type, string v, GameObject root, GameObject holder, string name)
        {
            if (type == typeof(string)) return v;
            if (type.IsEnum) return Enum.Parse(type, v.Replace('|', ','));
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) { var xy = v.Trim('(', ')').Split(','); return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)); }
            var item = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (item != null)
            {
                IList items;
                if (int.TryParse(v, out int count))
                    items = Enumerable.Range(0, count).Select(n => Reference(item, name + n, holder, null)).ToList();
                else
                    items = v.Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => s.Trim()).Select(s => IsTypeList(s) ? NewObject(item, s, holder) : Value(item, s, root, holder, name)).ToList();
                var array = Array.CreateInstance(item, items.Count);
                items.CopyTo(array, 0);
                if (type.IsArray) return array;
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in array) list.Add(x);
                return list;
            }
            if (v.StartsWith("@") && typeof(Component).IsAssignableFrom(type)) return ((GameObject)Resources.Load(v.Substring(1), typeof(GameObject)))?.GetComponent(type);
            if (v.StartsWith("@")) return Resources.Load(v.Substring(1), type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return Reference(type, v, root, null);
            throw new FormatException("Prefab line: no value of " + type.Name + " is written " + v);
        }

        static object Reference(Type type, string path, GameObject root, List<GameObject> made)
        {
            var go = path == "." ? root : Path(root, path, made);
            return type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)Component(go, type);
        }

        static bool IsTypeList(string s) => s.Contains('.') && s.Split('+').All(n => FindType(n) != null);

        /// <summary>An array item written A+B: a new child carrying those components, named after A.</summary>
        static object NewObject(Type item, string typeList, GameObject holder)
        {
            var names = typeList.Split('+');
            var go = new GameObject(names[0].Split('.').Last());
            go.transform.SetParent(holder.transform, false);
            foreach (var n in names) Component(go, FindType(n));
            return item == typeof(GameObject) ? go : (object)go.components.FirstOrDefault(item.IsInstanceOfType);
        }

        /// <summary>event+=TARGET&gt;TYPE.METHOD[(ARG)]: a persistent listener, as the editor wires one.</summary>
        static void Listen(GameObject root, object owner, string eventName, string call)
        {
            var m = Member(owner.GetType(), eventName);
            var e = m == null ? null : Get(m, owner) as UnityEventBase;
            if (e == null) { Debug.LogWarning("Prefab line: " + owner.GetType().Name + " has no event " + eventName); return; }
            int gt = call.IndexOf('>'), open = call.IndexOf('(');
            var full = open < 0 ? call.Substring(gt + 1) : call.Substring(gt + 1, open - gt - 1);
            string arg = open < 0 ? null : call.Substring(open + 1, call.LastIndexOf(')') - open - 1);
            var type = FindType(full.Substring(0, full.LastIndexOf('.')));
            var methodName = full.Substring(full.LastIndexOf('.') + 1);
            var targetGo = Path(root, call.Substring(0, gt), null);
            Object target = type == typeof(GameObject) ? targetGo : Component(targetGo, type);
            var candidates = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == methodName).ToArray();
            var generic = e.GetType();
            while (!generic.IsGenericType && generic.BaseType != typeof(UnityEventBase)) generic = generic.BaseType;
            var dynamicTypes = generic.IsGenericType ? generic.GetGenericArguments() : Type.EmptyTypes;
            MethodInfo method;
            object[] args = null;
            if (arg != null && arg.Length > 0)
            {
                method = candidates.First(x => x.GetParameters().Length == 1);
                args = new[] { Value(method.GetParameters()[0].ParameterType, arg, root, root, methodName) };
            }
            else if (arg == null && (method = candidates.FirstOrDefault(x => x.GetParameters().Select(p => p.ParameterType).SequenceEqual(dynamicTypes) && dynamicTypes.Length > 0)) != null) { }
            else { method = candidates.First(x => x.GetParameters().Length == 0); args = new object[0]; }
            e.AddPersistent(target, method, args);
        }
    }
}
