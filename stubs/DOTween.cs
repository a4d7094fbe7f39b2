// Stand-in for DOTween (DG.Tweening), which can't be had here: a tween moves a value from where it is
// to its end value over its duration in engine time, eased, ends on the end value, then calls OnComplete.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutElastic,
        InOutExpo
    }

    public class Tween
    {
        Func<float, float> ease = t => t * (2 - t);
        Action onComplete;

        public Tween SetEase(Ease e)
        {
            ease = e == Ease.OutElastic ? OutElastic : InOutExpo;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        static float OutElastic(float t) =>
            t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3) + 1);

        static float InOutExpo(float t) =>
            t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5 ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, 10 - 20 * t)) / 2;

        internal static Tween Run(float from, float to, float duration, Action<float> set)
        {
            Tween tween = new Tween();
            double start = Engine.time;
            Engine.tweens.Add(() =>
            {
                float t = (float)Math.Min(1, (Engine.time - start) / duration);
                set(t >= 1 ? to : from + (to - from) * tween.ease(t));
                if (t >= 1)
                    tween.onComplete?.Invoke();
                return t >= 1;
            });
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween, which tweens each axis from its own current value to endValue, this stub
        /// starts all three axes from localScale.x and keeps them equal throughout.
        /// </summary>
        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            Tween.Run(target.localScale.x, endValue, duration, v => target.localScale = new Vector3(v, v, v));

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tween.Run(target.alpha, endValue, duration, v => target.alpha = v);

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping) =>
            Tween.Run(target.anchoredPosition.y, endValue, duration,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? (float)Math.Round(v) : v));
    }
}
