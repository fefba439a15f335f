// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world placement).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale relative to the parent; world values are composed up the
    /// hierarchy.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField]
        internal Vector3 m_localPosition;
        [SerializeField]
        internal Quaternion m_localRotation = Quaternion.identity;
        [SerializeField]
        internal Vector3 m_localScale = Vector3.one;

        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// With worldPositionStays the world position, rotation and scale are kept; otherwise the
        /// local ones are.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent))
                return;
            for (Transform t = p; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                    return;
            }

            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = m_gameObject.activeInHierarchy;

            if (m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null)
                p.m_children.Add(this);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
            }

            // Put under an asset, it becomes part of the asset.
            if (p != null && p.m_gameObject.m_isPrefab && !m_gameObject.m_isPrefab)
                EngineCore.MarkPrefab(m_gameObject);
            EngineCore.HierarchyChanged(m_gameObject, wasActive);
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        /// <summary>
        /// Product of the scales up the hierarchy (rotation skew ignored).
        /// </summary>
        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition), m_localScale);
        }

        /// <summary>
        /// Component-wise division where a zero scale gives zero.
        /// </summary>
        private static Vector3 Divide(Vector3 v, Vector3 scale)
        {
            return new Vector3(scale.x == 0f ? 0f : v.x / scale.x,
                               scale.y == 0f ? 0f : v.y / scale.y,
                               scale.z == 0f ? 0f : v.z / scale.z);
        }
    }

    /// <summary>
    /// A Transform with a size. Anchors are not modelled: the anchored position is the local
    /// position's x and y, and the rect comes from sizeDelta and pivot.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0
        }

        [SerializeField]
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        /// <summary>
        /// In local space around the pivot, e.g. size (200,100) with pivot (0.5,0.5) gives
        /// x -100..100, y -50..50.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); }
        }

        /// <summary>
        /// Upper right corner relative to the anchor; setting it moves that corner only.
        /// </summary>
        public Vector2 offsetMax
        {
            get { return (Vector2)m_localPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 change = value - offsetMax;
                m_sizeDelta += change;
                Vector2 move = Vector2.Scale(change, m_pivot);
                m_localPosition = new Vector3(m_localPosition.x + move.x, m_localPosition.y + move.y, m_localPosition.z);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = m_sizeDelta;
            s[(int)axis] = size;
            m_sizeDelta = s;
        }
    }
}
