// Stand-in for the DOTween tween library on the stand-in engine: tweens and sequences advanced by
// the player loop. A tween reads its start value when its delay is over, moves by its ease over its
// duration, lands exactly on its end value, then runs OnComplete; one whose target is destroyed is
// dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutSine, InBack, OutBack }

    public class Tween
    {
        internal object target;
        internal float duration, delay;
        internal Ease ease = Ease.OutQuad;
        internal bool relative;
        internal TweenCallback onComplete;
        internal double elapsed;
        readonly Func<Tween, Action<float>> setup;
        Action<float> apply;

        /// <summary>setup reads the start value and gives the step that sets the value for an eased
        /// fraction, where 1 is exactly the end.</summary>
        internal Tween(object target, float duration, Func<Tween, Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal virtual bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        /// <summary>Moves to time t since the tween began, its delay included; true once done.</summary>
        internal virtual bool Goto(double t)
        {
            if (t < delay) return false;
            if (apply == null) apply = setup(this);
            double k = duration <= 0 ? 1 : (t - delay) / duration;
            bool end = k >= 1 - 1e-6;
            apply(end ? 1f : Evaluate((float)k));
            if (end && onComplete != null) onComplete();
            return end;
        }

        float Evaluate(float k)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.OutSine: return (float)Math.Sin(k * Math.PI / 2);
                case Ease.InBack: return c3 * k * k * k - c1 * k * k;
                case Ease.OutBack: return 1 + c3 * (k - 1) * (k - 1) * (k - 1) + c1 * (k - 1) * (k - 1);
                default: return k * (2 - k);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        readonly HashSet<Tween> finished = new HashSet<Tween>();

        internal Sequence() : base(null, 0, null) { }

        internal override bool TargetGone { get { return items.Exists(i => i.Value.TargetGone); } }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.delay + t.duration);
            return this;
        }

        internal override bool Goto(double t)
        {
            foreach (var item in items)
            {
                if (t >= item.Key && !finished.Contains(item.Value) && item.Value.Goto(t - item.Key)) finished.Add(item.Value);
            }
            if (finished.Count < items.Count) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            PlayerLoop.afterUpdate += Update;
        }

        static void Update()
        {
            foreach (Tween t in active.ToArray())
            {
                if (!active.Contains(t)) continue;
                if (t.TargetGone)
                {
                    active.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                if (t.Goto(t.elapsed)) active.Remove(t);
            }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static int Kill(object target)
        {
            return active.RemoveAll(t => t.target == target);
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is, without its OnComplete; no tween is ignored.</summary>
        public static void Kill(this Tween t)
        {
            if (t != null) DOTween.active.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
