// Stand-in for DOTween's DOTweenModuleUI / DOTweenModuleTMP shortcuts: DOFade and DOColor on any UI Graphic
// (Image, Text, TextMeshProUGUI…) and DOFade on a CanvasGroup. The tween's target is the component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
            => ShortcutExtensions.ToColor(target, () => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration, true);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
            => ShortcutExtensions.ToColor(target, () => target.color, x => target.color = x, endValue, duration, false);
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => ShortcutExtensions.ToFloat(target, () => target.alpha, x => target.alpha = x, endValue, duration);
    }
}
