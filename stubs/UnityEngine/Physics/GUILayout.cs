// Stand-in for Unity's immediate-mode GUILayout (UnityEngine): nothing is drawn. Each OnGUI call lays
// its buttons out from the screen's top-left, one under another as the default skin does (21 pixels
// high, 4-pixel margins, stretched across the screen), and Button is true in the frame the left mouse
// button is let go over it.
namespace UnityEngine
{
    public class GUILayout
    {
        static float s_bottom;

        internal static void BeginLayout()
        {
            s_bottom = 0f;
        }

        public static bool Button(string text)
        {
            float top = s_bottom + 4f;
            s_bottom = top + 21f;
            Vector3 m = Input.mousePosition;
            float y = Screen.height - m.y;
            return Input.GetMouseButtonUp(0) && m.x >= 4f && m.x <= Screen.width - 4f && y >= top && y < s_bottom;
        }
    }
}
