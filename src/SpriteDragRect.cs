/*
 * Keeps a SpriteDrag's target inside the box spanned by two marker transforms. After each drag
 * step, a position inside the box is remembered, and a position outside is replaced by the last
 * remembered one.
 */
using UnityEngine;

public class SpriteDragRect : MonoBehaviour
{
    private SpriteDrag m_Drag;
    public Transform leftBottom;
    public Transform rightTop;

    public Vector2 dragSizeOffset = Vector2.zero;
    public bool ignoreDragSize = true;

    private Vector3 prePos = Vector3.zero;

    void Start()
    {
        m_Drag = GetComponent<SpriteDrag>();
        m_Drag.OnDragAction += OnDragAction;
    }

    private void OnDragAction(SpriteDrag obj)
    {
        if (this.leftBottom &&
            this.rightTop)
        {
            Rect rect = new Rect((Vector2)leftBottom.position, rightTop.position - leftBottom.position);
            if (!ignoreDragSize)
            {
                var sr = GetComponent<SpriteRenderer>();
                Vector2 size = Vector2.zero;
                if (sr != null)
                {
                    size = sr.sprite.textureRect.size/100;
                    size += dragSizeOffset;
                }

                // Shrinks the box by half the sprite size on each side, where the size is the
                // texture rect divided by 100 plus dragSizeOffset; e.g. markers at x 0 and 10 with
                // a size of 2 allow x from 1 to 9.
                rect = new Rect((Vector2)leftBottom.position + size / 2, (Vector2)rightTop.position - (Vector2)leftBottom.position - size);
            }

            if (rect.Contains(m_Drag.dragTarget.position))
            {
                // prePos starts at the origin, so a target found outside the box before any inside
                // position is seen is moved to zero.
                prePos = m_Drag.dragTarget.position;
            }
            else
            {
                m_Drag.dragTarget.position = prePos;
            }
        }
    }
}
