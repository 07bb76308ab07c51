// Stand-in for Unity's RenderTexture (UnityEngine): a pixel buffer that starts blank; only GL.Clear
// and Graphics.DrawTexture/Blit write it (cameras draw nothing). Texture2D.ReadPixels reads the active one.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
        }
    }
}
