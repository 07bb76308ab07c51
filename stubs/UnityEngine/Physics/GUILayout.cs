// Stand-in for Unity's immediate-mode GUILayout (UnityEngine): nothing is drawn, so no button is
// ever pressed.
namespace UnityEngine
{
    public class GUILayout
    {
        public static bool Button(string text)
        {
            return false;
        }
    }
}
