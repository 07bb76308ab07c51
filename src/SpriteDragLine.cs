/*
 * Keeps a SpriteDrag's target on the segment between dragStartPos and dragEndPos each time its
 * drag event fires, leaving z unchanged.
 */
using UnityEngine;

public class SpriteDragLine : MonoBehaviour
{

    SpriteDrag m_Drag;

    public Transform dragStartPos;
    public Transform dragEndPos;

    void Start()
    {
        m_Drag = GetComponent<SpriteDrag>();
        m_Drag.OnDragAction += OnDragAction;
    }

    void OnDragAction(SpriteDrag obj)
    {
        if (dragStartPos && dragEndPos)
        {
            // Moves m_Drag.dragTarget, not the obj argument.
            Vector3 temp = m_Drag.dragTarget.position;
            // The axis with the larger span is clamped and the other is interpolated. With ends
            // (0,0) and (2,4) the vertical branch applies: a target at y 5 snaps to (2,4) and one
            // at y 1 to (0.5,1). Equal spans use the horizontal branch.
            if (Mathf.Abs(dragStartPos.position.y - dragEndPos.position.y)
                > Mathf.Abs(dragStartPos.position.x - dragEndPos.position.x))
            {
                Transform lowTrans = dragStartPos.position.y < dragEndPos.position.y ? dragStartPos : dragEndPos;
                Transform heightTrans = dragStartPos.position.y > dragEndPos.position.y ? dragStartPos : dragEndPos;

                var clamp = Mathf.Clamp(m_Drag.dragTarget.position.y, lowTrans.position.y, heightTrans.position.y);
                if (heightTrans.position.y - lowTrans.position.y != 0)
                {
                    temp.x = (heightTrans.position.x - lowTrans.position.x) * (clamp - lowTrans.position.y) / (heightTrans.position.y - lowTrans.position.y) + lowTrans.transform.position.x;
                }
                temp.y = clamp;
                m_Drag.dragTarget.position = temp;
            }
            else
            {
                Transform leftTrans = dragStartPos.position.x < dragEndPos.position.x ? dragStartPos : dragEndPos;
                Transform rightTrans = dragStartPos.position.x > dragEndPos.position.x ? dragStartPos : dragEndPos;

                var clamp = Mathf.Clamp(m_Drag.dragTarget.position.x, leftTrans.position.x, rightTrans.position.x);
                // The span can only be zero here when both ends coincide; x is then clamped to
                // that point and y is left as it is.
                if (rightTrans.position.x - leftTrans.position.x != 0)
                {
                    temp.y = (rightTrans.position.y - leftTrans.position.y) * (clamp - leftTrans.position.x) / (rightTrans.position.x - leftTrans.position.x) + leftTrans.transform.position.y;
                }
                temp.x = clamp;
                m_Drag.dragTarget.position = temp;
            }

        }
    }
}
