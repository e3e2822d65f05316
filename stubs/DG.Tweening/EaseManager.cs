// Stand-in for DOTween's EaseManager: the easing curves (Flash eases map to the plain quad curves).
using System;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        /// <summary>
        /// Back eases always use this overshoot and Elastic eases a fixed period of 0.3, whereas
        /// DOTween takes overshoot, amplitude and period from each tween's ease settings.
        /// </summary>
        const float Overshoot = 1.70158f;
        const float PiOver2 = (float)(Math.PI / 2);
        const float TwoPi = (float)(Math.PI * 2);

        /// <summary>Eased 0..1 value for the 0..1 time fraction t.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                // DOTween's Flash eases flash back and forth a number of times given by the
                // overshoot setting; here they never flash.
                case Ease.InQuad: case Ease.InFlash: return t * t;
                case Ease.Unset: case Ease.OutQuad: case Ease.OutFlash: return -t * (t - 2f);
                case Ease.InOutQuad: case Ease.Flash: case Ease.InOutFlash: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { var u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { var u = t - 1f; return 1f - u * u * u * u; }
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (float)Math.Pow(t - 1f, 4);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return 1f + (float)Math.Pow(t - 1f, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16f * (float)Math.Pow(t, 5) : 1f + 16f * (float)Math.Pow(t - 1f, 5);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
                case Ease.InElastic: return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * TwoPi / 0.3));
                case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * TwoPi / 0.3)) + 1f;
                case Ease.InOutElastic: return t < 0.5f ? 0.5f * Evaluate(Ease.InElastic, 2 * t) : 0.5f + 0.5f * Evaluate(Ease.OutElastic, 2 * t - 1);
                case Ease.InBack: return t * t * ((Overshoot + 1) * t - Overshoot);
                case Ease.OutBack: { var u = t - 1f; return u * u * ((Overshoot + 1) * u + Overshoot) + 1f; }
                case Ease.InOutBack: return t < 0.5f ? 0.5f * Evaluate(Ease.InBack, 2 * t) : 0.5f + 0.5f * Evaluate(Ease.OutBack, 2 * t - 1);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - Bounce(1f - 2 * t)) : 0.5f + 0.5f * Bounce(2 * t - 1);
                default: return t;
            }
        }

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
