using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Whether the pointer is over the UI, so that presses meant for a button do not reach the
/// sprites behind it. isOnUI can be set to hold that answer true.
/// </summary>
public static class InputUtil
{
    public static bool isOnUI { get; set; }

    /// <summary>
    /// True while isOnUI is set or the pointer (screen pixels) lies inside an active Graphic that
    /// takes raycasts, as the EventSystem sees it on a screen-space overlay canvas.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        if (isOnUI)
        {
            return true;
        }
        Vector3 pointer = Input.mousePosition;
        Vector3[] corners = new Vector3[4];
        foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
        {
            if (!graphic.raycastTarget || !graphic.IsActive())
            {
                continue;
            }
            graphic.rectTransform.GetWorldCorners(corners);
            if (pointer.x >= corners[0].x && pointer.x <= corners[2].x && pointer.y >= corners[0].y && pointer.y <= corners[2].y)
            {
                return true;
            }
        }
        return false;
    }
}
