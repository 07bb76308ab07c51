// Stand-in for Unity's UnityEventBase, UnityEvent and UnityEvent<T0> (UnityEngine.Events): runtime
// listeners only (no persistent, inspector-set calls). As in Unity, Invoke runs a snapshot of the
// listeners, and skips a listener whose target is a destroyed UnityEngine.Object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Calls = new List<Delegate>();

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
        }
    }
}
