// Stand-in for DOTween's easing equations and value interpolation (DG.Tweening, internal).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Easing
    {
        /// <summary>
        /// The overshoot is fixed here, while DOTween takes it from the tween's own settings or its
        /// global default, which starts at this value.
        /// </summary>
        const float Overshoot = 1.70158f;

        // Ratio 0 gives 0 and 1 gives 1 exactly, so tweens end on their end values.
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuart:
                    float q = 1f - t;
                    return 1f - q * q * q * q;
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    float u = t - 1f;
                    return u * u * ((Overshoot + 1f) * u + Overshoot) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }

        internal static float Lerp(float a, float b, float t)
        {
            return t == 1f ? b : a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            if (t == 1f)
            {
                return b;
            }
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sign = 1f;
            if (dot < 0)
            {
                dot = -dot;
                sign = -1f;
            }
            double wa = 1 - t, wb = t;
            if (dot < 0.9995)
            {
                double angle = Math.Acos(dot), sin = Math.Sin(angle);
                wa = Math.Sin((1 - t) * angle) / sin;
                wb = Math.Sin(t * angle) / sin;
            }
            float fa = (float)wa, fb = (float)wb * sign;
            Quaternion q = new Quaternion(fa * a.x + fb * b.x, fa * a.y + fb * b.y, fa * a.z + fb * b.z,
                fa * a.w + fb * b.w);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }
}
