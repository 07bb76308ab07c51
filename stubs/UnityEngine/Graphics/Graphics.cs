// Stand-in for Unity's Graphics (UnityEngine): SetRenderTarget makes a RenderTexture active;
// DrawTexture composites a texture (alpha "over") into it at a rect in GL pixel-matrix coordinates,
// whose top edge is the rect's y; Blit copies a texture scaled to fill a RenderTexture.
using System;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            RenderTexture target = RenderTexture.active;
            if (target == null || texture == null || screenRect.width == 0 || screenRect.height == 0) return;
            int w = target.width, h = target.height;
            float[] m = GL.s_pixelMatrix ?? new float[] { 0, w, h, 0 };
            for (int py = 0; py < h; py++)
            {
                float y = m[2] + (py + 0.5f) / h * (m[3] - m[2]);
                float v = 1f - (y - screenRect.y) / screenRect.height;
                if (v < 0f || v >= 1f) continue;
                for (int px = 0; px < w; px++)
                {
                    float x = m[0] + (px + 0.5f) / w * (m[1] - m[0]);
                    float u = (x - screenRect.x) / screenRect.width;
                    if (u < 0f || u >= 1f) continue;
                    target.Write(px, py, Over(texture.Sample(u, v), target.Read(px, py)));
                }
            }
        }

        public static void Blit(Texture source, RenderTexture dest)
        {
            RenderTexture.active = dest;
            if (source == null || dest == null) return;
            for (int py = 0; py < dest.height; py++)
                for (int px = 0; px < dest.width; px++)
                    dest.Write(px, py, source.Sample((px + 0.5f) / dest.width, (py + 0.5f) / dest.height));
        }

        static Color Over(Color s, Color d)
        {
            float a = s.a + d.a * (1f - s.a);
            if (a <= 0f) return Color.clear;
            Func<float, float, float> mix = (sc, dc) => (sc * s.a + dc * d.a * (1f - s.a)) / a;
            return new Color(mix(s.r, d.r), mix(s.g, d.g), mix(s.b, d.b), a);
        }
    }
}
