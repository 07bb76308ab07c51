// Stand-in for Unity's Instantiate (internal): copies a whole hierarchy with its components and their
// serialized field values (events: their persistent calls only), re-pointing references inside the
// copy, then runs Awake/OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = original.CloneAsset();
                copy.m_destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> order = new List<GameObject>();
            GameObject root = Build(srcGo, map, order);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, c.GetType(), map);
            Transform t = root.transform;
            if (parent != null)
            {
                t.m_parent = parent; parent.m_children.Add(t);
                Engine.ParentChanged(root);
                if (worldStays && position == null)
                {
                    Transform s = srcGo.transform;
                    t.position = s.position; t.rotation = s.rotation;
                }
            }
            if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }
            foreach (GameObject go in order) go.m_active = ((GameObject)Find(map, go)).m_active;
            foreach (GameObject go in order)
                foreach (Component c in go.m_components.ToArray()) if (!(c is Transform)) Engine.ComponentAdded(c);
            return map[original];
        }

        static Object Find(Dictionary<Object, Object> map, GameObject clone)
        {
            foreach (KeyValuePair<Object, Object> kv in map) if (ReferenceEquals(kv.Value, clone)) return kv.Key;
            return null;
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<GameObject> order)
        {
            GameObject go = new GameObject(src.name);
            go.m_active = false;
            go.layer = src.layer; go.tag = src.tag;
            map[src] = go;
            order.Add(go);
            Transform s = src.transform;
            if (s is RectTransform sr)
            {
                RectTransform r = new RectTransform();
                go.transform.ReplaceWith(r);
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
                r.anchoredPosition3D = sr.anchoredPosition3D;
            }
            else go.transform.localPosition = s.localPosition;
            go.transform.localRotation = s.localRotation;
            go.transform.localScale = s.localScale;
            map[s] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || !c) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                InitSerialized(copy);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in s.m_children)
            {
                GameObject cg = Build(child.gameObject, map, order);
                cg.transform.m_parent = go.transform;
                go.transform.m_children.Add(cg.transform);
            }
            return go;
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Gives a new component's serialized class, list and array fields an empty instance, as Unity's serializer does.</summary>
        internal static void InitSerialized(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsStub(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (!IsSerialized(f) || f.GetValue(c) != null || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (!ft.IsValueType && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) f.SetValue(c, Activator.CreateInstance(ft, true));
                }
        }

        internal static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsStub(t) && !IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    if (v is UnityEventBase e) CopyCalls(e, f, dst, map);
                    if (IsEvent(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // When the original's class, list or array field is null, the copy gets null
                    // here. Unity's serializer would give the copy an empty instance instead, as
                    // InitSerialized does for new components.
                    f.SetValue(dst, CloneValue(v, map, IsStub(t)));
                }
        }

        /// <summary>Gives the copy's event the persistent calls of the original (not its runtime listeners), re-pointed into the copy.</summary>
        static void CopyCalls(UnityEventBase src, FieldInfo f, object dst, Dictionary<Object, Object> map)
        {
            if (src.m_PersistentCalls.Count == 0) return;
            UnityEventBase copy = (UnityEventBase)f.GetValue(dst);
            if (copy == null) f.SetValue(dst, copy = (UnityEventBase)Activator.CreateInstance(src.GetType(), true));
            foreach (UnityEventBase.PersistentCall c in src.m_PersistentCalls)
                copy.m_PersistentCalls.Add(new UnityEventBase.PersistentCall
                {
                    target = (Object)CloneValue(c.target, map, true),
                    method = c.method,
                    arguments = (object[])CloneValue(c.arguments, map, true)
                });
        }

        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializable(f.FieldType);
        }
        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (IsStub(t)) return true;
            return t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, bool stub)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, stub), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(CloneValue(e, map, stub));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsValueType || stub || IsStub(t)) return v;
            // This copies the value's runtime type. Without SerializeReference, Unity's serializer
            // rebuilds such a value as the field's declared type, so a derived instance would come
            // back as its base class.
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, t, map);
            return copy;
        }
    }
}
