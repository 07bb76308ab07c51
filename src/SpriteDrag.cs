using System;
using UnityEngine;

/// <summary>
/// Drags dragTarget (the object itself unless set) with the pointer in world space (Camera.main),
/// keeping its z. A press starts only over the object's own Collider2D while enabled. Events:
/// OnPrevBeginDragAction and OnBeginDragAction on the press, OnDragAction on each move (after the
/// move, so listeners can correct dragTarget), OnEndDragAction on release. While dragging the
/// object gets OnHover(Collider2D[]) with the other colliders under its position, and
/// OnHoverOut once it leaves them.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public Transform dragTarget;

    public event Action<SpriteDrag> OnPrevBeginDragAction;
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    private bool dragging;
    private bool hovering;
    private Vector3 offset;
    private Vector3 lastPointer;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
    }

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Vector3 pointer = cam.ScreenToWorldPoint(Input.mousePosition);
        if (!dragging && Input.GetMouseButtonDown(0))
        {
            Collider2D col = GetComponent<Collider2D>();
            if (col != null && col.OverlapPoint(pointer))
            {
                dragging = true;
                offset = dragTarget.position - pointer;
                lastPointer = pointer;
                if (OnPrevBeginDragAction != null) OnPrevBeginDragAction(this);
                if (OnBeginDragAction != null) OnBeginDragAction(this);
            }
        }
        else if (dragging && Input.GetMouseButton(0))
        {
            if (pointer.x != lastPointer.x || pointer.y != lastPointer.y)
            {
                lastPointer = pointer;
                dragTarget.position = new Vector3(pointer.x + offset.x, pointer.y + offset.y, dragTarget.position.z);
                if (OnDragAction != null) OnDragAction(this);
            }
            Hover();
        }
        else if (dragging)
        {
            EndDrag();
        }
    }

    void OnDisable()
    {
        if (dragging)
        {
            EndDrag();
        }
    }

    private void EndDrag()
    {
        dragging = false;
        if (hovering)
        {
            hovering = false;
            SendMessage("OnHoverOut", SendMessageOptions.DontRequireReceiver);
        }
        if (OnEndDragAction != null) OnEndDragAction(this);
    }

    private void Hover()
    {
        Collider2D[] hits = Physics2D.OverlapPointAll(transform.position);
        Collider2D[] own = GetComponentsInChildren<Collider2D>();
        Collider2D[] others = Array.FindAll(hits, c => Array.IndexOf(own, c) < 0);
        if (others.Length > 0)
        {
            hovering = true;
            SendMessage("OnHover", others, SendMessageOptions.DontRequireReceiver);
        }
        else if (hovering)
        {
            hovering = false;
            SendMessage("OnHoverOut", SendMessageOptions.DontRequireReceiver);
        }
    }
}
