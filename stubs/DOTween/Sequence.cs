// Stand-in for DOTween's Sequence (DG.Tweening): nested tweens, callbacks and intervals placed on one timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastPosition = -1f;

        internal Sequence(object target) : base(target, 0f, Ease.Linear)
        {
        }

        // A nested tween is run by the sequence only: its delay moves its place, infinite loops become one.
        internal Sequence Add(float time, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.tweens.Remove(tween);
                tween.isSequenced = true;
                time += tween.delay;
                tween.delay = 0f;
                if (tween.loops < 0)
                {
                    tween.loops = 1;
                }
                duration = Math.Max(duration, time + tween.FullDuration);
            }
            duration = Math.Max(duration, time);
            items.Add(new Item { time = time, tween = tween, callback = callback });
            return this;
        }

        /// <summary>
        /// Render ignores the loop number, so with LoopType.Yoyo an odd loop runs the timeline
        /// forward again, where DOTween plays it backward.
        /// </summary>
        protected override void Render(int loop, float position)
        {
            float p = duration > 0 ? Easing.Evaluate(ease, position / duration) * duration : position;
            foreach (Item item in items.ToArray())
            {
                if (!active)
                {
                    return;
                }
                if (item.tween == null)
                {
                    if (lastPosition < item.time && item.time <= p)
                    {
                        Invoke(item.callback);
                    }
                }
                else if (p >= item.time && lastPosition < item.time + item.tween.FullDuration)
                {
                    item.tween.Goto(Math.Min(p - item.time, item.tween.FullDuration));
                }
            }
            lastPosition = p;
        }

        // Restart: the nested tweens go back to their start values, the last ones first.
        protected override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                if (t != null && t.started)
                {
                    t.ResetToStart();
                }
            }
            lastPosition = -1f;
        }
    }
}
