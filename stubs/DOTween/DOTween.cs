// Stand-in for DOTween's DOTween class (DG.Tweening): creates sequences and generic tweens, kills by id or target.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // The playing top-level tweens; nested tweens belong to their sequence instead.
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        // The "[DOTween]" driver, made on first use; if a reset world took it, the old tweens go too.
        internal static DOTweenComponent Driver
        {
            get
            {
                if (driver == null)
                {
                    tweens.Clear();
                    GameObject go = new GameObject("[DOTween]");
                    driver = go.AddComponent<DOTweenComponent>();
                    UnityEngine.Object.DontDestroyOnLoad(go);
                }
                return driver;
            }
        }

        internal static void Register(Tween tween)
        {
            if (Driver)
            {
                tween.createdFrame = Time.frameCount;
                tweens.Add(tween);
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence(null);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration, Easing.Lerp);
        }

        // Kills the tweens whose id or target is targetOrId; complete jumps them to their end first.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            if (targetOrId == null)
            {
                return 0;
            }
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        // A tweener from the value found at its start to endValue.
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            T start = default(T);
            return new Tweener(target, duration, () => start = get(), r => set(lerp(start, endValue, r)));
        }
    }
}
