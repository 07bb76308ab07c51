// Stand-in for DOTween's ShortcutExtensions46 (DG.Tweening): RectTransform, Graphic and ScrollRect tweens.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        /// <summary>
        /// DOTween's DOAnchorPos, DOAnchorPosX, DOAnchorPosY and the two ScrollRect tweens also
        /// take an optional snapping flag; these stubs have none.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y),
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y),
                endValue, duration, Easing.Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Easing.Lerp);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.verticalNormalizedPosition,
                v => target.verticalNormalizedPosition = v, endValue, duration, Easing.Lerp);
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.horizontalNormalizedPosition,
                v => target.horizontalNormalizedPosition = v, endValue, duration, Easing.Lerp);
        }
    }
}
