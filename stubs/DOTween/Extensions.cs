// Stand-in for the DOTween shortcut and settings extensions (plugin not available here).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return Tweens.New<Vector3, Vector3, VectorOptions>(target, duration, () => start = target.localScale, f => target.localScale = Tweens.Lerp(start, endValue, f));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping flag is ignored in this stub, here and in the other move shortcuts,
            // unlike DOTween, where true rounds each value to whole numbers.
            return Move(target, duration, false, -1, endValue);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, false, 0, new Vector3(endValue, 0f, 0f));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, false, 1, new Vector3(0f, endValue, 0f));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, false, 2, new Vector3(0f, 0f, endValue));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, true, -1, endValue);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, true, 0, new Vector3(endValue, 0f, 0f));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, true, 1, new Vector3(0f, endValue, 0f));
        }

        // Swings the scale out by punch and back, vibrato half-waves shrinking to nothing at the end.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = default;
            return Tweens.New<Vector3, Vector3, VectorOptions>(target, duration, () => start = target.localScale, f =>
            {
                float wave = MathF.Sin(f * vibrato * MathF.PI);
                target.localScale = start + punch * ((wave < 0f ? wave * elasticity : wave) * (1f - f));
            });
        }

        // Jumps the local position through vibrato random offsets, each turned from the opposite of
        // the last by up to randomness degrees, and back to where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = default;
            var offsets = new Vector3[Mathf.Max(vibrato, 1) + 2];
            return Tweens.New<Vector3, Vector3, VectorOptions>(target, duration, () =>
            {
                start = target.localPosition;
                Vector3 dir = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), 0f) * Vector3.forward;
                for (int i = 1; i < offsets.Length - 1; i++)
                {
                    float fade = fadeOut ? 1f - (i - 1f) / (offsets.Length - 2) : 1f;
                    offsets[i] = dir * (strength * fade);
                    dir = Quaternion.Euler(Random.Range(-randomness, randomness), Random.Range(-randomness, randomness), 0f) * -dir;
                }
            }, f =>
            {
                float at = f * (offsets.Length - 1);
                int i = Mathf.Min((int)at, offsets.Length - 2);
                target.localPosition = start + Tweens.Lerp(offsets[i], offsets[i + 1], at - i);
            });
        }

        // Straight segments from the current position through the waypoints (the path type is not
        // drawn as a curve here).
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = 0, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // The pathMode, resolution and gizmoColor arguments are ignored in this stub too,
            // while DOTween uses resolution for curved paths and gizmoColor for the editor gizmo.
            var points = new Vector3[path.Length + 1];
            path.CopyTo(points, 1);
            Path p = null;
            TweenerCore<Vector3, Path, PathOptions> tween = null;
            tween = Tweens.New<Vector3, Path, PathOptions>(target, duration, () =>
            {
                points[0] = target.position;
                p = new Path(points);
            }, f =>
            {
                target.position = p.Point(f);
                float ahead = tween.plugOptions.lookAhead;
                if (ahead > 0f)
                {
                    Vector3 dir = p.Point(Mathf.Min(f + ahead, 1f)) - p.Point(Mathf.Min(f, 1f - ahead));
                    if (dir.sqrMagnitude > 0f)
                    {
                        target.LookAt(target.position + dir, Vector3.up);
                    }
                }
            });
            return tween;
        }

        // One axis (0, 1, 2) or all (-1); a one-axis move leaves the other axes to other tweens.
        static TweenerCore<Vector3, Vector3, VectorOptions> Move(Transform target, float duration, bool local, int axis, Vector3 endValue)
        {
            Vector3 start = default;
            return Tweens.New<Vector3, Vector3, VectorOptions>(target, duration, () => start = Position(target, local), f =>
            {
                Vector3 v = Tweens.Lerp(start, endValue, f);
                if (axis >= 0)
                {
                    Vector3 now = Position(target, local);
                    v = new Vector3(axis == 0 ? v.x : now.x, axis == 1 ? v.y : now.y, axis == 2 ? v.z : now.z);
                }
                if (local)
                {
                    target.localPosition = v;
                }
                else
                {
                    target.position = v;
                }
            });
        }

        static Vector3 Position(Transform target, bool local)
        {
            return local ? target.localPosition : target.position;
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = default;
            return Tweens.New<Color, Color, ColorOptions>(target, duration, () => start = target.color, f => target.color = Color.Lerp(start, endValue, f));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return ((Graphic)target).DOColor(endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return Tweens.New<float, float, FloatOptions>(target, duration, () => start = target.alpha, f => target.alpha = start + (endValue - start) * f);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return Tweens.New<float, float, FloatOptions>(null, duration, null, f => onVirtualUpdate(from + (to - from) * f));
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            TweenerCore<float, float, FloatOptions> tween = Tweens.New<float, float, FloatOptions>(null, delay, null, f => { });
            tween.onComplete = callback;
            tween.unscaled = ignoreTimeScale;
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // A custom curve is played as Linear here.
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = Ease.Linear;
            return t;
        }

        // true: runs on unscaled time, so it goes on while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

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

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            // The forwardDirection and up arguments are ignored in this stub, and the target
            // always turns with world up, unlike DOTween, which uses them when given.
            t.plugOptions.lookAhead = Mathf.Max(lookAhead, 0.0001f);
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Stop(complete);
        }

        // Seconds played, delay not counted.
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            // The includeLoops flag is ignored because this stub has no loops, while DOTween
            // counts the completed loops when it is true.
            return t.ElapsedTime;
        }
    }

    internal static class Tweens
    {
        internal static TweenerCore<T1, T2, TPlugOptions> New<T1, T2, TPlugOptions>(Object target, float duration, Action startup, Action<float> apply) where TPlugOptions : struct
        {
            var tween = new TweenerCore<T1, T2, TPlugOptions> { target = target, duration = duration, startup = startup, apply = apply };
            return DOTween.Add(tween);
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
