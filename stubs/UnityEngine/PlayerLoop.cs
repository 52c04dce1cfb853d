// Stand-in for the Unity engine's player loop: the frame, the life-cycle messages, destruction and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>
        /// Every frame lasts exactly this step of unscaled time, so unscaledTime grows by 1/30 per
        /// frame whatever the wall clock does, while Unity's frame length follows real time.
        /// </summary>
        public const float fixedStep = 1f / 30f;
        /// <summary>Builds the named scene's root objects; false when the name is unknown. Set by the Player or a test.</summary>
        public static Func<string, bool> sceneLoader;
        public static bool quitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static Tuple<string, bool, AsyncOperation> pendingLevel;
        static readonly Dictionary<string, int> levelIndex = new Dictionary<string, int>();
        static bool quitSent;

        public static void Run(float seconds)
        {
            // Seconds become a rounded frame count, at least one: Run(1f) plays 30 frames, and a
            // quit request ends the run before the next frame.
            for (int n = Math.Max(1, (int)Math.Round(seconds / fixedStep)); n > 0 && !quitRequested; n--) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledTime += fixedStep;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            if (Time.timeScale > 0f)
            {
                // Exactly one FixedUpdate pass runs per frame, and none while timeScale is 0 or
                // less; Unity instead runs as many fixed steps as scaled time has passed, which
                // may be zero or several.
                Each(h => h.FixedUpdate);
                Coroutines.Resume(Coroutine.Wait.Fixed);
            }
            // Components added or enabled during a Start pass are started in the same frame, before Update.
            for (bool more = true; more; )
            {
                more = false;
                foreach (Component c in components.ToArray())
                    if (!c.destroyed && c.enableCalled && !c.started) { more = c.started = true; if (Hooks.Of(c).Start != null) Call(c, Hooks.Of(c).Start); }
            }
            Each(h => h.Update);
            Coroutines.Resume(Coroutine.Wait.Frame);
            Each(h => h.LateUpdate);
            Coroutines.Resume(Coroutine.Wait.EndOfFrame);
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            if (pendingLevel != null) LoadLevel();
            // On quit the scene is unloaded after OnApplicationQuit: every object is disabled and destroyed.
            if (quitRequested && !quitSent)
            {
                quitSent = true;
                SendToAll("OnApplicationQuit", null);
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            }
        }

        static void Each(Func<Hooks, MethodInfo> pick)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = pick(Hooks.Of(c));
                if (m != null && !c.destroyed && c.enableCalled && c.started) Call(c, m);
            }
        }

        /// <summary>Sends a message (e.g. OnApplicationFocus, OnApplicationPause) to every active object.</summary>
        public static void SendToAll(string message, object value)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy) Send(go, message, value);
        }

        internal static void QueueLevel(string name, bool additive, AsyncOperation op) { pendingLevel = Tuple.Create(name, additive, op); }

        static void LoadLevel()
        {
            Tuple<string, bool, AsyncOperation> level = pendingLevel;
            pendingLevel = null;
            if (!level.Item2)
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyNow(go);
            if (sceneLoader == null || !sceneLoader(level.Item1))
                Debug.LogError("Level '" + level.Item1 + "' couldn't be loaded because it is not in the scene table.");
            else if (!level.Item2)
            {
                int index;
                // Indices follow the order in which names are first loaded: the first level gets 0
                // and the next new one 1, while Unity's loadedLevel is the build-settings index.
                if (!levelIndex.TryGetValue(level.Item1, out index)) levelIndex[level.Item1] = index = levelIndex.Count;
                Application.loadedLevelName = level.Item1;
                Application.loadedLevel = index;
                SendToAll("OnLevelWasLoaded", index);
            }
            // An asynchronous load is done at the end of the frame it was queued in, with no
            // frames of progress between, unlike Unity's load spread over frames.
            if (level.Item3 != null) level.Item3.isDone = true;
        }

        // ---- life cycle ----

        internal sealed class Hooks
        {
            static readonly Dictionary<Type, Hooks> cache = new Dictionary<Type, Hooks>();
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;

            public static Hooks Of(Component c)
            {
                Type t = c.GetType();
                Hooks h;
                if (!cache.TryGetValue(t, out h))
                {
                    cache[t] = h = new Hooks();
                    foreach (FieldInfo f in typeof(Hooks).GetFields())
                        f.SetValue(h, Array.Find(Methods(t, f.Name), m => m.GetParameters().Length == 0));
                }
                return h;
            }
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        /// <summary>The methods of that name a type has, its own first, private ones of base classes too.</summary>
        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                byName[name] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>The method a message with this value calls: one taking the value, else one taking nothing.</summary>
        internal static MethodInfo Pick(Type type, string name, object value)
        {
            MethodInfo[] all = Methods(type, name);
            return Array.Find(all, m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? Array.Find(all, m => m.GetParameters().Length == 0)
                ?? (all.Length > 0 ? all[0] : null);
        }

        static void Call(Component c, MethodInfo m, object value = null)
        {
            try
            {
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type p = m.GetParameters()[0].ParameterType;
                    args = new[] { value != null || !p.IsValueType ? value : Activator.CreateInstance(p) };
                }
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) Coroutines.Start(mb, routine, m.Name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, c); }
        }

        internal static bool Send(Component c, string name, object value)
        {
            MethodInfo m = Pick(c.GetType(), name, value);
            if (m == null) return false;
            Call(c, m, value);
            return true;
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && !(c is Transform)) found |= Send(c, name, value);
            return found;
        }

        /// <summary>Awake (once) and OnEnable for a component on an active object.</summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Hooks h = Hooks.Of(c); if (h.Awake != null) Call(c, h.Awake); }
            if (!c.destroyed && c.isOn && c.go.activeInHierarchy) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.enableCalled) return;
            c.enableCalled = true;
            Hooks h = Hooks.Of(c);
            if (h.OnEnable != null) Call(c, h.OnEnable);
        }

        internal static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Hooks h = Hooks.Of(c);
            if (h.OnDisable != null) Call(c, h.OnDisable);
        }

        /// <summary>Runs the messages of an object whose activeInHierarchy just changed, for it and the children it carries along.</summary>
        internal static void Activate(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (on) Wake(c);
                else
                {
                    Disable(c);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.go.activeSelfValue && go.activeInHierarchy == on) Activate(t.go, on);
        }

        /// <summary>Everything an object must become when it joins the scene (made by Instantiate or Prefab.Spawn).</summary>
        internal static void MakeLive(GameObject root)
        {
            List<Transform> all = new List<Transform>();
            root.transform.All(all);
            foreach (Transform t in all)
            {
                t.go.live = true;
                objects.Add(t.go);
                components.AddRange(t.go.components);
            }
            if (root.activeInHierarchy) Activate(root, true);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            if (obj is Component c)
            {
                Disable(c);
                if (c.awoken) { Hooks h = Hooks.Of(c); if (h.OnDestroy != null) Call(c, h.OnDestroy); }
                Forget(c);
                c.go.components.Remove(c);
                return;
            }
            if (!(obj is GameObject go)) { obj.destroyed = true; return; }
            List<Transform> all = new List<Transform>();
            go.transform.All(all);
            if (go.live && go.activeInHierarchy) foreach (Transform t in all) foreach (Component x in t.go.components.ToArray()) Disable(x);
            foreach (Transform t in all)
                foreach (Component x in t.go.components.ToArray())
                    if (x.awoken && !x.destroyed) { Hooks h = Hooks.Of(x); if (h.OnDestroy != null) Call(x, h.OnDestroy); }
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
            go.transform.parentT = null;
            foreach (Transform t in all)
            {
                foreach (Component x in t.go.components) Forget(x);
                t.go.destroyed = true;
                objects.Remove(t.go);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
        }
    }
}
