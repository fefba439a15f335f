// Stand-in for DOTween: settings, controls and the shortcut tweens on engine objects.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.m_active)
                t.m_ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Counts below -1 are kept as given in this stub, where DOTween turns them into -1
            // (infinite loops).
            if (t != null && t.m_active && !t.Locked)
                t.m_loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.m_active && !t.Locked)
            {
                // Counts below -1 are kept as given here too; DOTween makes them -1.
                t.m_loops = loops == 0 ? 1 : loops;
                t.m_loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.m_active && !t.Locked)
            {
                t.m_delay = delay;
                t.m_elapsedDelay = 0f;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.m_active)
                t.m_autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_active)
                t.m_onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_active)
                t.m_onStepComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_active)
                t.m_onUpdate = action;
            return t;
        }
    }

    /// <summary>Controls; a tween nested in a sequence is driven by it and ignores them.</summary>
    public static class TweenExtensions
    {
        static bool Controllable(Tween t)
        {
            return t != null && t.m_active && t.m_parent == null;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Controllable(t) && !t.m_complete)
                t.m_playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Controllable(t))
                t.m_playing = false;
            return t;
        }

        // Back to the start values, paused.
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (Controllable(t))
                t.DoRewind(includeDelay);
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!Controllable(t))
                return;
            t.DoRewind(includeDelay);
            t.m_playing = true;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Controllable(t))
                return;
            if (complete && !t.Infinite && !t.m_complete)
            {
                try
                {
                    t.Render(t.FullDuration, false, true);
                }
                catch (Exception e)
                {
                    DOTween.Report(e);
                }
            }
            t.DoKill();
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.m_active && t.m_playing;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Camera target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color from = target.backgroundColor;
                return f => target.backgroundColor = Color.LerpUnclamped(from, endValue, f);
            });
        }

        public static Tweener DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
        {
            return DOTween.AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return f => target.localScale = Vector3.LerpUnclamped(from, endValue, f);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return f => target.position = Vector3.LerpUnclamped(from, endValue, f);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return f => target.localPosition = Vector3.LerpUnclamped(from, endValue, f);
            });
        }

        /// <summary>
        /// Fast: to the end angles the short way round on each axis; FastBeyond360: straight from
        /// the start angles to the given ones (may turn past 360); LocalAxisAdd: adds the given
        /// angles about the transform's own axes.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion startRotation = target.rotation;
                Vector3 from = startRotation.eulerAngles;
                if (mode == RotateMode.LocalAxisAdd)
                    return f => target.rotation = startRotation * Quaternion.Euler(endValue * f);
                Vector3 change = endValue - from;
                if (mode == RotateMode.Fast)
                    change = new Vector3(ShortAngle(change.x), ShortAngle(change.y), ShortAngle(change.z));
                return f => target.rotation = Quaternion.Euler(from + change * f);
            });
        }

        static float ShortAngle(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            else if (a < -180f) a += 360f;
            return a;
        }

        /// <summary>
        /// Shakes the scale through vibrato * duration random points in the x/y plane, each turned
        /// about half a turn (give or take randomness degrees) from the last, fading in strength
        /// and ending back on the start scale. The points are drawn when the shake starts.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                int count = Math.Max(2, (int)(vibrato * duration));
                Vector3[] points = new Vector3[count];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 0; i < count - 1; i++)
                {
                    if (i > 0)
                        angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    float s = strength * (1f - i / (float)(count - 1));
                    points[i] = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * s, Mathf.Sin(angle * Mathf.Deg2Rad) * s, 0f);
                }
                points[count - 1] = Vector3.zero;
                return f =>
                {
                    float x = Mathf.Clamp01(f) * count;
                    int seg = Math.Min((int)x, count - 1);
                    Vector3 a = seg == 0 ? Vector3.zero : points[seg - 1];
                    target.localScale = from + Vector3.LerpUnclamped(a, points[seg], x - seg);
                };
            });
        }
    }
}
