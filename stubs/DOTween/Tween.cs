// Stand-in of DOTween's tweens (Tween, Tweener, Sequence, TweenCallback, OnComplete) and of the engine that runs them.
// Tweens advance once a frame on the stand-in engine's PlayerLoop.OnUpdate by Time.deltaTime (scaled time),
// ease linearly, and are dropped when their target is destroyed or the engine is reset.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        /// <summary>The object the tween works on; once it is destroyed the tween is killed.</summary>
        internal readonly Object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool alive;
        internal TweenCallback onComplete;

        internal Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        /// <summary>Takes the start values, at the tween's first frame.</summary>
        internal abstract void Begin();

        /// <summary>Sets the target to where the tween is at progress (0 to 1, linear).</summary>
        internal abstract void Apply(float progress);
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Object target, float duration) : base(target, duration)
        {
        }
    }

    /// <summary>A tweener that works through the two functions it is given.</summary>
    internal sealed class ActionTweener : Tweener
    {
        private readonly Action begin;
        private readonly Action<float> apply;

        internal ActionTweener(Object target, float duration, Action begin, Action<float> apply) : base(target, duration)
        {
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin()
        {
            begin();
        }

        internal override void Apply(float progress)
        {
            apply(progress);
        }
    }

    /// <summary>Tweens placed on one time line, each starting at its own time.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

        internal Sequence(Object target) : base(target, 0f)
        {
        }

        internal void Insert(float atPosition, Tween tween)
        {
            children.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.duration);
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float progress)
        {
            float position = progress * duration;
            foreach (KeyValuePair<float, Tween> child in children)
            {
                Tween tween = child.Value;
                if (position < child.Key)
                {
                    continue;
                }
                if (!tween.started)
                {
                    tween.started = true;
                    tween.Begin();
                }
                tween.Apply(tween.duration <= 0f ? 1f : Math.Min(1f, (position - child.Key) / tween.duration));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>The running tweens, stepped once a frame by the engine.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            PlayerLoop.OnUpdate += Update;
            PlayerLoop.OnReset += Reset;
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            tween.alive = true;
            tweens.Add(tween);
            return tween;
        }

        private static void Reset()
        {
            foreach (Tween tween in tweens)
            {
                tween.alive = false;
            }
            tweens.Clear();
            // Subscribed once; taken off and put back so that it stays exactly once after any reset.
            PlayerLoop.OnUpdate -= Update;
            PlayerLoop.OnUpdate += Update;
        }

        private static void Update()
        {
            if (tweens.Count == 0)
            {
                return;
            }
            // Tweens made during this pass (by an OnComplete) start on the next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.alive)
                {
                    continue;
                }
                if (!tween.target)
                {
                    Kill(tween);
                    continue;
                }
                try
                {
                    if (!tween.started)
                    {
                        tween.started = true;
                        tween.Begin();
                    }
                    tween.elapsed += Time.deltaTime;
                    float progress = tween.duration <= 0f ? 1f : Math.Min(1f, tween.elapsed / tween.duration);
                    tween.Apply(progress);
                    if (progress < 1f)
                    {
                        continue;
                    }
                    Kill(tween);
                    tween.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    // A tween that throws is dropped, and the frame goes on.
                    Kill(tween);
                    Debug.LogException(e);
                }
            }
        }

        private static void Kill(Tween tween)
        {
            tween.alive = false;
            tweens.Remove(tween);
        }
    }
}
