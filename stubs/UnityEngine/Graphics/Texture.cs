// Stand-in for Unity's Texture (UnityEngine): size, wrap and filter modes; keeps the pixels of its
// subclasses as RGBA bytes, row 0 at the bottom, as Unity indexes them.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width, m_height;
        internal byte[] m_data = new byte[0];

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Allocate(int w, int h)
        {
            m_width = Math.Max(w, 0);
            m_height = Math.Max(h, 0);
            m_data = new byte[m_width * m_height * 4];
        }

        internal static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }

        internal Color Read(int x, int y)
        {
            int i = (y * m_width + x) * 4;
            return new Color(m_data[i] / 255f, m_data[i + 1] / 255f, m_data[i + 2] / 255f, m_data[i + 3] / 255f);
        }

        internal virtual void Write(int x, int y, Color c)
        {
            int i = (y * m_width + x) * 4;
            m_data[i] = ToByte(c.r); m_data[i + 1] = ToByte(c.g); m_data[i + 2] = ToByte(c.b); m_data[i + 3] = ToByte(c.a);
        }

        internal int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat) return ((v % size) + size) % size;
            return Math.Clamp(v, 0, size - 1);
        }

        // Samples at normalized (u, v), v = 0 at the bottom: nearest for Point, else bilinear, clamped.
        internal Color Sample(float u, float v)
        {
            if (m_width == 0 || m_height == 0) return Color.clear;
            float fx = u * m_width - 0.5f, fy = v * m_height - 0.5f;
            if (filterMode == FilterMode.Point) return Read(Math.Clamp((int)Math.Floor(fx + 0.5f), 0, m_width - 1), Math.Clamp((int)Math.Floor(fy + 0.5f), 0, m_height - 1));
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Lerp(Read(Math.Clamp(x0, 0, m_width - 1), Math.Clamp(y0, 0, m_height - 1)), Read(Math.Clamp(x0 + 1, 0, m_width - 1), Math.Clamp(y0, 0, m_height - 1)), tx);
            Color b = Lerp(Read(Math.Clamp(x0, 0, m_width - 1), Math.Clamp(y0 + 1, 0, m_height - 1)), Read(Math.Clamp(x0 + 1, 0, m_width - 1), Math.Clamp(y0 + 1, 0, m_height - 1)), tx);
            return Lerp(a, b, ty);
        }

        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Fills the whole texture with one colour (GL.Clear, a new RGB24 texture).
        internal void Fill(Color c)
        {
            for (int y = 0; y < m_height; y++) for (int x = 0; x < m_width; x++) Write(x, y, c);
        }

        internal override Object CloneAsset()
        {
            Texture copy = (Texture)base.CloneAsset();
            copy.m_data = (byte[])m_data.Clone();
            return copy;
        }
    }
}
