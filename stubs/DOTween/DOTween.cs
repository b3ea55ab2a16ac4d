// Stand-in for DOTween (not DOTween's code): a small tween engine with the part of DG.Tweening that the game calls.
// Tweens advance on the stand-in engine's frames (DOTween.ManualUpdate, called by Engine.Step) by game time (or, after
// SetUpdate(true), time that ignores Time.timeScale), take their start value on their first step,
// land exactly on the end value, then call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only five of DOTween's ease types exist here, so no other ease can be set.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack, OutBack, InOutBack }

    public abstract class Tween
    {
        internal bool independentUpdate;
        internal object target;
        internal TweenCallback onComplete;
        internal bool killed;

        /// <summary>
        /// Takes no complete argument, unlike DOTween's Kill(bool complete = false). A tween killed
        /// here never jumps to its end value and never calls OnComplete.
        /// </summary>
        public void Kill()
        {
            killed = true;
            DOTween.active.Remove(this);
        }

        internal virtual bool Targets(object t) => target != null && ReferenceEquals(target, t);
        internal virtual bool TargetLost => target is UnityEngine.Object o && o == null;
        // Advances by dt; returns the time left over once finished, or -1 while still running.
        internal abstract float Advance(float dt);
    }

    public sealed class Tweener : Tween
    {
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;
        internal Ease ease = Ease.OutQuad;
        float elapsed;
        bool started;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            DOTween.active.Add(this);
        }

        internal override float Advance(float dt)
        {
            if (!started)
            {
                started = true;
                startup?.Invoke();
            }
            elapsed += dt;
            if (elapsed < duration - 1e-5f)
            {
                apply(Eases.Evaluate(ease, elapsed / duration));
                return -1f;
            }
            apply(1f);
            return Math.Max(0f, elapsed - duration);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int current;

        internal Sequence() { DOTween.active.Add(this); }

        /// <summary>
        /// Append is the only way to build a sequence here. DOTween's Join, Insert, AppendInterval
        /// and AppendCallback are absent.
        /// </summary>
        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(t);
            return this;
        }

        internal override bool Targets(object t) => base.Targets(t) || items.Exists(i => i.Targets(t));

        internal override bool TargetLost
        {
            get
            {
                if (base.TargetLost) return true;
                for (int i = current; i < items.Count; i++)
                    if (!items[i].killed && items[i].TargetLost) return true;
                return false;
            }
        }

        internal override float Advance(float dt)
        {
            while (current < items.Count)
            {
                Tween t = items[current];
                if (!t.killed)
                {
                    dt = t.Advance(dt);
                    if (dt < 0f) return -1f;
                    t.killed = true;
                    t.onComplete?.Invoke();
                    if (killed) return -1f;
                }
                current++;
            }
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>
        /// Advances every active tween. DOTween's ManualUpdate moves only tweens set to
        /// UpdateType.Manual. In this stub, this call, made once per Engine.Step, is the only thing
        /// that moves any tween.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetLost)
                {
                    t.Kill();
                    continue;
                }
                if (t.Advance(t.independentUpdate ? unscaledDeltaTime : deltaTime) < 0f || t.killed) continue;
                t.Kill();
                t.onComplete?.Invoke();
            }
        }

        public static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if (!t.Targets(target)) continue;
                t.Kill();
                n++;
            }
            return n;
        }

        public static int KillAll()
        {
            int n = active.Count;
            foreach (Tween t in active) t.killed = true;
            active.Clear();
            return n;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            new Tweener(null, duration, null, k => onVirtualUpdate(Eases.Lerp(from, to, k)));
    }

    public static class TweenExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(t, duration, () => from = t.localScale, k => t.localScale = Eases.Lerp(from, endValue, k));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(t, duration, () => from = t.position, k => t.position = Eases.Lerp(from, endValue, k));
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(r, duration, () => from = r.color.a, k =>
            {
                Color c = r.color;
                c.a = Eases.Lerp(from, endValue, k);
                r.color = c;
            });
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(g, duration, () => from = g.alpha, k => g.alpha = Eases.Lerp(from, endValue, k));
        }

        // Kills the target's tweens (and any sequence holding one) without calling OnComplete.
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }

    internal static class Eases
    {
        const float S = 1.70158f;

        public static float Lerp(float a, float b, float k) => k == 1f ? b : a + (b - a) * k;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float k) =>
            new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: t -= 1f; return t * t * ((S + 1f) * t + S) + 1f;
                default:
                    const float s2 = S * 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s2 + 1f) * t - s2));
                    t -= 2f;
                    return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
            }
        }
    }
}

namespace DG.Tweening.Plugins
{
}
