// Stand-in for the Unity player loop (internal): the live objects, the frame's order (Start, Update,
// Invoke, coroutines, LateUpdate, OnGUI, end of frame), deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Engine
    {
        internal static bool buildingAsset;
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, int> s_buildIndex = new Dictionary<string, int>();
        static string s_pendingScene;
        internal static Scene activeScene = new Scene("", 0);
        static readonly Scene s_ddol = new Scene("DontDestroyOnLoad", -1);

        class Invocation { public MonoBehaviour mb; public string method; public float time, repeat; }

        internal static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroys.Clear();
            s_buildIndex.Clear(); s_pendingScene = null;
            activeScene = new Scene("", 0);
        }

        internal static void Register(GameObject go) { go.m_scene = activeScene; s_objects.Add(go); }
        internal static List<GameObject> Objects() { return new List<GameObject>(s_objects); }
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in Objects())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                else foreach (Component c in go.m_components.ToArray()) if (c && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.m_isAsset) return;
            s_behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            Awake(mb);
            if (mb.enabled && mb) Messages.Invoke(mb, "OnEnable");
        }
        static void Awake(MonoBehaviour mb)
        {
            if (mb.m_awoken) return;
            mb.m_awoken = true;
            Messages.Invoke(mb, "Awake");
        }
        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (value) { Awake(mb); Messages.Invoke(mb, "OnEnable"); }
            else Messages.Invoke(mb, "OnDisable");
        }
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now != wasActive && !go.m_isAsset) Propagate(go, now);
        }
        static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb) continue;
                if (active) { Awake(mb); if (mb.enabled && mb && go.activeInHierarchy) Messages.Invoke(mb, "OnEnable"); }
                else
                {
                    if (mb.enabled && mb.m_awoken) Messages.Invoke(mb, "OnDisable");
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform t in go.transform.m_children.ToArray())
                if (t.gameObject.m_active) Propagate(t.gameObject, active);
        }
        internal static void ParentChanged(GameObject go)
        {
            Transform p = go.transform.parent;
            if (p != null) SetScene(go, p.root.gameObject.m_scene);
        }
        static void SetScene(GameObject go, Scene s)
        {
            go.m_scene = s;
            foreach (Transform t in go.transform.m_children) SetScene(t.gameObject, s);
        }
        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            SetScene(go, s_ddol);
        }

        internal static void QueueDestroy(Object obj, float t) { s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform t in go.transform.m_children.ToArray()) DestroyNow(t.gameObject);
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, active);
                Transform parent = go.transform.m_parent;
                if (parent != null) parent.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                go.m_destroyed = true;
                s_objects.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
            {
                if (active && mb.enabled) Messages.Invoke(mb, "OnDisable");
                Messages.Invoke(mb, "OnDestroy");
            }
            c.m_destroyed = true;
            if (c is MonoBehaviour m)
            {
                s_behaviours.Remove(m);
                StopCoroutines(m, co => true);
                CancelInvoke(m, null);
            }
        }

        internal static void LoadScene(string name) { s_pendingScene = name; }
        internal static int BuildIndex(string name)
        {
            // Build indices here are handed out in the order that scene names are first seen,
            // counting up from 0, rather than read from the build settings as in Unity; the first
            // scene loaded by name gets 0, the same index the unnamed start scene reports.
            if (!s_buildIndex.TryGetValue(name, out int i)) s_buildIndex[name] = i = s_buildIndex.Count;
            return i;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(mb, routine, methodName);
            s_coroutines.Add(c);
            c.Advance();
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_coroutines) if (c.owner == mb && match(c)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { mb = mb, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return s_invokes.Exists(i => i.mb == (object)mb && i.method == method); }

        internal static void Frame()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>(s_behaviours);
            foreach (MonoBehaviour mb in list)
            {
                if (!mb || mb.m_started || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                if (Messages.Invoke(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
            }
            // FixedUpdate runs exactly once per frame here, just before Update, whatever the
            // frame's deltaTime; Unity calls it on a fixed timestep, so one frame may see zero,
            // one or several calls.
            RunAll(list, "FixedUpdate");
            RunAll(list, "Update");
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.time > Time.time || !s_invokes.Contains(inv)) continue;
                if (!inv.mb) { s_invokes.Remove(inv); continue; }
                if (inv.repeat < 0f) s_invokes.Remove(inv); else inv.time += Math.Max(inv.repeat, 0.0001f);
                Messages.Invoke(inv.mb, inv.method);
            }
            foreach (Coroutine c in s_coroutines.ToArray())
                if (!c.done && c.lastFrame != Time.frameCount && !(c.wait is WaitForEndOfFrame) && c.Ready()) c.Advance();
            RunAll(list, "LateUpdate");
            // OnGUI is sent once per frame here, after a fresh layout; Unity calls it several
            // times per frame, once for each GUI event such as Layout and Repaint.
            foreach (MonoBehaviour mb in list)
                if (mb && mb.m_started && mb.isActiveAndEnabled) { GUILayout.BeginLayout(); Messages.Invoke(mb, "OnGUI"); }
            foreach (Coroutine c in s_coroutines.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame && c.Ready()) c.Advance();
            s_coroutines.RemoveAll(c => c.done);
            foreach (KeyValuePair<Object, float> d in s_destroys.ToArray())
                if (d.Value <= Time.time) { s_destroys.Remove(d); DestroyNow(d.Key); }
            if (s_pendingScene != null)
            {
                string name = s_pendingScene;
                s_pendingScene = null;
                foreach (GameObject go in Objects())
                    if (go && go.transform.parent == null && go.m_scene != s_ddol) DestroyNow(go);
                // The new scene starts empty: the old scene's root objects are destroyed and
                // nothing is built from a scene file, whereas Unity fills the loaded scene with
                // its saved objects.
                activeScene = new Scene(name, BuildIndex(name));
                Debug.Log("Scene loaded: " + name);
            }
        }
        static void RunAll(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour mb in list)
                if (mb && mb.m_started && mb.isActiveAndEnabled) Messages.Invoke(mb, message);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, List<MethodInfo>> s_cache = new Dictionary<KeyValuePair<Type, string>, List<MethodInfo>>();

        static List<MethodInfo> Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            if (s_cache.TryGetValue(key, out List<MethodInfo> list)) return list;
            list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            return s_cache[key] = list;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object value = null)
        {
            object result = null;
            Call(mb, name, value, false, r => result = r);
            return result;
        }
        internal static bool Call(MonoBehaviour mb, string name, object value, bool withArg, Action<object> result = null)
        {
            foreach (MethodInfo m in Find(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args;
                if (ps.Length == 0) args = null;
                else if (value != null && ps[0].ParameterType.IsInstanceOfType(value)) args = new[] { value };
                else if (value == null && withArg && !ps[0].ParameterType.IsValueType) args = new object[] { null };
                else continue;
                try
                {
                    object r = m.Invoke(mb, args);
                    result?.Invoke(r);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return true;
            }
            return false;
        }
    }
}
