// Stand-in for Unity's Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D
// (UnityEngine): real shape tests in world space (the transform's position, rotation and scale);
// a disabled collider or one on an inactive object overlaps nothing. No contacts are simulated.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return isActiveAndEnabled && Contains(point);
        }

        // The shape's corners in world space, in order (box and polygon).
        internal abstract Vector2[] Outline();

        internal Vector2 ToWorld(Vector2 local)
        {
            return transform.TransformPoint(local + m_Offset);
        }

        internal virtual bool Contains(Vector2 p)
        {
            Vector2[] v = Outline();
            bool inside = false;
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
            {
                if ((v[i].y > p.y) != (v[j].y > p.y)
                    && p.x < v[i].x + (p.y - v[i].y) * (v[j].x - v[i].x) / (v[j].y - v[i].y))
                    inside = !inside;
            }
            return inside;
        }

        // Distance from o along the unit direction d to the shape (0 when o is inside), or -1.
        internal virtual float Cast(Vector2 o, Vector2 d)
        {
            if (Contains(o)) return 0f;
            Vector2[] v = Outline();
            float best = -1f;
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
            {
                Vector2 e = v[i] - v[j], w = v[j] - o;
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-12f) continue;
                float t = (w.x * e.y - w.y * e.x) / den, s = (w.x * d.y - w.y * d.x) / den;
                if (t >= 0f && s >= 0f && s <= 1f && (best < 0f || t < best)) best = t;
            }
            return best;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector2[] Outline()
        {
            float x = m_Size.x / 2f, y = m_Size.y / 2f;
            return new[] { ToWorld(new Vector2(-x, -y)), ToWorld(new Vector2(x, -y)), ToWorld(new Vector2(x, y)), ToWorld(new Vector2(-x, y)) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        internal override Vector2[] Outline()
        {
            return Array.ConvertAll(m_Points, ToWorld);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Vector2[] Outline()
        {
            return null;
        }

        // As in Unity, the radius scales with the larger of the transform's x and y scale.
        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override bool Contains(Vector2 p)
        {
            float r = WorldRadius();
            return (p - ToWorld(Vector2.zero)).sqrMagnitude <= r * r;
        }

        internal override float Cast(Vector2 o, Vector2 d)
        {
            Vector2 m = o - ToWorld(Vector2.zero);
            float r = WorldRadius(), b = m.x * d.x + m.y * d.y, c = m.sqrMagnitude - r * r;
            if (c <= 0f) return 0f;
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return -1f;
            return -b - (float)Math.Sqrt(disc);
        }
    }
}
