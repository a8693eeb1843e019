// Stand-in for DOTween (DG.Tweening): tweens of a float or a local position that run over the
// frames of the host's loop, with an ease, an update callback and a completion callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Runs float and local-position tweens from a frame hook: each tick adds Time.deltaTime,
    /// applies the eased fraction, calls onUpdate, and at fraction 1 removes the tween and calls
    /// onComplete.
    /// </summary>
    public delegate void TweenCallback();

    namespace Core
    {
        public delegate T DOGetter<out T>();
        public delegate void DOSetter<in T>(T pNewValue);
    }

    public enum Ease { Linear, InSine }

    public abstract class Tween
    {
        public TweenCallback onUpdate;
        public TweenCallback onComplete;
        /// <summary>
        /// A tween left without SetEase runs Linear here, unlike DOTween, whose default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease;
        internal float duration, elapsed;
        internal bool killed;
        internal abstract void Apply(float t);
        public void Kill() => killed = true;
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;
        internal Tweener(float duration, Action<float> apply) { this.duration = duration; this.apply = apply; }
        internal override void Apply(float t) => apply(t);
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            UnityEngine.Runtime.OnFrame(Tick);
        }

        internal static Tweener Start(float duration, Action<float> apply)
        {
            var t = new Tweener(duration, apply);
            running.Add(t);
            return t;
        }

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Start(duration, t => setter(start + (endValue - start) * t));
        }

        static float Eased(Ease ease, float t) => ease == Ease.InSine ? 1 - (float)Math.Cos(t * Math.PI / 2) : t;

        static void Tick()
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.killed) { running.Remove(tween); continue; }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                tween.Apply(Eased(tween.ease, t));
                tween.onUpdate?.Invoke();
                if (t < 1) continue;
                running.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return DOTween.Start(duration, t => { if (target != null) target.localPosition = start + (endValue - start) * t; });
        }
    }
}
