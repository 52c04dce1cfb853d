// Stand-in for the Unity engine's prefabs and serialization: objects built from plain JSON prefab files, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Prefab
    {
        /// <summary>While above zero, new GameObjects are templates: outside the scene, no life cycle.</summary>
        internal static int building;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>(), allFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>Builds a live scene object from prefab JSON text (Awake/OnEnable run).</summary>
        public static GameObject Spawn(string json)
        {
            GameObject go = Build(json);
            PlayerLoop.MakeLive(go);
            return go;
        }

        // ---- building from JSON ----

        internal static GameObject Build(string json)
        {
            building++;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    List<KeyValuePair<Component, JsonElement>> made = new List<KeyValuePair<Component, JsonElement>>();
                    GameObject root = Node(doc.RootElement, null, made);
                    foreach (KeyValuePair<Component, JsonElement> p in made)
                        foreach (JsonProperty f in p.Value.EnumerateObject())
                        {
                            FieldInfo field = Array.Find(Serialized(p.Key.GetType()), x => x.Name == f.Name || f.Name == "enabled" && x.Name == "m_Enabled");
                            if (field == null) Debug.LogWarning("Prefab " + root.name + ": " + p.Key.GetType().Name + " has no serialized field " + f.Name);
                            else field.SetValue(p.Key, Value(f.Value, field.FieldType, root));
                        }
                    List<Component> all = new List<Component>();
                    foreach (KeyValuePair<Component, JsonElement> p in made) all.Add(p.Key);
                    foreach (Component c in all) Fill(c, c.go, 0);
                    return root;
                }
            }
            finally { building--; }
        }

        static GameObject Node(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> made)
        {
            JsonElement v;
            GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out v)) go.SetActive(v.GetBoolean());
            if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("components", out v))
                foreach (JsonProperty c in v.EnumerateObject())
                {
                    Type t = FindType(c.Name);
                    if (t == null) { Debug.LogError("Prefab: no component type " + c.Name); continue; }
                    Component comp = go.GetComponent(t);
                    if (comp == null || comp.GetType() != t) comp = go.AddComponent(t);
                    made.Add(new KeyValuePair<Component, JsonElement>(comp, c.Value));
                }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray()) Node(child, go.transform, made);
            return go;
        }

        static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            foreach (string full in new[] { name, "UnityEngine." + name })
                foreach (Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Prefab).Assembly).Assemblies)
                    if (t == null) t = a.GetType(full);
            return types[name] = t;
        }

        static object Value(JsonElement e, Type type, GameObject root)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // "@Skill/Missile": another prefab file, as a field holding a prefab asset (not part of this object)
                if (e.GetString().StartsWith("@")) return Resources.Load(e.GetString().Substring(1), type);
                Transform t = e.GetString() == "" ? root.transform : root.transform.Find(e.GetString());
                if (t == null) { Debug.LogError("Prefab " + root.name + ": no object at " + e.GetString()); return null; }
                return type == typeof(GameObject) ? (object)t.go : t.go.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(e.GetString(), type);
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Array a = Array.CreateInstance(type.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray()) a.SetValue(Value(x, type.GetElementType(), root), i++);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList l = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in e.EnumerateArray()) l.Add(Value(x, type.GetGenericArguments()[0], root));
                return l;
            }
            object o = Activator.CreateInstance(type, true);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = Array.Find(Serialized(type), x => x.Name == p.Name);
                if (f != null) f.SetValue(o, Value(p.Value, f.FieldType, root));
            }
            return o;
        }

        /// <summary>Fills what the missing art leaves empty: null strings, lists and holders get blank values, null object
        /// references a blank child object named after the field.</summary>
        static void Fill(object target, GameObject owner, int depth)
        {
            // Unity's serializer stops at a depth of 10; this fill stops after 7 levels.
            if (depth > 7) return;
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                Type type = f.FieldType;
                object v = f.GetValue(target);
                // Unity leaves an unassigned object reference null, but here a field without
                // HideInInspector gets a new blank child object instead.
                bool art = !f.IsDefined(typeof(HideInInspector), false);
                if (type == typeof(string)) { if (v == null) f.SetValue(target, ""); }
                else if (IsReference(type)) { if (v == null && art) f.SetValue(target, Blank(owner, f.Name, type)); }
                else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
                {
                    Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    if (v == null) f.SetValue(target, v = type.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(type));
                    IList l = (IList)v;
                    for (int i = 0; i < l.Count; i++)
                    {
                        if (l[i] == null && IsReference(et) && art) l[i] = Blank(owner, f.Name + i, et);
                        else if (l[i] != null && Holder(et)) Fill(l[i], owner, depth + 1);
                    }
                }
                else if (Holder(type))
                {
                    if (v == null) f.SetValue(target, v = Activator.CreateInstance(type, true));
                    if (!type.IsValueType) Fill(v, owner, depth + 1);
                }
            }
        }

        static bool IsReference(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract; }
        static bool Holder(Type t) { return !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "UnityEngine"; }

        static object Blank(GameObject owner, string name, Type type)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            // Like a deserialized component, the blank one's serialized strings are empty, not null.
            Component c = go.AddComponent(type);
            foreach (FieldInfo f in Serialized(type)) if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
            return c;
        }

        static FieldInfo[] Serialized(Type type)
        {
            FieldInfo[] r;
            if (serialized.TryGetValue(type, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        list.Add(f);
            return serialized[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace == "UnityEngine";
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                // Unity copies a non-GameObject asset through serialization, so its lists and
                // serializable class fields are fresh copies; this shallow clone shares them with
                // the original.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            GameObject root;
            building++;
            try
            {
                root = CopyTree(source, map, made);
                foreach (Component c in made) CopyFields(c, (Component)map[c], map);
            }
            finally { building--; }
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            PlayerLoop.MakeLive(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<Component> made)
        {
            GameObject d = new GameObject(s.name);
            d.layer = s.layer; d.tag = s.tag; d.isStatic = s.isStatic; d.activeSelfValue = s.activeSelfValue;
            Transform st = s.transform, dt = d.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            map[s] = d; map[st] = dt;
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                d.Attach(n);
                map[c] = n;
                made.Add(c);
            }
            foreach (Transform child in st.children)
            {
                GameObject dc = CopyTree(child.go, map, made);
                dc.transform.parentT = dt;
                dt.children.Add(dc.transform);
            }
            return d;
        }

        /// <summary>Scripts copy their serialized fields (like Unity); the engine's own parts copy all their state.</summary>
        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            bool script = s is MonoBehaviour || !(s is Component);
            foreach (FieldInfo f in script ? Serialized(s.GetType()) : All(s.GetType()))
                f.SetValue(d, Copy(f.GetValue(s), map, script));
        }

        static object Copy(object v, Dictionary<object, object> map, bool script)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, script), i);
                return r;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) r.Add(Copy(x, map, script));
                return r;
            }
            if (v is IDictionary dict && !script)
            {
                IDictionary r = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry x in dict) r[x.Key] = Copy(x.Value, map, script);
                return r;
            }
            if (script && !v.GetType().IsValueType && Serializable(v.GetType()))
            {
                object r = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, r, map);
                return r;
            }
            return v;
        }

        static FieldInfo[] All(Type type)
        {
            FieldInfo[] r;
            if (allFields.TryGetValue(type, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) if (!f.IsStatic && !f.IsInitOnly) list.Add(f);
            return allFields[type] = list.ToArray();
        }
    }
}
