// Stand-in for Unity's UnityEventBase, UnityEvent and UnityEvent<T0> (UnityEngine.Events): runtime
// listeners, and the persistent calls a prefab saves (a target object, a public method and its
// argument, if it takes one), which Instantiate copies with the target re-pointed into the copy and
// RemoveAllListeners keeps. Invoke runs a snapshot of the runtime listeners, then the persistent
// calls, and as in Unity skips a call whose target is a destroyed UnityEngine.Object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            internal Object target;
            internal MethodInfo method;
            internal object[] arguments;
        }

        readonly List<Delegate> m_Calls = new List<Delegate>();
        internal readonly List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void Add(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        internal void Remove(Delegate call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        internal IEnumerable<Delegate> Calls()
        {
            foreach (Delegate c in m_Calls.ToArray())
                if (!(c.Target is Object o) || o != null) yield return c;
        }

        internal void InvokePersistent()
        {
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
                if (c.target != null) c.method.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, c.arguments, null);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
            InvokePersistent();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
            InvokePersistent();
        }
    }
}
