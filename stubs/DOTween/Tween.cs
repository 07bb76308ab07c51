// Stand-in for DOTween's Tween (DG.Tweening): base of tweeners and sequences: time, delay, loops, completion, kill.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool isSequenced;
        internal bool started;
        internal bool completed;
        internal int createdFrame;
        float elapsedDelay;
        float elapsed;
        int cycle;

        internal Tween(object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            DOTween.Register(this);
        }

        // DOTween's safe mode: a tween whose target object was destroyed is dropped quietly.
        internal bool TargetLost => target is UnityEngine.Object o && o == null;

        internal float FullDuration => duration * loops;

        // One frame of a playing top-level tween: the delay first, then the tween's own time.
        internal void Step(float dt)
        {
            if (TargetLost)
            {
                active = false;
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
            }
            elapsed += dt;
            Goto(elapsed);
        }

        // Puts the tween at the given time since its start (loops included); the start values are
        // taken on the first call, the end is rendered exactly and OnComplete runs once.
        internal void Goto(float total)
        {
            if (isSequenced && TargetLost)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            bool done = duration <= 0 || (loops >= 0 && total >= FullDuration);
            int c = done ? Math.Max(loops, 1) - 1 : (int)(total / duration);
            float pos = done ? duration : total - c * duration;
            while (cycle < c && active)
            {
                Render(cycle, duration);
                cycle++;
                if (loopType == LoopType.Restart)
                {
                    Rewind();
                }
            }
            Render(c, pos);
            if (done && !completed && active)
            {
                completed = true;
                Invoke(onComplete);
                if (!isSequenced)
                {
                    active = false;
                }
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active || isSequenced)
            {
                return;
            }
            if (complete && loops >= 0 && !completed)
            {
                Goto(FullDuration);
            }
            active = false;
        }

        // Back to the start of the first loop without taking new start values (sequence restarts).
        internal void ResetToStart()
        {
            cycle = 0;
            completed = false;
            Rewind();
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // As in DOTween's safe mode, an error inside a callback is reported and the tween goes on.
                Debug.LogException(e);
            }
        }

        protected virtual void Startup()
        {
        }

        protected abstract void Render(int loop, float position);

        protected abstract void Rewind();
    }
}
