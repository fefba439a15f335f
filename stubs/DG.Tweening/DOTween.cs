// Stand-in for DOTween: the tween manager, stepped once per frame on the engine's clock, and its enums and eases.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InQuint, InCirc, OutCirc, InBack, OutBack, InOutExpo }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        internal static void Add(Tween t) { s_tweens.Add(t); }

        public static DG.Tweening.Sequence Sequence()
        {
            return new DG.Tweening.Sequence();
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                Color from = getter();
                return f => setter(Color.LerpUnclamped(from, endValue, f));
            });
        }

        // Only the alpha moves; the other channels are read afresh on each update.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return AlphaTween(null, getter, setter, endValue, duration);
        }

        internal static Tweener AlphaTween(UnityEngine.Object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = getter().a;
                return f =>
                {
                    Color c = getter();
                    c.a = from + (endValue - from) * f;
                    setter(c);
                };
            });
        }

        // None moves all three axes to endValue; X, Y or Z moves that axis only.
        public static Tweener ToAxis(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float endValue, float duration, AxisConstraint axisConstraint = AxisConstraint.X)
        {
            return new Tweener(null, duration, () =>
            {
                Vector3 from = getter();
                return f =>
                {
                    Vector3 v = axisConstraint == AxisConstraint.None ? Vector3.LerpUnclamped(from, new Vector3(endValue, endValue, endValue), f) : getter();
                    if (axisConstraint == AxisConstraint.X) v.x = from.x + (endValue - from.x) * f;
                    else if (axisConstraint == AxisConstraint.Y) v.y = from.y + (endValue - from.y) * f;
                    else if (axisConstraint == AxisConstraint.Z) v.z = from.z + (endValue - from.z) * f;
                    setter(v);
                };
            });
        }

        /// <summary>
        /// Called by the engine once per frame: advances every live, playing, top-level tween by
        /// deltaTime, in creation order. Tweens made during this call wait for the next frame.
        /// </summary>
        public static void EngineStep(float deltaTime)
        {
            Tween[] snapshot = s_tweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.m_active || t.m_parent != null || !t.m_playing)
                    continue;
                if (t.TargetLost())
                {
                    t.m_active = false;
                    continue;
                }
                try
                {
                    t.Step(deltaTime);
                }
                catch (Exception e)
                {
                    Report(e);
                    t.m_active = false;
                }
            }
            s_tweens.RemoveAll(t => !t.m_active || t.m_parent != null);
        }

        internal static void Report(Exception e)
        {
            // Errors only go to the console in this stub; DOTween logs them as warnings through
            // Unity's Debug log.
            Console.WriteLine("[error] tween: " + e.Message);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        // Penner's easing equations on t in [0, 1].
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc:
                    {
                        float u = t - 1f;
                        return (float)Math.Sqrt(1f - u * u);
                    }
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return u * u * ((s + 1f) * u + s) + 1f;
                    }
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    if (t < 0.5f) return 0.5f * (float)Math.Pow(2.0, 10.0 * (2f * t - 1f));
                    return 0.5f * (2f - (float)Math.Pow(2.0, -10.0 * (2f * t - 1f)));
            }
            return t;
        }
    }
}
