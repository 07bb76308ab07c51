// Stand-in for Unity's LayoutGroup and GridLayoutGroup (UnityEngine.UI): padding, cellSize (100x100)
// and spacing as set; each frame the active children are laid out in rows of cells from the upper
// left (Unity's defaults: start corner and child alignment upper left, flexible column count).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        // Unity's canvas rebuild, after the frame's scripts.
        void LateUpdate()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null) return;
            float width = rt.rect.width - m_Padding.left - m_Padding.right;
            int columns = System.Math.Max(1, (int)System.Math.Floor((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            int i = 0;
            foreach (Transform t in transform)
            {
                RectTransform c = t as RectTransform;
                if (c == null || !c.gameObject.activeSelf) continue;
                c.anchorMin = c.anchorMax = new Vector2(0f, 1f);
                c.sizeDelta = m_CellSize;
                c.anchoredPosition = new Vector2(m_Padding.left + i % columns * (m_CellSize.x + m_Spacing.x) + m_CellSize.x * c.pivot.x,
                    -(m_Padding.top + i / columns * (m_CellSize.y + m_Spacing.y) + m_CellSize.y * (1f - c.pivot.y)));
                i++;
            }
        }
    }
}
