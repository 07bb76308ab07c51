// Stand-in for Unity's RectTransform: anchoredPosition, sizeDelta, pivot, anchors, offsets and rect,
// laid out against the parent's rect as Unity does (a parent without a rect counts as size zero).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_anchoredPosition;

        Rect ParentRect { get { return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }
        Vector2 AnchorReference
        {
            get
            {
                Rect r = ParentRect;
                return new Vector2(r.x + r.width * (m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x),
                                   r.y + r.height * (m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y));
            }
        }

        public override Vector3 localPosition
        {
            get { Vector2 a = AnchorReference; return new Vector3(a.x + m_anchoredPosition.x, a.y + m_anchoredPosition.y, base.localPosition.z); }
            set { Vector2 a = AnchorReference; m_anchoredPosition = new Vector2(value.x - a.x, value.y - a.y); base.localPosition = new Vector3(0f, 0f, value.z); }
        }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_anchoredPosition.x, m_anchoredPosition.y, base.localPosition.z); }
            set { m_anchoredPosition = new Vector2(value.x, value.y); base.localPosition = new Vector3(0f, 0f, value.z); }
        }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 offsetMin
        {
            get { return m_anchoredPosition - new Vector2(m_sizeDelta.x * m_pivot.x, m_sizeDelta.y * m_pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                m_sizeDelta -= d;
                m_anchoredPosition += new Vector2(d.x * (1f - m_pivot.x), d.y * (1f - m_pivot.y));
            }
        }
        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + new Vector2(m_sizeDelta.x * (1f - m_pivot.x), m_sizeDelta.y * (1f - m_pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                m_sizeDelta += d;
                m_anchoredPosition += new Vector2(d.x * m_pivot.x, d.y * m_pivot.y);
            }
        }
        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x;
                float h = p.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y;
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            float xMin = r.x, yMin = r.y, xMax = r.x + r.width, yMax = r.y + r.height;
            corners[0] = TransformPoint(new Vector3(xMin, yMin, 0f));
            corners[1] = TransformPoint(new Vector3(xMin, yMax, 0f));
            corners[2] = TransformPoint(new Vector3(xMax, yMax, 0f));
            corners[3] = TransformPoint(new Vector3(xMax, yMin, 0f));
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect p = ParentRect;
            if (axis == Axis.Horizontal) m_sizeDelta.x = size - p.width * (m_anchorMax.x - m_anchorMin.x);
            else m_sizeDelta.y = size - p.height * (m_anchorMax.y - m_anchorMin.y);
        }
        public enum Axis { Horizontal, Vertical }
    }
}
