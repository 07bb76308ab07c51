/*
 * Lets the user press a sprite, drag it once the pointer passes a pixel threshold, pinch it to
 * scale and twist it to rotate with two touches, then drop it on release. Selection is found with
 * a point raycast, and the sprite fades to 0.8 alpha and grows by 0.03; Unselected undoes both and
 * restores its original z. The static dragRect bounds where presses may start and where a drag may
 * go, and leaving it during a drag destroys the object. The static usefull switches handling off
 * for every instance at once.
 */
using UnityEngine;

public class DragAndScale : MonoBehaviour
{
    public float scaleSensitivity = 100;
    public float dragSensitivity = 10;
    public float scaleUnit = 0.1f;

    /// <summary>
    /// Added to each dragged position; only its z is set, to the camera's near clip distance in
    /// Awake.
    /// </summary>
    private Vector3 posZ = Vector3.zero;
    public Camera renderCamera;
    private bool dragable = false;
    /// <summary>
    /// Keeps the target's z from selection time; Unselected fills in the current x and y so the
    /// drop restores the original depth.
    /// </summary>
    private Vector3 originPosZ = Vector3.zero;
    /// <summary>
    /// Grab offset between pointer and target in x and y, so the object keeps its place under the
    /// pointer instead of jumping to its centre.
    /// </summary>
    private Vector3 distanceXYZ = Vector3.zero;

    private Vector3 lastPosition = Vector3.zero;

    private float distance;
    private float scaleDelta;

    private Transform target;

    public static RectTransform dragRect;

    private Vector3[] corners = new Vector3[4];

    public static bool usefull = true;

    private void Awake()
    {
        if (renderCamera == null)
        {
            renderCamera = Camera.main;
        }

        posZ.z = renderCamera.nearClipPlane;
    }

    private void Selected(Transform selected)
    {
        target = selected;
        // Example: pointer at (2, 1) and target at (1.5, 1) give an offset of (0.5, 0).
        distanceXYZ = renderCamera.ScreenToWorldPoint(Input.mousePosition) - target.position;
        distanceXYZ.z = 0;
        originPosZ = target.position;
        originPosZ.x = 0;
        originPosZ.y = 0;

        SpriteRenderer render = selected.GetComponent<SpriteRenderer>();
        if (render != null)
        {
            Color alphaCol = render.color;
            alphaCol.a = 0.8f;
            render.color = alphaCol;
        }

        Vector3 scale = selected.localScale;
        scale.x += 0.03f;
        scale.y += 0.03f;
        // Unselected subtracts the same 0.03, so any pinch scaling done in between is kept.
        selected.localScale = scale;
    }


    private void Unselected(Transform selected)
    {
        distanceXYZ = Vector3.zero;
        originPosZ.x = target.position.x;
        originPosZ.y = target.position.y;
        selected.position = originPosZ;

        SpriteRenderer render = selected.GetComponent<SpriteRenderer>();
        if (render != null)
        {
            Color alphaCol = render.color;
            alphaCol.a = 1;
            render.color = alphaCol;
        }

        Vector3 scale = selected.localScale;
        scale.x -= 0.03f;
        scale.y -= 0.03f;
        selected.localScale = scale;
    }


