// Stand-in for the DOTween library (DG.Tweening): a tween moves a value to its end over its duration on the host's simulated clock.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public class Tween
    {
        internal Object target;
        internal Func<Action<float>> begin;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onStart, onComplete;
        internal bool dead;
        Action<float> apply;

        // Reads the start value once the delay has passed; a tween whose target was destroyed dies.
        internal void Advance(float deltaTime)
        {
            dead |= target == null;
            elapsed += deltaTime;
            if (dead || elapsed < delay)
            {
                return;
            }
            if (apply == null)
            {
                apply = begin();
                onStart?.Invoke();
            }
            var total = loops < 0 ? int.MaxValue : Math.Max(loops, 1);
            var time = elapsed - delay;
            var loop = duration > 0 ? (int)(time / duration) : total;
            dead = loop >= total;
            // Progress is applied linearly, with no easing, unlike DOTween, whose default ease is
            // OutQuad.
            var progress = dead ? 1 : time / duration - loop;
            apply(loopType == LoopType.Yoyo && (dead ? total - 1 : loop) % 2 == 1 ? 1 - progress : progress);
            if (dead)
            {
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) => To(target, duration, () => target.color, c => target.color = c, endValue, Lerp);
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => To(target, duration, () => target.color.a, a => target.color = target.color with { a = a }, endValue, Lerp);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => To(target, duration, () => target.alpha, a => target.alpha = a, endValue, Lerp);
        /// <summary>
        /// In this stub the tween moves localPosition.y, unlike DOTween, which tweens the
        /// RectTransform's anchoredPosition.y.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => To(target, duration, () => target.localPosition.y, y => target.localPosition = target.localPosition with { y = y }, endValue, Lerp);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => To(target, duration, () => target.localScale, s => target.localScale = s, Vector3.one * endValue, Lerp);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) => To(target, duration, () => target.position, p => target.position = p, endValue, Lerp);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) => To(target, duration, () => target.localPosition, p => target.localPosition = p, endValue, Lerp);
        public static Tweener DOPixelRect(this Camera target, Rect endValue, float duration) => To(target, duration, () => target.pixelRect, r => target.pixelRect = r, endValue, Lerp);

        static Tweener To<T>(Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () =>
            {
                var start = get();
                return p => set(lerp(start, end, p));
            };
            Host.tweens.Add(tween);
            return tween;
        }

        static float Lerp(float a, float b, float p) => a + (b - a) * p;
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
        static Color Lerp(Color a, Color b, float p) => new(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));
        static Rect Lerp(Rect a, Rect b, float p) => new(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.width, b.width, p), Lerp(a.height, b.height, p));
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}
