// Stand-in for Unity's prefab assets and Instantiate: builds a prefab from the game class named after it plus
// its optional JSON file of the same name, and deep-copies GameObject trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Prefabs
    {
        const int MaxDepth = 6;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static List<Action> s_Deferred;

        // A type by name: a global-namespace game type, else an engine/UI type of that short name.
        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type type)) return type;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            type = assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t))
                ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t)
                    && (t.Namespace == "UnityEngine" || t.Namespace == "UnityEngine.UI"));
            return s_Types[name] = type;
        }

        static Type Missing(string name)
        {
            Debug.LogError("Prefab: no component class named " + name);
            return null;
        }

        internal static Object BlankAsset(Type type, string name)
        {
            if (type.IsAbstract) type = typeof(Texture).IsAssignableFrom(type) ? typeof(Texture2D) : typeof(Sprite);
            Object o = (Object)Activator.CreateInstance(type, true);
            o.m_Name = name;
            return o;
        }

        static bool IsGame(Type t) => t.Assembly != typeof(Object).Assembly;
        static bool IsSceneType(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        internal static GameObject Build(string folder, string name)
        {
            string file = Path.Combine(folder, name + ".json");
            JsonElement? node = null;
            if (File.Exists(file)) node = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            else if (FindType(name) == null) return null;
            s_Deferred = new List<Action>();
            (GameObject go, _) = BuildNode(name, Str(node, "class") == null ? FindType(name) : null, node, null, 0, new HashSet<Type>());
            foreach (Action a in s_Deferred) a();
            return go;
        }

        static string Str(JsonElement? node, string key) =>
            node?.ValueKind == JsonValueKind.Object && node.Value.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        static JsonElement? Prop(JsonElement? node, string key) =>
            node?.ValueKind == JsonValueKind.Object && node.Value.TryGetProperty(key, out JsonElement v) ? v : (JsonElement?)null;

        // One object of the prefab: a GameObject carrying `type` (or the node's "class"), filled and with the node applied.
        static (GameObject, Object) BuildNode(string name, Type type, JsonElement? node, Transform parent, int depth, HashSet<Type> path)
        {
            GameObject go = new GameObject(Str(node, "name") ?? name, false);
            if (parent != null) go.m_Transform.SetParent(parent, false);
            string cls = Str(node, "class");
            if (cls != null) type = FindType(cls) ?? Missing(cls) ?? type;
            if (type != null && type.IsAbstract && typeof(UI.Graphic).IsAssignableFrom(type)) type = typeof(UI.Image);
            Object main = go;
            if (type != null && type != typeof(GameObject) && !type.IsAbstract) main = go.AddComponent(type);
            if (main is Component c && IsGame(c.GetType()))
                Fill(c, go, Prop(node, "refs"), depth, new HashSet<Type>(path) { c.GetType() });
            if (Prop(node, "components") is JsonElement comps)
                foreach (JsonElement n in comps.EnumerateArray())
                    if ((FindType(n.GetString()) ?? Missing(n.GetString())) is Type t && go.GetComponent(t) is null) go.AddComponent(t);
            if (Prop(node, "children") is JsonElement children)
                foreach (JsonElement n in children.EnumerateArray())
                    BuildNode(Str(n, "name") ?? "Child", null, n, go.m_Transform, depth + 1, path);
            if (Prop(node, "fields") is JsonElement fields && main is Component)
                if (IsGame(main.GetType())) JsonUtility.FromJsonOverwrite(fields.GetRawText(), main);
                else foreach (JsonProperty p in fields.EnumerateObject())   // an engine component: its properties (an Image's "color")
                    if (main.GetType().GetProperty(p.Name) is PropertyInfo pi) pi.SetValue(main, JsonUtility.Read(p.Value, pi.PropertyType, pi.GetValue(main)));
            if (Prop(node, "active") is JsonElement active && active.ValueKind == JsonValueKind.False) go.m_ActiveSelf = false;
            return (go, main);
        }

        // Gives the serialized fields of a game object (component or [Serializable] data) their placeholders.
        static void Fill(object target, GameObject go, JsonElement? refs, int depth, HashSet<Type> path)
        {
            foreach (FieldInfo f in JsonUtility.Fields(target.GetType()))
            {
                Type t = f.FieldType, elem = JsonUtility.ListElement(t);
                JsonElement? r = Prop(refs, f.Name);
                if (r?.ValueKind == JsonValueKind.String)
                {
                    string where = r.Value.GetString();
                    s_Deferred.Add(() => f.SetValue(target, Lookup(go, where, t)));
                }
                else if (elem != null)
                {
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                    if (r?.ValueKind == JsonValueKind.Number)
                        for (int i = 0; i < r.Value.GetInt32(); i++) list.Add(Placeholder(f.Name + i, elem, null, go, depth, path));
                    else if (r?.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement n in r.Value.EnumerateArray())
                        {
                            int i = list.Count;
                            list.Add(null);
                            if (n.ValueKind == JsonValueKind.String)
                            {
                                string where = n.GetString();
                                s_Deferred.Add(() => list[i] = Lookup(go, where, elem));
                            }
                            else list[i] = Placeholder(f.Name + i, elem, n, go, depth, path);
                        }
                    if (t.IsArray)
                    {
                        Array a = Array.CreateInstance(elem, list.Count);
                        f.SetValue(target, a);
                        s_Deferred.Add(() => list.CopyTo(a, 0));
                    }
                    else f.SetValue(target, list);
                }
                else if (typeof(Object).IsAssignableFrom(t))
                {
                    if (r != null || !(IsSceneType(t) && (depth >= MaxDepth || path.Contains(t))))
                        f.SetValue(target, Placeholder(f.Name, t, r, go, depth, path));
                }
                else if (t == typeof(string)) { if (f.GetValue(target) == null) f.SetValue(target, ""); }
                else if (JsonUtility.IsData(t) && !t.IsValueType && depth < MaxDepth)
                {
                    object data = f.GetValue(target) ?? JsonUtility.New(t);
                    Fill(data, go, null, depth + 1, path);
                    f.SetValue(target, data);
                }
            }
        }

        static Object Placeholder(string name, Type t, JsonElement? node, GameObject parent, int depth, HashSet<Type> path)
        {
            if (!IsSceneType(t)) return BlankAsset(t, Str(node, "name") ?? name);
            (GameObject go, Object main) = BuildNode(name, t, node, parent.m_Transform, depth + 1, path);
            return t == typeof(GameObject) ? go : main is Component c && t.IsInstanceOfType(c) ? c : go.GetComponent(t);
        }

        static object Lookup(GameObject from, string where, Type t)
        {
            Transform found = from.m_Transform.Find(where);
            if (found == null) { Debug.LogError("Prefab: no child " + where + " under " + from.name); return null; }
            return t == typeof(GameObject) ? found.m_GameObject : (object)found.m_GameObject.GetComponent(t);
        }
    }

    // Instantiate: copies a GameObject tree with its components; references into the tree point at the copies.
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // Any other object gets every field not marked [NonSerialized] copied by
                // reference, so its lists and data objects stay shared with the original, unlike
                // Unity, which copies serialized data into new instances.
                foreach (FieldInfo f in AllFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                return copy;
            }
            GameObject root = original as GameObject ?? ((Component)original).m_GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> objects = Lifecycle.Tree(root).ToList();
            foreach (GameObject g in objects)
            {
                var c = new GameObject(g.m_Name, false, false) { m_ActiveSelf = g.m_ActiveSelf, m_Tag = g.m_Tag };
                map[g] = c;
                foreach (Component comp in g.m_Components)
                    map[comp] = Activator.CreateInstance(comp.GetType(), true);
            }
            foreach (GameObject g in objects)
            {
                var c = (GameObject)map[g];
                foreach (Component comp in g.m_Components)
                {
                    var copy = (Component)map[comp];
                    foreach (FieldInfo f in AllFields(comp.GetType()))
                        if (Copies(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(comp), f.FieldType, map, 0));
                    c.m_Components.Add(copy);
                    if (copy is Transform t) c.m_Transform = t;
                }
            }
            var newRoot = (GameObject)map[root];
            newRoot.m_Name += "(Clone)";
            newRoot.m_Transform.m_Parent = null;
            Lifecycle.SetInScene(newRoot, true);
            Host.s_Objects.Add(newRoot);
            foreach (GameObject g in Lifecycle.Tree(newRoot).ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb) Lifecycle.Activate(mb);
            return (Object)map[original];
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) yield return f;
        }

        // What Unity would keep: values, engine objects, arrays/lists and [Serializable] data (delegates,
        // dictionaries and other runtime state keep what the new object's initialisers gave them).
        static bool Copies(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
            || JsonUtility.IsData(t) || (JsonUtility.ListElement(t) is Type e && Copies(e));

        static object CopyValue(object v, Type t, Dictionary<object, object> map, int depth)
        {
            if (v == null || t.IsValueType || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type elem = JsonUtility.ListElement(v.GetType());
            if (elem != null)
            {
                IList src = (IList)v;
                IList dst = v is Array ? Array.CreateInstance(elem, src.Count) : (IList)Activator.CreateInstance(v.GetType());
                for (int i = 0; i < src.Count; i++)
                {
                    object x = CopyValue(src[i], elem, map, depth);
                    if (v is Array) dst[i] = x; else dst.Add(x);
                }
                return dst;
            }
            if (depth > 10) return v;
            // A data object reached twice stays one shared copy here, unlike Unity, which
            // serializes plain [Serializable] classes inline and so gives each field its own copy.
            if (map.TryGetValue(v, out object done)) return done;
            object copy = JsonUtility.New(v.GetType());
            map[v] = copy;
            foreach (FieldInfo f in AllFields(v.GetType()))
                if (Copies(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return copy;
        }
    }
}
