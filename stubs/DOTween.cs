// Stand-in for DOTween: DOColor moves a renderer's colour to the target over the duration, in
// frame time; DOKill stops it.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Engine.Run(target, Fade(target, target.color, endValue, duration));
        }

        public static void DOKill(this SpriteRenderer target) => Engine.Stop(target);

        static IEnumerator Fade(SpriteRenderer target, Color from, Color to, float duration)
        {
            float start = Time.time;
            float end = start + duration;
            do
            {
                yield return null;
                float k = Time.time >= end ? 1f : (Time.time - start) / duration;
                target.color = new Color(from.r + (to.r - from.r) * k, from.g + (to.g - from.g) * k,
                    from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k);
            }
            while (Time.time < end);
        }
    }
}
