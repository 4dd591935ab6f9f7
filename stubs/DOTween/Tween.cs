// Stand-in for the DOTween tween engine's tween types (plugin not available here).
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Linear,
        OutCubic,
        Flash,
        OutBounce
    }

    public enum PathType
    {
        CatmullRom = 1
    }

    public enum PathMode
    {
        Full3D = 1
    }

    // One running tween: the shortcut that made it supplies how to read start values and set a value.
    public abstract class Tween
    {
        internal Object target; // null for virtual tweens; a destroyed target stops the tween
        internal float duration;
        internal float delay;
        internal float position; // time run so far, delay included
        internal Ease ease;
        internal bool unscaled;
        internal bool started;
        internal bool active = true;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal System.Action startup; // takes the start values when the delay is over
        internal System.Action<float> apply; // sets the value for an eased fraction 0..1

        internal float ElapsedTime
        {
            get { return Mathf.Clamp(position - delay, 0f, duration); }
        }

        internal void Advance(float deltaTime)
        {
            if (target is not null && target == null)
            {
                active = false;
                return;
            }
            position += deltaTime;
            if (position < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                startup?.Invoke();
                onStart?.Invoke();
            }
            if (!active)
            {
                return;
            }
            float elapsed = ElapsedTime;
            apply(duration > 0f ? EaseCurve.Evaluate(ease, elapsed / duration) : 1f);
            onUpdate?.Invoke();
            if (active && elapsed >= duration)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        // Completing jumps to the end value and calls OnComplete (and OnStart if it never started).
        internal void Stop(bool complete)
        {
            if (active && complete)
            {
                position = delay + duration;
                Advance(0f);
            }
            active = false;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.Flash:
                    // On, off, on: reaches the end value at a third, falls back, ends on it.
                    return System.MathF.Abs(System.MathF.Sin(t * 1.5f * System.MathF.PI));
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return t;
            }
        }

        // Falls to the end value and bounces off it three times, each bounce lower.
        static float Bounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TPlugOptions plugOptions;
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct PathOptions
    {
        internal float lookAhead; // above zero once SetLookAt was called: fraction of the path to look ahead
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Waypoints joined by straight segments, walked at constant speed.
    public class Path
    {
        readonly Vector3[] points;
        readonly float[] lengths; // length travelled up to each point

        internal Path(Vector3[] points)
        {
            this.points = points;
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }
        }

        internal Vector3 Point(float t)
        {
            float total = lengths[lengths.Length - 1];
            float at = Mathf.Clamp01(t) * total;
            for (int i = 1; i < points.Length; i++)
            {
                if (at <= lengths[i] || i == points.Length - 1)
                {
                    float segment = lengths[i] - lengths[i - 1];
                    float f = segment > 0f ? (at - lengths[i - 1]) / segment : 1f;
                    return points[i - 1] + (points[i] - points[i - 1]) * f;
                }
            }
            return points[0];
        }
    }
}
