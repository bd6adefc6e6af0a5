// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D, RenderTexture, TextureFormat, Graphics.Blit. Only what src/ calls.
// Images are plain RGBA byte arrays, bottom row first (Unity's pixel coordinates); EncodeToPNG writes a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        int w, h;
        byte[] data;
        uint? clear;

        public int width => w;
        public int height => h;

        protected void SetSize(int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture size must not be negative");
            w = width; h = height; data = null;
        }

        // RGBA, 4 bytes a pixel, row 0 at the bottom. A fill with one colour is kept as that colour until the pixels are read.
        internal byte[] pixels
        {
            get
            {
                data ??= new byte[w * h * 4];
                if (clear.HasValue) { System.Runtime.InteropServices.MemoryMarshal.Cast<byte, uint>(data.AsSpan()).Fill(clear.Value); clear = null; }
                return data;
            }
        }

        internal void Fill(Color c) => clear = BitConverter.ToUInt32(new[] { ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a) }, 0);

        internal static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

        internal static void Copy(Texture src, int sx, int sy, int sw, int sh, Texture dst, int dx, int dy, int dw, int dh)
        {
            if (src.clear.HasValue && sx == 0 && sy == 0 && sw == src.w && sh == src.h && dx == 0 && dy == 0 && dw == dst.w && dh == dst.h)
            {
                dst.clear = src.clear; // whole image of one colour onto a whole image
                return;
            }
            byte[] s = src.pixels, d = dst.pixels;
            for (int y = 0; y < dh; y++)
            {
                int ty = dy + y, fy = sy + (int)((long)y * sh / dh);
                if (ty < 0 || ty >= dst.h || fy < 0 || fy >= src.h) continue;
                if (sw == dw)
                {
                    int x0 = Math.Max(0, Math.Max(-dx, -sx)), x1 = Math.Min(dw, Math.Min(dst.w - dx, src.w - sx));
                    if (x1 > x0) Buffer.BlockCopy(s, (fy * src.w + sx + x0) * 4, d, (ty * dst.w + dx + x0) * 4, (x1 - x0) * 4);
                    continue;
                }
                for (int x = 0; x < dw; x++)
                {
                    int tx = dx + x, fx = sx + (int)((long)x * sw / dw);
                    if (tx < 0 || tx >= dst.w || fx < 0 || fx >= src.w) continue;
                    Buffer.BlockCopy(s, (fy * src.w + fx) * 4, d, (ty * dst.w + tx) * 4, 4);
                }
            }
        }
    }

    public class Texture2D : Texture
    {
        // the one format there is (ARGB32) fixes the raw byte layout; no mipmaps are kept
        public Texture2D(int width, int height, TextureFormat format, bool withMips)
        {
            SetSize(width, height);
        }

        /// <summary>Copies the rect of RenderTexture.active (the screen when none) to (atX, atY) of this texture.</summary>
        public void ReadPixels(Rect area, int atX, int atY)
        {
            Texture from = RenderTexture.active != null ? RenderTexture.active : Graphics.ScreenBuffer();
            int sx = (int)area.x, sy = (int)area.y, sw = (int)area.width, sh = (int)area.height;
            Copy(from, sx, sy, sw, sh, this, atX, atY, sw, sh);
        }

        // byte order of one pixel in the raw data (alpha first), as indices into RGBA
        static readonly int[] order = { 3, 0, 1, 2 };

        public byte[] GetRawTextureData()
        {
            int count = width * height;
            byte[] p = pixels, raw = new byte[count * 4];
            for (int i = 0; i < count; i++)
                for (int k = 0; k < 4; k++) raw[i * 4 + k] = p[i * 4 + order[k]];
            return raw;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int count = width * height;
            if (data == null || data.Length < count * 4)
                throw new ArgumentException("LoadRawTextureData: got " + (data?.Length ?? 0) + " bytes, a " + width + "x" + height + " image takes " + count * 4 + ".");
            byte[] p = pixels;
            for (int i = 0; i < count; i++)
                for (int k = 0; k < 4; k++) p[i * 4 + order[k]] = data[i * 4 + k];
        }

        /// <summary>A PNG file: 8-bit RGBA, rows top first.</summary>
        public byte[] EncodeToPNG()
        {
            const int ch = 4;
            int w = width, h = height;
            byte[] p = pixels, rows = new byte[(w * ch + 1) * h];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                rows[o++] = 0; // filter: none
                for (int x = 0; x < w; x++)
                    for (int k = 0; k < ch; k++) rows[o++] = p[(y * w + x) * 4 + k];
            }
            byte[] z;
            using (var zm = new MemoryStream())
            {
                using (var zs = new ZLibStream(zm, CompressionLevel.Fastest)) zs.Write(rows, 0, rows.Length);
                z = zm.ToArray();
            }
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)w); BigEndian(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
            using var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z);
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static uint[] crcTable;

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            BigEndian(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint c, byte[] b, int start, int count)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint v = n;
                    for (int k = 0; k < 8; k++) v = (v & 1) != 0 ? 0xEDB88320u ^ (v >> 1) : v >> 1;
                    t[n] = v;
                }
                crcTable = t;
            }
            for (int i = start; i < start + count; i++) c = crcTable[(c ^ b[i]) & 0xFF] ^ (c >> 8);
            return c;
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();

        static RenderTexture() { Engine.Resetting += () => { pool.Clear(); active = null; }; }

        public static RenderTexture active { get; set; }

        // no depth buffer is kept
        public RenderTexture(int width, int height, int depthBits)
        {
            SetSize(width, height);
        }

        // a free texture of the size from the pool, or a new one
        internal static RenderTexture GetTemporary(int width, int height)
        {
            int i = pool.FindIndex(t => t.width == width && t.height == height);
            if (i < 0) return new RenderTexture(width, height, 0);
            RenderTexture rt = pool[i];
            pool.RemoveAt(i);
            return rt;
        }

        internal static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !pool.Contains(temp)) pool.Add(temp);
        }
    }

    public static class Graphics
    {
        static RenderTexture screen;

        static Graphics() { Engine.Resetting += () => screen = null; }

        // what was presented to the screen (Screen.width x Screen.height)
        internal static RenderTexture ScreenBuffer()
        {
            if (screen == null || screen.width != Screen.width || screen.height != Screen.height)
                screen = new RenderTexture(Screen.width, Screen.height, 0);
            return screen;
        }

        /// <summary>Copies the image into the target (stretched to its size); a null target is the screen. Leaves the target active.</summary>
        public static void Blit(Texture image, RenderTexture target)
        {
            RenderTexture to = target ?? ScreenBuffer();
            if (image != null) Texture.Copy(image, 0, 0, image.width, image.height, to, 0, 0, to.width, to.height);
            RenderTexture.active = target;
        }
    }
}
