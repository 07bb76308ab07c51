// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// WaitUntil, WaitWhile, CustomYieldInstruction and AsyncOperation; nested IEnumerators run inside.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal object wait;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; this.methodName = methodName; Root = routine;
            m_stack.Push(routine);
        }

        internal bool Ready()
        {
            if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return false; }
            switch (wait)
            {
                case WaitForSeconds w: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine co: return co.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Advance()
        {
            lastFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                wait = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// In this stub every AsyncOperation is already done, with progress 1 and no effect from
        /// allowSceneActivation, so yielding one never waits; in Unity a real load reports rising
        /// progress, and isDone stays false until it finishes.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}
