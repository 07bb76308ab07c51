using UnityEngine;

/// <summary>
/// The screen's size in world units as the main orthographic camera shows it.
/// </summary>
public class Native2dScreenUtil
{
    public static float GetScreenHeight()
    {
        Camera cam = Camera.main;
        return cam != null ? cam.orthographicSize * 2 : Screen.height / 100f;
    }

    public static float GetScreenWidth()
    {
        return GetScreenHeight() * Screen.width / Screen.height;
    }
}
