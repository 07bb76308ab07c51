// Stand-in for DOTween's Tweener (DG.Tweening): tweens one value from the value found at its start to an end value.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        // startup reads the start value; apply sets the value for an eased ratio (0 start, 1 end).
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
            : base(target, duration, Ease.OutQuad)
        {
            this.startup = startup;
            this.apply = apply;
        }

        protected override void Startup()
        {
            startup?.Invoke();
        }

        protected override void Render(int loop, float position)
        {
            float r = duration > 0 ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                r = 1f - r;
            }
            apply(Easing.Evaluate(ease, r));
        }

        protected override void Rewind()
        {
            if (started)
            {
                Render(0, 0f);
            }
        }
    }
}
