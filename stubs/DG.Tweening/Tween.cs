// Stand-in for DOTween: tweens and sequences, each keeping its own elapsed time.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float m_duration;            // one loop
        internal int m_loops = 1;             // -1: infinite
        internal LoopType m_loopType = LoopType.Restart;
        internal Ease m_ease;
        internal float m_delay;
        internal float m_elapsedDelay;
        internal bool m_autoKill = true;
        internal bool m_playing = true;       // plays as soon as it is made
        internal bool m_active = true;        // false once killed
        internal bool m_started;              // start values read
        internal bool m_complete;
        internal float m_position;            // elapsed time after the delay, 0..full duration
        internal int m_completedLoops;
        internal Sequence m_parent;           // set when nested: the sequence drives it
        internal float m_seqStart;            // place in the parent sequence
        internal float m_seqEnd;
        internal TweenCallback m_onComplete;
        internal TweenCallback m_onStepComplete;
        internal TweenCallback m_onUpdate;

        internal Tween(float duration, Ease ease)
        {
            m_duration = duration;
            m_ease = ease;
            DOTween.Add(this);
        }

        // Loops and delay can no longer change once it has started or sits in a sequence.
        internal bool Locked { get { return m_started || m_parent != null; } }

        internal int LoopCount { get { return m_loops < 0 || m_duration <= 0f ? (m_loops < 0 ? 1 : m_loops) : m_loops; } }

        internal bool Infinite { get { return m_loops < 0 && m_duration > 0f; } }

        internal float FullDuration { get { return Infinite ? float.PositiveInfinity : m_duration * LoopCount; } }

        // 0.02 s steps drift by float noise; land on a loop end when that close to it.
        internal float Snap(float pos)
        {
            if (m_duration > 0f)
            {
                float k = (float)Math.Round(pos / m_duration);
                if (k >= 1f && Math.Abs(pos - k * m_duration) < 1E-04f)
                    pos = k * m_duration;
            }
            return pos;
        }

        internal abstract bool TargetLost();

        // Sets the state at time pos (0..full duration); backwards means moving toward the start.
        internal abstract void Render(float pos, bool backwards, bool callbacks);

        internal void Step(float dt)
        {
            if (m_elapsedDelay < m_delay)
            {
                m_elapsedDelay += dt;
                if (m_elapsedDelay + 1E-04f < m_delay)
                    return;
                dt = Math.Max(0f, m_elapsedDelay - m_delay);
                m_elapsedDelay = m_delay;
            }
            Render(Snap(m_position + dt), false, true);
            if (m_complete && m_active)
            {
                m_playing = false;
                if (m_autoKill)
                    DoKill();
            }
        }

        internal void DoRewind(bool includeDelay)
        {
            try
            {
                Render(0f, true, false);
            }
            catch (Exception e)
            {
                DOTween.Report(e);
            }
            m_position = 0f;
            m_completedLoops = 0;
            m_complete = false;
            m_playing = false;
            if (includeDelay)
                m_elapsedDelay = 0f;
        }

        internal virtual void DoKill()
        {
            m_active = false;
            m_playing = false;
        }

        internal void FireCallbacks(bool callbacks, int oldLoops, bool wasComplete)
        {
            if (!callbacks)
                return;
            DOTween.Fire(m_onUpdate);
            for (int i = oldLoops; i < m_completedLoops; i++)
                DOTween.Fire(m_onStepComplete);
            if (m_complete && !wasComplete)
                DOTween.Fire(m_onComplete);
        }
    }

    /// <summary>
    /// A tween of one value. Its setup runs when it starts: it reads the start values and returns
    /// the function that writes the value for an eased fraction (0 = start, 1 = end).
    /// </summary>
    public class Tweener : Tween
    {
        readonly UnityEngine.Object m_target;
        readonly Func<Action<float>> m_setup;
        Action<float> m_apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
            : base(duration, Ease.OutQuad)
        {
            m_target = target;
            m_setup = setup;
        }

        internal override bool TargetLost()
        {
            return !ReferenceEquals(m_target, null) && m_target == null;
        }

        internal override void Render(float pos, bool backwards, bool callbacks)
        {
            pos = Math.Max(0f, Math.Min(Snap(pos), FullDuration));
            if (!m_started)
            {
                if (backwards)
                {
                    m_position = pos;
                    return;
                }
                m_started = true;
                m_apply = m_setup();
            }
            int loops = LoopCount;
            int index;
            int completed;
            float raw;
            bool complete;
            if (m_duration <= 0f)
            {
                complete = !backwards;
                index = complete ? loops - 1 : 0;
                completed = complete ? loops : 0;
                raw = complete ? 1f : 0f;
            }
            else if (!Infinite && pos >= FullDuration)
            {
                complete = true;
                index = loops - 1;
                completed = loops;
                raw = 1f;
            }
            else
            {
                complete = false;
                index = (int)Math.Floor(pos / m_duration);
                completed = index;
                raw = (pos - index * m_duration) / m_duration;
            }
            // A yoyo loop plays the forward loop backwards in time.
            if (m_loopType == LoopType.Yoyo && index % 2 == 1)
                raw = 1f - raw;
            m_apply(DOTween.Evaluate(m_ease, raw));

            int oldLoops = m_completedLoops;
            bool wasComplete = m_complete;
            m_position = pos;
            m_completedLoops = completed;
            m_complete = complete;
            FireCallbacks(callbacks && !backwards, oldLoops, wasComplete);
        }
    }

    /// <summary>
    /// Holds tweens at start offsets and drives them by its own elapsed time; each nested tween
    /// is set at its local time, clamped to its own span.
    /// </summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> m_children = new List<Tween>();

        internal Sequence() : base(0f, Ease.Linear) { }

        public Sequence Append(Tween t)
        {
            return Insert(m_duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || !m_active || Locked || !t.m_active || t.Locked || t == this)
                return this;
            t.m_parent = this;
            t.m_playing = false;
            t.m_autoKill = false;
            if (t.m_loops < 0)
                t.m_loops = 1;
            t.m_seqStart = atPosition + t.m_delay;
            t.m_seqEnd = t.m_seqStart + t.FullDuration;
            t.m_delay = 0f;
            t.m_elapsedDelay = 0f;
            m_children.Add(t);
            if (t.m_seqEnd > m_duration)
                m_duration = t.m_seqEnd;
            return this;
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Tween t in m_children)
                t.DoKill();
        }

        internal override bool TargetLost()
        {
            foreach (Tween t in m_children)
            {
                if (t.TargetLost())
                    return true;
            }
            return false;
        }

        // Time within loop index -> time on the children's timeline (yoyo loops run it backwards).
        float Map(int index, float t)
        {
            if (m_loopType == LoopType.Yoyo && index % 2 == 1)
                t = m_duration - t;
            return m_duration * DOTween.Evaluate(m_ease, t / m_duration);
        }

        // Moves the children from timeline time 'from' to 'to': forward in order, backward in reverse.
        void Drive(float from, float to, bool callbacks)
        {
            if (to >= from)
            {
                for (int i = 0; i < m_children.Count; i++)
                {
                    Tween c = m_children[i];
                    if (c.m_seqStart <= to && c.m_seqEnd >= from)
                        c.Render(to - c.m_seqStart, false, callbacks);
                }
            }
            else
            {
                for (int i = m_children.Count - 1; i >= 0; i--)
                {
                    Tween c = m_children[i];
                    if (c.m_seqStart <= from && c.m_seqEnd >= to)
                        c.Render(to - c.m_seqStart, true, false);
                }
            }
        }

        internal override void Render(float pos, bool backwards, bool callbacks)
        {
            if (!m_started)
            {
                if (backwards)
                    return;
                m_started = true;
            }
            int oldLoops = m_completedLoops;
            bool wasComplete = m_complete;
            if (backwards)
            {
                // Only ever used to go back to the start (Rewind).
                Drive(m_duration, 0f, false);
                m_position = 0f;
                m_completedLoops = 0;
                m_complete = false;
                return;
            }
            float full = FullDuration;
            pos = Math.Max(m_position, Math.Min(pos, full));
            if (m_duration <= 0f)
            {
                Drive(0f, 0f, callbacks);
                m_position = pos;
                m_completedLoops = LoopCount;
                m_complete = true;
                FireCallbacks(callbacks, oldLoops, wasComplete);
                return;
            }
            int index = m_completedLoops;
            float from = m_position;
            while (true)
            {
                float loopStart = index * m_duration;
                float loopEnd = loopStart + m_duration;
                if (pos < loopEnd)
                {
                    Drive(Map(index, from - loopStart), Map(index, pos - loopStart), callbacks);
                    break;
                }
                Drive(Map(index, from - loopStart), Map(index, m_duration), callbacks);
                index++;
                if (!Infinite && index >= LoopCount)
                {
                    m_complete = true;
                    pos = full;
                    break;
                }
                if (m_loopType == LoopType.Restart)
                    Drive(m_duration, 0f, false);
                from = loopEnd;
            }
            m_position = pos;
            m_completedLoops = index;
            FireCallbacks(callbacks, oldLoops, wasComplete);
        }
    }
}
