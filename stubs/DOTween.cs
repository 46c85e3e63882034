// Stand-in for DOTween (DG.Tweening): tweens that advance in the player loop each frame, in scaled or
// unscaled game time, with the eases, loops, From, callbacks and kills the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutBack, InOutCirc }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled;
        internal TweenCallback onComplete;
        internal Action<float> apply;
        internal Action<float> from;

        internal static float Eased(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.OutBack: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.InOutCirc:
                    return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default
            }
        }

        /// <summary>Advances by dt; true once every loop has played.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            int loop = duration <= 0 ? 0 : (int)(elapsed / duration);
            bool done = loops >= 0 && loop >= loops;
            float t = done ? 1 : duration <= 0 ? 1 : elapsed / duration - loop;
            if (done && loopType == LoopType.Yoyo && loops % 2 == 0) t = 0;
            else if (!done && loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Eased(ease, t));
            return done;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            // The start value is read when the tween is made. DOTween reads it when the tween
            // starts, so a value changed between creation and the first update is ignored here but
            // used by DOTween.
            T start = get();
            var t = new Tweener { target = target, duration = duration };
            t.apply = k => set(lerp(start, end, k));
            t.from = k => start = (T)(object)k;
            tweens.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, k) => a + (b - a) * k);

        public static int Kill(object target, bool complete = false)
        {
            var gone = tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in gone)
            {
                tweens.Remove(t);
                if (complete) { t.apply(1); t.onComplete?.Invoke(); }
            }
            return gone.Count;
        }

        internal static void Step()
        {
            foreach (var t in tweens.ToList())
            {
                if (!tweens.Contains(t)) continue;
                if (t.target is UnityEngine.Object o && !o) { tweens.Remove(t); continue; }
                if (!t.unscaled && Time.timeScale == 0) continue;
                bool done = false;
                Host.Safe(() => done = t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
                if (done && tweens.Remove(t)) Host.Safe(() => t.onComplete?.Invoke());
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { (t.loops, t.loopType) = (loops, loopType); return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Starts the tween from value instead of the current one, applied at once.</summary>
        public static Tweener From(this Tweener t, float value)
        {
            t.from(value);
            t.apply(0);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;
        static float Lerp(float a, float b, float k) => a + (b - a) * k;

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, Lerp);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOFade(this Image img, float endValue, float duration) =>
            DOTween.Make(img, () => img.color.a, a => img.color = new Color(img.color.r, img.color.g, img.color.b, a), endValue, duration, Lerp);

        public static Tweener DOFade(this SpriteRenderer sr, float endValue, float duration) =>
            DOTween.Make(sr, () => sr.color.a, a => sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, a), endValue, duration, Lerp);

        public static Tweener DOFillAmount(this Image img, float endValue, float duration) =>
            DOTween.Make(img, () => img.fillAmount, v => img.fillAmount = v, endValue, duration, Lerp);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
