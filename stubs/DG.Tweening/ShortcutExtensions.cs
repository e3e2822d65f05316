// Stand-in for DOTween's ShortcutExtensions / DOTweenModuleUI on Transform and RectTransform
// (DOMove, DOLocalMove, DORotate, DOLocalRotate, DOScale, DOAnchorPos, DOKill). The tween's target is the component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only a few of DOTween's Transform and RectTransform shortcuts appear here; the real library
    /// also has per-axis ones such as DOMoveX and the punch and shake shortcuts, which this stub
    /// lacks.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => V3(target, () => target.position, x => target.position = x, endValue, duration, snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rot(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rot(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => V3(target, () => target.localScale, x => target.localScale = x, endValue, duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.Create(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Vector2Plugin.I);
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
            => V3(target, () => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration, snapping);

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            var t = DOTween.Create(getter, setter, endValue, duration, Vector3Plugin.I);
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rot(Object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = DOTween.Create(getter, setter, endValue, duration, QuaternionPlugin.I);
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return t;
        }

        /// <summary>A colour tween; alphaOnly keeps the current RGB and tweens the alpha (DOFade).</summary>
        internal static TweenerCore<Color, Color, ColorOptions> ToColor(Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, bool alphaOnly)
        {
            var t = DOTween.Create(getter, setter, endValue, duration, ColorPlugin.I);
            t.plugOptions.alphaOnly = alphaOnly;
            t.target = target;
            return t;
        }

        internal static TweenerCore<float, float, FloatOptions> ToFloat(Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = DOTween.To(getter, setter, endValue, duration);
            t.target = target;
            return t;
        }
    }
}
