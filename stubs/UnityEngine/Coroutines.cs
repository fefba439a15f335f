// Stand-in for the Unity engine: coroutines, yield instructions and Invoke timers, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Resumes the coroutine in the Update phase once this many seconds of game time have passed
    /// (1 second = 50 frames).
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>
    /// Resumes the coroutine after the next physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// Resumes the coroutine at the end of the frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine; yielding it waits until it has ended.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_startName;
        internal string m_label;
        internal bool m_done;

        internal CoroutineRunner.Wait m_wait;
        internal int m_stamp;
        internal int m_yieldFrame;
        internal int m_resumeFrame;
        internal Coroutine m_target;
        internal WWW m_web;

        internal Coroutine()
        {
        }
    }

    internal static class CoroutineRunner
    {
        internal enum Wait
        {
            NextFrame,
            FixedUpdate,
            Seconds,
            EndOfFrame,
            Routine,
            Web
        }

        private sealed class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public int Frame;
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();
        private static readonly List<Timer> s_timers = new List<Timer>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_named = new Dictionary<(Type, string), MethodInfo>();

        // Raised at the start of each resume phase. A coroutine resumes in a phase only if it
        // yielded before that phase began, so yielding again inside the phase waits for the next.
        private static int s_stamp;

        /// <summary>
        /// Whole frames for a span of game time, e.g. 1 s -> 50, 0.3 s -> 15 (at least 1).
        /// </summary>
        internal static int Frames(float seconds)
        {
            double frames = Math.Ceiling(seconds / (double)Time.fixedDeltaTime - 1e-3);
            return Math.Max(1, (int)frames);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string startName, string label)
        {
            if (routine == null)
                return null;
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Console.Out.WriteLine("[log] Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_routine = routine;
            c.m_startName = startName;
            c.m_label = label ?? startName ?? LabelOf(routine);
            s_running.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>
        /// The method name from a compiler iterator type such as "&lt;MoveCircle&gt;d__12".
        /// </summary>
        private static string LabelOf(IEnumerator routine)
        {
            string name = routine.GetType().Name;
            int open = name.IndexOf('<');
            int close = name.IndexOf('>');
            return open >= 0 && close > open + 1 ? name.Substring(open + 1, close - open - 1) : name;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string methodName, object value)
        {
            MethodInfo method = Named(owner.GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Console.Out.WriteLine("[log] Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try
            {
                object[] args = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
                routine = (IEnumerator)method.Invoke(owner, args);
            }
            catch (Exception e)
            {
                EngineCore.ReportError(owner, methodName, e);
                return null;
            }
            return Start(owner, routine, methodName, methodName);
        }

        /// <summary>
        /// An instance method by name (any visibility, base classes too) taking no argument or one.
        /// </summary>
        private static MethodInfo Named(Type type, string name)
        {
            if (s_named.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_named[(type, name)] = found;
            return found;
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_running)
            {
                if (ReferenceEquals(c.m_owner, owner) && c.m_startName == methodName)
                    c.m_done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running)
            {
                if (ReferenceEquals(c.m_owner, owner))
                    c.m_done = true;
            }
        }

        private static void Resume(Coroutine c)
        {
            bool more;
            try
            {
                more = c.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                EngineCore.ReportError(c.m_owner, c.m_label, e);
                more = false;
            }
            if (c.m_done)
                return;
            if (!more)
            {
                c.m_done = true;
                return;
            }
            object current = c.m_routine.Current;
            c.m_stamp = s_stamp;
            c.m_yieldFrame = EngineCore.s_frame;
            c.m_target = null;
            c.m_web = null;
            // Any other yielded value waits one frame here, including an IEnumerator or a
            // CustomYieldInstruction; Unity runs a yielded IEnumerator as a nested coroutine and
            // keeps polling a CustomYieldInstruction until it finishes.
            if (current is WaitForFixedUpdate)
                c.m_wait = Wait.FixedUpdate;
            else if (current is WaitForEndOfFrame)
                c.m_wait = Wait.EndOfFrame;
            else if (current is WaitForSeconds seconds)
            {
                c.m_wait = Wait.Seconds;
                // The wait is fixed as a count of 0.02 s frames when the value is yielded. Unity's
                // WaitForSeconds measures scaled game time, and the length of a frame varies
                // there.
                c.m_resumeFrame = EngineCore.s_frame + Frames(seconds.m_seconds);
            }
            else if (current is Coroutine target)
            {
                c.m_wait = Wait.Routine;
                c.m_target = target;
            }
            else if (current is WWW web)
            {
                c.m_wait = Wait.Web;
                c.m_web = web;
            }
            else
                c.m_wait = Wait.NextFrame;
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.m_wait)
            {
                case Wait.NextFrame:
                    // yield return null: after the Updates of the next frame.
                    return EngineCore.s_frame > c.m_yieldFrame;
                case Wait.Seconds:
                    return EngineCore.s_frame >= c.m_resumeFrame;
                case Wait.Routine:
                    return c.m_target.m_done;
                case Wait.Web:
                    return c.m_web.isDone;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Physics phase: coroutines waiting on WaitForFixedUpdate.
        /// </summary>
        internal static void ResumeFixed()
        {
            // Every frame here has exactly one physics step, so this phase runs once per frame;
            // Unity may run zero or several fixed steps in one frame.
            ResumeWhere(c => c.m_wait == Wait.FixedUpdate);
        }

        /// <summary>
        /// Update phase: null, WaitForSeconds, Coroutine and WWW waits.
        /// </summary>
        internal static void ResumeUpdate()
        {
            ResumeWhere(Ready);
        }

        internal static void ResumeEndOfFrame()
        {
            ResumeWhere(c => c.m_wait == Wait.EndOfFrame);
        }

        private static void ResumeWhere(Func<Coroutine, bool> ready)
        {
            int stamp = ++s_stamp;
            int count = s_running.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = s_running[i];
                if (!c.m_done && c.m_stamp < stamp && ready(c))
                    Resume(c);
            }
        }

        /// <summary>
        /// Drops ended coroutines and timers of destroyed behaviours (end of frame).
        /// </summary>
        internal static void Compact()
        {
            s_running.RemoveAll(c => c.m_done);
            s_timers.RemoveAll(t => t.Owner.m_destroyed);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            s_timers.Add(new Timer { Owner = owner, Method = methodName, Frame = EngineCore.s_frame + Frames(time) });
        }

        internal static void RunInvokes()
        {
            if (s_timers.Count == 0)
                return;
            List<Timer> due = s_timers.FindAll(t => EngineCore.s_frame >= t.Frame);
            if (due.Count == 0)
                return;
            s_timers.RemoveAll(t => EngineCore.s_frame >= t.Frame);
            foreach (Timer t in due)
            {
                if (t.Owner.m_destroyed)
                    continue;
                MethodInfo method = Named(t.Owner.GetType(), t.Method);
                if (method == null || method.GetParameters().Length != 0)
                {
                    Console.Out.WriteLine("[log] Trying to Invoke method: " + t.Owner.GetType().Name + "." + t.Method + " couldn't be called.");
                    continue;
                }
                try
                {
                    method.Invoke(t.Owner, null);
                }
                catch (Exception e)
                {
                    EngineCore.ReportError(t.Owner, t.Method, e);
                }
            }
        }
    }
}
