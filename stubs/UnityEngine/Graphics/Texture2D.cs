// Stand-in for Unity's Texture2D (UnityEngine): keeps real pixels (row 0 at the bottom), reads and
// writes them, copies from the active RenderTexture and decodes/encodes PNG and JPEG through
// StbImageSharp / StbImageWriteSharp. Nothing is uploaded anywhere; Apply is only recorded.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        // Test hooks: pixels changed since the last Apply, and how many times Apply ran.
        internal bool dirty;
        internal int appliedVersion;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored: only the full-size pixels are kept, with none of the smaller mip
        /// levels that Unity allocates.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
            if (!HasAlpha) Fill(Color.black);
        }

        public TextureFormat format { get; private set; }

        bool HasAlpha { get { return format != TextureFormat.RGB24; } }

        internal override void Write(int x, int y, Color c)
        {
            if (!HasAlpha) c.a = 1f;
            base.Write(x, y, c);
        }

        public Color GetPixel(int x, int y)
        {
            return m_width == 0 || m_height == 0 ? Color.clear : Read(Wrap(x, m_width), Wrap(y, m_height));
        }

        public Color[] GetPixels() { return GetPixels(0, 0, m_width, m_height); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] colors = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) colors[j * blockWidth + i] = Read(x + i, y + j);
            return colors;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_width == 0 || m_height == 0) return;
            Write(Wrap(x, m_width), Wrap(y, m_height), color);
            dirty = true;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_width, m_height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) Write(x + i, y + j, colors[j * blockWidth + i]);
            dirty = true;
        }

        void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_width || y + h > m_height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + w + "," + h + ") for a " + m_width + "x" + m_height + " texture");
        }

        public void Apply() { Apply(true, false); }
        public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }
        /// <summary>
        /// Only the test hooks change. updateMipmaps is ignored, and makeNoLongerReadable leaves
        /// the pixels readable, whereas in Unity later reads and writes of such a texture fail.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            dirty = false;
            appliedVersion++;
        }

        // The contents are undefined after a resize in Unity; here they are cleared.
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            if (!HasAlpha) Fill(Color.black);
            dirty = true;
            return true;
        }

        /// <summary>
        /// The body is empty: Unity converts the texture to a block-compressed format here, while
        /// this stub leaves the pixels and format untouched.
        /// </summary>
        public void Compress(bool highQuality) { }

        // Copies the rectangle (pixels, origin bottom-left) of the active RenderTexture, or of the
        // never-drawn screen when none is active, to (destX, destY); parts outside either are skipped.
        // A rectangle reaching outside the RenderTexture logs Unity's error first.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            if (rt != null && (sx < 0 || sy < 0 || sx + w > sw || sy + h > sh))
                Debug.LogError("Trying to read pixels out of bounds: (" + sx + ", " + sy + ", " + w + ", " + h + ") from a " + sw + "x" + sh + " RenderTexture");
            for (int j = 0; j < h; j++)
            {
                int ty = destY + j, fy = sy + j;
                if (ty < 0 || ty >= m_height || fy < 0 || fy >= sh) continue;
                for (int i = 0; i < w; i++)
                {
                    int tx = destX + i, fx = sx + i;
                    if (tx < 0 || tx >= m_width || fx < 0 || fx >= sw) continue;
                    Write(tx, ty, rt != null ? rt.Read(fx, fy) : Color.clear);
                }
            }
            dirty = true;
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// markNonReadable is ignored, so the pixels stay readable here; in Unity, true makes later
        /// reads of the texture fail.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null) return false;
            bool png = data.Length > 3 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N';
            format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            Allocate(img.Width, img.Height);
            int row = img.Width * 4;
            for (int y = 0; y < img.Height; y++) Array.Copy(img.Data, (img.Height - 1 - y) * row, m_data, y * row, row);
            dirty = false;
            appliedVersion++;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            int comp = HasAlpha ? 4 : 3;
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDown(comp), m_width, m_height,
                    HasAlpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDown(3), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Math.Clamp(quality, 1, 100));
                return ms.ToArray();
            }
        }

        // The pixels as image files store them: top row first, comp bytes a pixel.
        byte[] TopDown(int comp)
        {
            byte[] outp = new byte[m_width * m_height * comp];
            for (int y = 0; y < m_height; y++)
                for (int x = 0; x < m_width; x++)
                {
                    int s = (y * m_width + x) * 4, d = ((m_height - 1 - y) * m_width + x) * comp;
                    for (int c = 0; c < comp; c++) outp[d + c] = m_data[s + c];
                }
            return outp;
        }
    }
}
