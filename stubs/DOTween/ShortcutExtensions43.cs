// Stand-in for DOTween's ShortcutExtensions43 (DG.Tweening): SpriteRenderer color and fade tweens.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions43
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration, Easing.Lerp);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Easing.Lerp);
        }
    }
}
