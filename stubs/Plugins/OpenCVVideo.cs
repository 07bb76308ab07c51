// Stand-in for OpenCVForUnity's Mat, Imgcodecs.imread and VideoWriter: imread decodes an image file
// (StbImageSharp) into a Mat of 3-channel pixels; VideoWriter with the fourcc MJPG writes a real
// Motion-JPEG AVI file (RIFF, one video stream, an idx1 index), each frame encoded as JPEG
// (StbImageWriteSharp), and fills in the header's counts on release.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageSharp;
using StbImageWriteSharp;

namespace OpenCVForUnity
{
    public class Mat : IDisposable
    {
        // Rows top first, 3 bytes (R, G, B) a pixel.
        internal byte[] data;
        int m_rows, m_cols;

        public Mat() { }

        internal Mat(int rows, int cols, byte[] data)
        {
            m_rows = rows;
            m_cols = cols;
            this.data = data;
        }

        public int rows() { return m_rows; }
        public int cols() { return m_cols; }
        public bool empty() { return data == null || m_rows == 0 || m_cols == 0; }

        public void release()
        {
            data = null;
            m_rows = m_cols = 0;
        }

        public void Dispose() { release(); }
    }

    public class Imgcodecs
    {
        // As OpenCV: a file that is missing or cannot be decoded gives an empty Mat.
        public static Mat imread(string filename)
        {
            try
            {
                // OpenCV's imread gives pixels in BGR order, while this stub fills the Mat in RGB
                // order, and write later encodes the bytes as RGB.
                ImageResult img = ImageResult.FromMemory(File.ReadAllBytes(filename), StbImageSharp.ColorComponents.RedGreenBlue);
                return new Mat(img.Height, img.Width, img.Data);
            }
            catch (Exception)
            {
                return new Mat();
            }
        }
    }

    public class VideoWriter
    {
        FileStream file;
        readonly int fcc, width, height;
        readonly double fps;
        readonly List<int> sizes = new List<int>();

        public VideoWriter(string filename, int fourcc, double fps, Size frameSize)
        {
            fcc = fourcc;
            this.fps = fps;
            width = (int)frameSize.width;
            height = (int)frameSize.height;
            // Only the MJPG fourcc opens a file in this stub, so any other codec leaves isOpened
            // false. OpenCV's writer also accepts other codecs that its backends support.
            if (fourcc != VideoWriter.fourcc('M', 'J', 'P', 'G') || width <= 0 || height <= 0 || fps <= 0)
            {
                return;
            }
            try
            {
                file = new FileStream(filename, FileMode.Create, FileAccess.Write);
            }
            catch (Exception)
            {
                file = null;
                return;
            }
            WriteHeader();
        }

        public static int fourcc(char c1, char c2, char c3, char c4)
        {
            return (c1 & 255) | (c2 & 255) << 8 | (c3 & 255) << 16 | (c4 & 255) << 24;
        }

        public bool isOpened() { return file != null; }

        // As OpenCV's MJPEG writer, a frame must have the writer's size.
        public void write(Mat image)
        {
            if (file == null)
            {
                return;
            }
            if (image.cols() != width || image.rows() != height)
            {
                throw new ArgumentException("VideoWriter.write: a " + image.cols() + "x" + image.rows() + " frame for a " + width + "x" + height + " video");
            }
            byte[] jpg;
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(image.data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, 95);
                jpg = ms.ToArray();
            }
            BinaryWriter w = new BinaryWriter(file, Encoding.ASCII, true);
            w.Write(Encoding.ASCII.GetBytes("00dc"));
            w.Write(jpg.Length);
            w.Write(jpg);
            if (jpg.Length % 2 == 1)
            {
                w.Write((byte)0);
            }
            sizes.Add(jpg.Length);
        }

        // Writes the index and the final counts, and closes the file.
        public void release()
        {
            if (file == null)
            {
                return;
            }
            BinaryWriter w = new BinaryWriter(file, Encoding.ASCII, true);
            w.Write(Encoding.ASCII.GetBytes("idx1"));
            w.Write(sizes.Count * 16);
            int offset = 4;
            foreach (int size in sizes)
            {
                w.Write(Encoding.ASCII.GetBytes("00dc"));
                w.Write(0x10);
                w.Write(offset);
                w.Write(size);
                offset += 8 + size + size % 2;
            }
            file.Seek(0, SeekOrigin.Begin);
            WriteHeader();
            file.Dispose();
            file = null;
        }

        void WriteHeader()
        {
            int movi = 4;
            int maxSize = 0;
            foreach (int size in sizes)
            {
                movi += 8 + size + size % 2;
                maxSize = Math.Max(maxSize, size);
            }
            int frames = sizes.Count;
            BinaryWriter w = new BinaryWriter(file, Encoding.ASCII, true);
            Tag(w, "RIFF"); w.Write(220 + movi + frames * 16); Tag(w, "AVI ");
            Tag(w, "LIST"); w.Write(192); Tag(w, "hdrl");
            Tag(w, "avih"); w.Write(56);
            w.Write((int)Math.Round(1000000 / fps)); w.Write(0); w.Write(0); w.Write(0x10);
            w.Write(frames); w.Write(0); w.Write(1); w.Write(maxSize);
            w.Write(width); w.Write(height); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            Tag(w, "LIST"); w.Write(116); Tag(w, "strl");
            Tag(w, "strh"); w.Write(56);
            Tag(w, "vids"); w.Write(fcc); w.Write(0); w.Write(0); w.Write(0);
            w.Write(1000); w.Write((int)Math.Round(fps * 1000)); w.Write(0); w.Write(frames);
            w.Write(maxSize); w.Write(-1); w.Write(0);
            w.Write((short)0); w.Write((short)0); w.Write((short)width); w.Write((short)height);
            Tag(w, "strf"); w.Write(40);
            w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24);
            w.Write(fcc); w.Write(width * height * 3); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            Tag(w, "LIST"); w.Write(movi); Tag(w, "movi");
        }

        static void Tag(BinaryWriter w, string tag)
        {
            w.Write(Encoding.ASCII.GetBytes(tag));
        }
    }
}
