// Stand-in for Unity's GL (UnityEngine): Clear fills the active RenderTexture; LoadPixelMatrix sets
// the rectangle Graphics.DrawTexture maps onto the target. Nothing else is drawn.
namespace UnityEngine
{
    public static class GL
    {
        // left, right, bottom, top of the pixel matrix; null until LoadPixelMatrix: GUI-like
        // (0, width, height, 0) of the target.
        internal static float[] s_pixelMatrix;

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            if (clearColor && RenderTexture.active != null) RenderTexture.active.Fill(backgroundColor);
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
            s_pixelMatrix = new[] { left, right, bottom, top };
        }
    }
}
