/*
 * Adds a DOTween extension method that tweens a Color value.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace ElleLia.VF.Visualization.Logic
{
    public static class PostProcessingUtils
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Color target, Color endValue, float duration)
        {
            // The getter and setter share the lambda-captured parameter target; each tween step
            // writes the new color into that captured variable through SetColor.
            TweenerCore<Color, Color, ColorOptions> t = DOTween.To(() => target, x => target.SetColor(x), endValue, duration);
            t.SetTarget(target);
            return t;
        }

        private static void SetColor(ref this Color a, Color b)
        {
            a = new Color(b.r, b.g, b.b, b.a);
        }
    }
}
