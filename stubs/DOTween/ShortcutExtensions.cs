// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): Transform tweens and DOKill on a target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.position, v => target.position = snapping
                ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v,
                endValue, duration, Easing.Lerp);
        }

        /// <summary>
        /// DOTween's DOMoveX, DOMoveY, DOLocalMove, DOLocalMoveX and DOLocalMoveY also take an
        /// optional snapping flag, and DOTween's DOJump takes one too; these stubs have none.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.position.x,
                x => target.position = new Vector3(x, target.position.y, target.position.z),
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.position.y,
                y => target.position = new Vector3(target.position.x, y, target.position.z),
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v,
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z),
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z),
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v,
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.eulerAngles, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localEulerAngles, q => target.localRotation = q,
                endValue, duration, mode);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Make(target, () => target.rotation, q => target.rotation = q,
                endValue, duration, Easing.Slerp);
        }

        // A sequence moving straight to endValue in x and z while y adds numJumps arcs of jumpPower height.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps,
            float duration)
        {
            Vector3 start = Vector3.zero;
            Tweener jump = new Tweener(target, duration, () => start = target.position, r =>
            {
                Vector3 p = Easing.Lerp(start, endValue, r);
                float f = r * Math.Max(numJumps, 1);
                f -= (float)Math.Floor(f);
                target.position = new Vector3(p.x, p.y + 4f * jumpPower * f * (1f - f), p.z);
            }).SetEase(Ease.Linear);
            Sequence s = new Sequence(target);
            return s.Append(jump);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // Euler tween from the current angles: Fast turns each axis the short way, FastBeyond360
        // runs through the raw angle difference (720 is two full turns).
        static Tweener Rotate(Transform target, Func<Vector3> getEuler, Action<Quaternion> set, Vector3 endValue,
            float duration, RotateMode mode)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = endValue;
            return new Tweener(target, duration, () =>
            {
                start = getEuler();
                end = mode == RotateMode.Fast
                    ? new Vector3(start.x + Shortest(endValue.x - start.x), start.y + Shortest(endValue.y - start.y),
                        start.z + Shortest(endValue.z - start.z))
                    : endValue;
            }, r => set(Quaternion.Euler(r == 1f ? endValue : Easing.Lerp(start, end, r))));
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            return delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta;
        }
    }
}
