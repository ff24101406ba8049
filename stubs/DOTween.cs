// Stand-in for DOTween (DG.Tweening): a small tween engine advanced by the engine's frame step.
// A tween takes its start value when it starts and lands on its end value at its duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        Linear,
        InOutCubic
    }

    public enum LoopType
    {
        Restart,
        Incremental
    }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool started, done;
        private Action onComplete;

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// -1 loops forever; Incremental adds the change again on every loop.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public bool IsPlaying()
        {
            return !done;
        }

        public virtual void Kill()
        {
            done = true;
            DOTween.active.Remove(this);
        }

        internal void Advance(float dt)
        {
            Begin();
            elapsed += dt;
            int loop = (int)(elapsed / duration);
            if (loops >= 0 && loop >= loops)
            {
                Render(1f, loops - 1);
                Kill();
                onComplete?.Invoke();
            }
            else
            {
                Render(Evaluate(ease, elapsed / duration - loop), loop);
            }
        }

        internal void Begin()
        {
            if (!started)
            {
                started = true;
                Capture();
            }
        }

        internal virtual void Capture()
        {
        }

        internal virtual void Render(float t, int loop)
        {
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
                default:
                    return t * (2f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 to;
        private Vector3 from;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.to = to;
            this.duration = duration;
        }

        internal override void Capture()
        {
            from = getter();
        }

        internal override void Render(float t, int loop)
        {
            float k = loopType == LoopType.Incremental ? loop : 0;
            setter(new Vector3(Mix(from.x, to.x, t, k), Mix(from.y, to.y, t, k), Mix(from.z, to.z, t, k)));
        }

        private static float Mix(float a, float b, float t, float k)
        {
            return a * (1f - t) + b * t + (b - a) * k;
        }
    }

    /// <summary>
    /// Its own ease shapes the sequence's time; each inserted tween keeps its own ease.
    /// </summary>
    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.active.Remove(tween);
            items.Add((atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.duration);
            return this;
        }

        public override void Kill()
        {
            base.Kill();
            items.ForEach(item => item.tween.done = true);
        }

        internal override void Render(float t, int loop)
        {
            foreach ((float at, Tween tween) in items)
            {
                tween.Begin();
                tween.Render(Evaluate(tween.ease, Math.Clamp((t * duration - at) / tween.duration, 0f, 1f)), 0);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            active.Add(tween);
            return tween;
        }

        /// <summary>
        /// A tweener whose target was destroyed is killed, as DOTween's safe mode does.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Tween tween in active.ToArray())
            {
                if (tween is Tweener tweener && !tweener.target)
                {
                    tween.Kill();
                }
                else if (!tween.done)
                {
                    tween.Advance(dt);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => new Vector3(target.alpha, 0f, 0f), v => target.alpha = v.x, new Vector3(endValue, 0f, 0f), duration));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => new Vector3(target.anchoredPosition.x, 0f, 0f), v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), new Vector3(endValue, 0f, 0f), duration));
        }

        /// <summary>
        /// DOTween's default RotateMode.Fast turns the shortest way. This stub blends each Euler
        /// angle on its own, so going from 350 to 10 it turns 340 degrees back.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration));
        }
    }
}
