// Stand-in for DOTween's TweenExtensions (DG.Tweening): Kill, Play and WaitForCompletion on a tween.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: jumps to the end and runs OnComplete first (not for infinite loops).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.DoKill(complete);
            }
        }

        // Tweens play as soon as they are made; Play only returns the tween.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // Yielded in a coroutine: a coroutine on the driver that ends once the tween has completed or been killed.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return DOTween.Driver.StartCoroutine(WaitFor(t));
        }

        static IEnumerator WaitFor(Tween t)
        {
            while (t.active && !t.completed)
            {
                yield return null;
            }
        }
    }
}
