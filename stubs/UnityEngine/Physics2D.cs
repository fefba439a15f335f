// Stand-in for the Unity engine: 2D colliders, trigger enter/stay each physics step, and OnMouseDown picking.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField]
        private Vector2 m_offset;

        // Raised whenever the collider stops taking part (disabled, deactivated, destroyed), so a
        // later overlap starts with Enter again.
        internal int m_generation;

        public Vector2 offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        internal virtual TriggerWorld.Shape WorldShape() { return default(TriggerWorld.Shape); }

        internal Vector3 WorldCenter()
        {
            return transform.TransformPoint(new Vector3(m_offset.x, m_offset.y, 0f));
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField]
        private float m_radius = 0.5f;

        public float radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }

        /// <summary>
        /// The radius grows with the larger of the x and y world scales.
        /// </summary>
        internal override TriggerWorld.Shape WorldShape()
        {
            Vector3 center = WorldCenter();
            Vector3 scale = transform.lossyScale;
            TriggerWorld.Shape s = new TriggerWorld.Shape();
            s.Kind = 1;
            s.X = center.x;
            s.Y = center.y;
            s.Radius = m_radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return s;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        /// <summary>
        /// Scaled by the world scale and turned with the transform's world rotation.
        /// </summary>
        internal override TriggerWorld.Shape WorldShape()
        {
            Vector3 center = WorldCenter();
            Vector3 scale = transform.lossyScale;
            Vector3 right = transform.rotation * new Vector3(1f, 0f, 0f);
            float length = (float)Math.Sqrt(right.x * right.x + right.y * right.y);
            TriggerWorld.Shape s = new TriggerWorld.Shape();
            s.Kind = 2;
            s.X = center.x;
            s.Y = center.y;
            s.HalfX = m_size.x * Math.Abs(scale.x) / 2f;
            s.HalfY = m_size.y * Math.Abs(scale.y) / 2f;
            s.Cos = length > 0f ? right.x / length : 1f;
            s.Sin = length > 0f ? right.y / length : 0f;
            return s;
        }
    }

    /// <summary>
    /// Overlap tests between the enabled colliders of active objects: circle with circle and
    /// circle with box (box with box is not tested).
    /// </summary>
    internal static class TriggerWorld
    {
        internal struct Shape
        {
            public int Kind; // 1 circle, 2 box
            public float X, Y, Radius, HalfX, HalfY, Cos, Sin;
        }

        // Overlapping pairs of the last step: (first id, second id) -> (their generations).
        private static Dictionary<long, long> s_overlaps = new Dictionary<long, long>();

        private static bool Takes(Collider2D c)
        {
            return !c.m_destroyed && c.enabled && c.m_gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Pairs that begin to overlap get OnTriggerEnter2D, pairs still overlapping get
        /// OnTriggerStay2D; both sides, first-created side first.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> live = new List<Collider2D>();
            List<Shape> shapes = new List<Shape>();
            foreach (Collider2D c in EngineCore.s_colliders)
            {
                if (Takes(c))
                {
                    live.Add(c);
                    shapes.Add(c.WorldShape());
                }
            }

            Dictionary<long, long> now = new Dictionary<long, long>();
            List<(Collider2D a, Collider2D b, bool enter)> events = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i];
                    Collider2D b = live[j];
                    if (ReferenceEquals(a.m_gameObject, b.m_gameObject) || !Overlap(shapes[i], shapes[j]))
                        continue;
                    long key = ((long)a.m_id << 32) | (uint)b.m_id;
                    long generations = ((long)a.m_generation << 32) | (uint)b.m_generation;
                    now[key] = generations;
                    bool enter = !s_overlaps.TryGetValue(key, out long before) || before != generations;
                    events.Add((a, b, enter));
                }
            }
            s_overlaps = now;

            foreach ((Collider2D a, Collider2D b, bool enter) in events)
            {
                if (!Takes(a) || !Takes(b))
                    continue;
                Dispatch(a.m_gameObject, b, enter);
                Dispatch(b.m_gameObject, a, enter);
            }
        }

        /// <summary>
        /// Trigger messages go to every script on the object, enabled or not, as the engine does.
        /// </summary>
        private static void Dispatch(GameObject go, Collider2D other, bool enter)
        {
            if (go.m_destroyed || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed)
                    continue;
                if (enter)
                    EngineCore.Send(mb, mb.m_messages.OnTriggerEnter2D, "OnTriggerEnter2D", other);
                else
                    EngineCore.Send(mb, mb.m_messages.OnTriggerStay2D, "OnTriggerStay2D", other);
            }
        }

        private static bool Overlap(Shape s, Shape t)
        {
            if (s.Kind == 1 && t.Kind == 1)
            {
                float dx = s.X - t.X;
                float dy = s.Y - t.Y;
                float r = s.Radius + t.Radius;
                return dx * dx + dy * dy < r * r;
            }
            if (s.Kind == 1 && t.Kind == 2)
                return CircleBox(s, t);
            if (s.Kind == 2 && t.Kind == 1)
                return CircleBox(t, s);
            return false;
        }

        /// <summary>
        /// The circle centre is taken into the box's frame and compared with the nearest point of
        /// the box.
        /// </summary>
        private static bool CircleBox(Shape circle, Shape box)
        {
            ToBox(box, circle.X, circle.Y, out float lx, out float ly);
            float nx = Math.Max(-box.HalfX, Math.Min(box.HalfX, lx));
            float ny = Math.Max(-box.HalfY, Math.Min(box.HalfY, ly));
            float dx = lx - nx;
            float dy = ly - ny;
            return dx * dx + dy * dy < circle.Radius * circle.Radius;
        }

        private static void ToBox(Shape box, float x, float y, out float lx, out float ly)
        {
            float dx = x - box.X;
            float dy = y - box.Y;
            lx = dx * box.Cos + dy * box.Sin;
            ly = -dx * box.Sin + dy * box.Cos;
        }

        private static bool Contains(Shape s, float x, float y)
        {
            if (s.Kind == 1)
            {
                float dx = x - s.X;
                float dy = y - s.Y;
                return dx * dx + dy * dy <= s.Radius * s.Radius;
            }
            if (s.Kind == 2)
            {
                ToBox(s, x, y, out float lx, out float ly);
                return Math.Abs(lx) <= s.HalfX && Math.Abs(ly) <= s.HalfY;
            }
            return false;
        }

        /// <summary>
        /// A press calls OnMouseDown on the scripts of the collider under the pointer (the one
        /// created last when several are); colliders on the Ignore Raycast layer (2) take no press.
        /// </summary>
        internal static void MouseDown(Vector3 pointer)
        {
            Collider2D hit = null;
            foreach (Collider2D c in EngineCore.s_colliders)
            {
                if (Takes(c) && c.m_gameObject.layer != 2 && (hit == null || c.m_id > hit.m_id) && Contains(c.WorldShape(), pointer.x, pointer.y))
                    hit = c;
            }
            if (hit == null)
                return;
            foreach (Component c in hit.m_gameObject.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed && hit.m_gameObject.activeInHierarchy)
                    EngineCore.SendMouseDown(mb);
            }
        }
    }
}
