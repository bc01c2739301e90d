// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Families of three (In, Out, InOut) after Linear, in the order Eases.Evaluate expects.
    public enum Ease
    {
        /// <summary>
        /// This enum has only some of DOTween's eases, so its numbers differ from DOTween's. In
        /// DOTween, Sine eases come right after Linear, and Quart, Quint, Circ, Elastic, Bounce and
        /// Flash eases also exist.
        /// </summary>
        Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack
    }

    internal static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            if (ease == Ease.Linear) return t;
            int family = ((int)ease - 2) / 3;
            switch (((int)ease - 2) % 3)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        private static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return t * t;
                case 1: return t * t * t;
                case 2: return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
                default: return t * t * (2.70158f * t - 1.70158f);
            }
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal bool killed;
        private bool started;
        private float elapsed;
        private int loopsDone;

        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;
        internal abstract void Begin();
        internal abstract void Apply(float easedPosition);

        // Moves to a linear position (0..1) of one loop; start values are read on the first move.
        internal void Goto(float position)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            Apply(Eases.Evaluate(ease, position));
        }

        internal void Step(float deltaTime)
        {
            if (TargetGone)
            {
                Kill();
                return;
            }
            elapsed += deltaTime;
            while (duration > 0f && elapsed >= duration && (loops < 0 || loopsDone + 1 < loops))
            {
                elapsed -= duration;
                loopsDone++;
                Goto(1f);
            }
            if (duration <= 0f || elapsed >= duration)
            {
                Finish(true);
                return;
            }
            Goto(elapsed / duration);
        }

        // Jumps to the end (of the current loop for infinite loops) and stops.
        internal void Finish(bool withCallbacks)
        {
            if (killed) return;
            if (TargetGone)
            {
                Kill();
                return;
            }
            Goto(1f);
            Kill();
            if (withCallbacks && onComplete != null) onComplete();
        }

        public void Complete()
        {
            Finish(true);
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                Finish(true);
                return;
            }
            killed = true;
            DOTween.Remove(this);
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Action begin;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() => begin();
        internal override void Apply(float easedPosition) => apply(easedPosition);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> starts = new List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override bool TargetGone => children.Exists(c => c.TargetGone);
        internal override void Begin() { }

        internal override void Apply(float easedPosition)
        {
            float time = easedPosition * duration;
            for (int i = 0; i < children.Count; i++)
            {
                if (time < starts[i]) break;
                Tween c = children[i];
                float length = c.duration * Math.Max(1, c.loops);
                float local = Math.Min(time - starts[i], length);
                c.Goto(local >= length || c.duration <= 0f ? 1f : (local % c.duration) / c.duration);
            }
        }

        // The tween now plays inside this sequence only (it cannot be completed or killed alone).
        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            t.killed = true;
            starts.Add(duration);
            children.Add(t);
            duration += t.duration * Math.Max(1, t.loops);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // -1 loops forever; 0 or 1 plays once.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Lerp(target, duration, () => target.localScale, v => target.localScale = v,
                (from, t) => Vector3.LerpUnclamped(from, endValue, t));
        }

        // Oscillates around the start scale, dying out; ends exactly at the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Lerp(target, duration, () => target.localScale, v => target.localScale = v, (from, t) =>
            {
                if (t >= 1f) return from;
                float wave = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1f - t);
                return from + punch * (wave < 0f ? wave * elasticity : wave);
            });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Lerp(target, duration, () => target.color, v => target.color = v,
                (from, t) => new Color(from.r, from.g, from.b, from.a + (endValue - from.a) * t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Lerp(target, duration, () => target.alpha, v => target.alpha = v, (from, t) => from + (endValue - from) * t);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Lerp(target, duration, () => target.color, v => target.color = v, (from, t) => new Color(
                from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t,
                from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float end = Math.Clamp(endValue, 0f, 1f);
            return Lerp(target, duration, () => target.fillAmount, v => target.fillAmount = v, (from, t) => from + (end - from) * t);
        }

        // The start value is read when the tween starts playing; value(from, easedPosition) gives each step.
        private static Tweener Lerp<T>(object target, float duration, Func<T> get, Action<T> set, Func<T, float, T> value)
        {
            T from = default(T);
            return DOTween.To(target, duration, () => from = get(), t => set(value(from, t)));
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();
        private static DOTweenRunner runner;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // Completes the running tweens of that target; returns how many.
        public static int Complete(object target, bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    t.Finish(withCallbacks);
                    count++;
                }
            }
            return count;
        }

        internal static Tweener To(object target, float duration, Action begin, Action<float> apply)
        {
            return Add(new Tweener(target, duration, begin, apply));
        }

        private static T Add<T>(T tween) where T : Tween
        {
            active.Add(tween);
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            active.Remove(tween);
        }

        // Tweens advance in creation order; one failing callback does not stop the others.
        internal static void Step(float deltaTime)
        {
            Exception first = null;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                try
                {
                    t.Step(deltaTime);
                }
                catch (Exception e)
                {
                    if (first == null) first = e;
                    else Debug.LogException(e);
                }
            }
            // Here the first exception from any tween is rethrown after all tweens have stepped,
            // and later ones are only logged. DOTween in safe mode catches errors in tween
            // callbacks and logs them as warnings instead of passing them on.
            if (first != null) ExceptionDispatchInfo.Capture(first).Throw();
        }
    }
}
