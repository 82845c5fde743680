// Stand-in for DOTween: not the library; tweens advance with the stand-in engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only three of the many eases in DOTween's Ease enum.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
    }

    /// <summary>
    /// Takes its start values when its delay has passed, then sets the eased progress each frame.
    /// </summary>
    public class Tween
    {
        internal object target;
        internal bool killed;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float delay;
        private float elapsed;
        private Ease ease = Ease.OutQuad;
        private TweenCallback onComplete;

        internal Tween(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        public Tween OnComplete(TweenCallback action)
        {
            this.onComplete = action;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// Returns true once the tween has reached its end.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            this.delay -= deltaTime;
            if (this.delay > 0.0f)
                return false;
            this.elapsed += -this.delay;
            this.delay = 0.0f;
            this.apply ??= this.begin();

            var t = this.duration > 0.0f ? Math.Min(1.0f, this.elapsed / this.duration) : 1.0f;
            this.apply(this.ease == Ease.InQuad ? t * t : this.ease == Ease.OutQuad ? t * (2.0f - t) : t);
            return t >= 1.0f;
        }

        internal void Complete()
        {
            try
            {
                this.onComplete?.Invoke();
            }
            catch (Exception exception)
            {
                Console.WriteLine($"{exception.GetType().Name}: {exception.Message} (tween callback)");
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Marks the target's tweens to be dropped at the next Advance without running their
        /// OnComplete. DOTween's Kill also takes an optional complete flag and returns how many
        /// tweens it killed; this one has neither.
        /// </summary>
        public static void Kill(object target)
        {
            foreach (var tween in tweens)
            {
                if (ReferenceEquals(tween.target, target))
                    tween.killed = true;
            }
        }

        internal static Tween Add(object target, float duration, Func<Action<float>> begin)
        {
            var tween = new Tween(target, duration, begin);
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Advances every tween one frame; a tween whose target was destroyed is dropped.
        /// </summary>
        internal static void Advance(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.killed || (tween.target is UnityEngine.Object target && !target))
                {
                    tweens.Remove(tween);
                }
                else if (tween.Advance(deltaTime))
                {
                    tweens.Remove(tween);
                    tween.Complete();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Moves from where the transform is through the points, at an even speed along the
        /// straight segments.
        /// </summary>
        public static Tween DOPath(this Transform target, Vector3[] path, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                var points = new List<Vector3> { target.position };
                points.AddRange(path);
                var length = 0.0f;
                for (int i = 1; i < points.Count; i++)
                    length += Vector3.Distance(points[i - 1], points[i]);

                return t =>
                {
                    var distance = t * length;
                    for (int i = 1; i < points.Count; i++)
                    {
                        var segment = Vector3.Distance(points[i - 1], points[i]);
                        if (distance <= segment && segment > 0.0f)
                        {
                            target.position = points[i - 1] + (points[i] - points[i - 1]) * (distance / segment);
                            return;
                        }
                        distance -= segment;
                    }
                    target.position = points[points.Count - 1];
                };
            });
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                var start = target.position.y;
                return t => target.position = new Vector3(target.position.x, start + (endValue - start) * t, target.position.z);
            });
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                var start = target.color;
                return t => target.color = new Color(start.r, start.g, start.b, start.a + (endValue - start.a) * t);
            });
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                var start = target.alpha;
                return t => target.alpha = start + (endValue - start) * t;
            });
        }
    }
}