    // Update is called once per frame
    void Update()
    {
        if (!usefull)
            return;

        if (renderCamera == null)
        {
            renderCamera = Camera.main;
        }

        if (Input.GetMouseButtonDown(0))
        {
            //如果存在了限制drag的RectTransform
            Vector3 pos = renderCamera.ScreenToWorldPoint(Input.mousePosition);
            if (dragRect != null)
            {
                dragRect.GetWorldCorners(corners);//GetWorldCorners顺序，左下->左上->右上->右下

                // Presses outside the rect are dropped before any raycast; a point exactly on an
                // edge counts as outside.
                if (pos.x <= corners[0].x || pos.x >= corners[2].x || pos.y <= corners[0].y || pos.y >= corners[2].y)
                    return;
            }

            // Screen-space press point, the origin for the drag threshold below.
            lastPosition = Input.mousePosition;

            // A zero direction turns the raycast into a point test under the pointer; it uses
            // Camera.main rather than renderCamera.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            // Only objects carrying an enabled DragAndScale can be picked.
            if (hit.collider != null && hit.collider.GetComponent<DragAndScale>() != null &&
                hit.collider.GetComponent<DragAndScale>().enabled)
            {
                Selected(hit.collider.transform);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            dragable = false;
            // Zeroing this blocks the threshold test until the next press sets it again.
            lastPosition = Vector3.zero;

            if (target != null)
            {
                Unselected(target);
                target = null;
            }
        }

        // Nothing past this point runs without a selection.
        if (target == null)
            return;

        //拖动图形
        if (Input.touchCount < 2)
        {
            if (!dragable)
            {
                float distance = Vector3.Distance(lastPosition, Input.mousePosition);
                // The magnitude check rejects the zeroed value from a release; with
                // dragSensitivity 10 the pointer must move more than 10 pixels from the press.
                if (lastPosition.magnitude > 2 && distance > dragSensitivity)
                {
                    dragable = true;
                }
            }
            else
            {
                if (dragRect == null)
                {
                    // Stored in the static field, so every instance uses this rect from now on.
                    dragRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
                }
                Vector3 nowPos = renderCamera.ScreenToWorldPoint(Input.mousePosition);
                if (dragRect != null)
                {
                    dragRect.GetWorldCorners(corners);//GetWorldCorners顺序，左下->左上->右上->右下

                    if (nowPos.x > corners[0].x && nowPos.x < corners[2].x &&
                        nowPos.y > corners[0].y && nowPos.y < corners[2].y)
                    {
                        // Applies the grab offset only inside the rect.
                        nowPos = nowPos - distanceXYZ;
                        target.position = nowPos + posZ;
                    }
                    else
                    {
                        //由于拖拽的物体不在范围内，摧毁物体
                        Destroy(target.gameObject);
                        // Cleared so the next release skips Unselected on the destroyed object.
                        target = null;
                    }
                }
                else
                {
                    target.position = nowPos + posZ;
                }
            }
        }
        //缩放,旋转
        if (Input.touchCount >= 2)
        {
            float d = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
            // A distance near zero means no baseline yet, so the first two-touch frame only
            // records the finger spread.
            if (distance <= 1f && distance > -1f)
            {
                distance = d;
            }
            else if (d - distance > scaleSensitivity)
            {
                scaleDelta += scaleUnit;
                distance = d;
            }
            else if (d - distance < -scaleSensitivity)
            {
                scaleDelta -= scaleUnit;
                distance = d;
            }
            else
            {
                // Frames without a threshold crossing apply no scaling.
                scaleDelta = 0;
            }

            // The limits are checked before scaling, so one step can overshoot; 2.4 × 1.1 gives
            // 2.64.
            if ((target.localScale.x > 2.5f && scaleDelta > 0) || (target.localScale.x < 0.3f && scaleDelta < 0))
            {
                //放大缩小限制
            }
            else
            {
                target.localScale = target.localScale * (1 + scaleDelta);
            }
        }
        else
        {
            // Resetting both lets the next pinch start from a fresh baseline.
            scaleDelta = 0;
            distance = 0;
        }


        //旋转图片
        if (Input.touchCount >= 2)
        {
            // Rotates by the angle between the line joining the two fingers before and after this
            // frame's movement.
            if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
            {
                //  angleB对应的坐标
                Vector2 lastPointBPos = Input.touches[1].position;
                //  angleB位移增量，就是当前位置坐标 - 之前位置坐标
                Vector2 deltaMoveB = Input.touches[1].deltaPosition;
                //  angleC对应的坐标
                Vector2 lastPointCPos = Input.touches[0].position;
                //  angleC位移增量，就是当前位置坐标 - 之前位置坐标
                Vector2 deltaMoveC = Input.touches[0].deltaPosition;
                //  从上一个位置坐标向量，得到向量a
                Vector2 a = lastPointBPos - lastPointCPos;
                //  利用angleB的增量移动后的坐标与angleC的增量移动后的坐标来构成新的向量b
                Vector2 b = lastPointBPos + deltaMoveB - (lastPointCPos + deltaMoveC);
                //  只有按下状态才能获取增量，所以第一次的增量会是zero向量
                if (!b.Equals(Vector2.zero))
                {
                    //  原向量a和新向量b的角度就是本次向量需要旋转的角度
                    float angle = GetAngle(new Vector3(a.x, a.y), new Vector3(b.x, b.y));
                    Debug.Log("angle: " + angle);
                    //  应用旋转
                    target.transform.Rotate(new Vector3(0, 0, angle));
                }
            }
        }
    }

    //A，B两点叉乘计算夹角度数
    //返回的就是a-->b需要旋转的角度
    private float GetAngle(Vector3 a, Vector3 b)
    {
        //  这是旋转的轴Z轴
        Vector3 dir = new Vector3(0, 0, 1);
        //  a与b之间的角度
        float angleA = Vector3.Angle(a, b);
        //  利用向量的叉乘获取数值的正负，交换a，b的位置不同，会得出相反的值，所以和之前的角度相乘
        //  dir.normalized为单位向量（大小为1，方向同dir）
        float dot = Mathf.Sign(Vector3.Dot(dir.normalized, Vector3.Cross(a.normalized, b.normalized)));
        // Example: a = (1, 0) and b = (0, 1) give 90 with a cross product z of +1, so the result
        // is +90, a counter-clockwise turn.
        return angleA * dot;
    }
}
