// Stand-in for Unity's textures, sprites and image conversion: the engine is not available here.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public class Texture : Object
    {
        internal Color[] pixels;

        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        internal Color Pixel(int x, int y)
        {
            x = x < 0 ? 0 : x >= width ? width - 1 : x;
            y = y < 0 ? 0 : y >= height ? height - 1 : y;
            return pixels[y * width + x];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        public void Apply()
        {
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
            float tx = fx - x, ty = fy - y;
            // Coordinates outside the texture clamp to its edge whatever the wrap mode; Unity
            // wraps them under its default Repeat mode.
            Color a = Mix(Pixel(x, y), Pixel(x + 1, y), tx), b = Mix(Pixel(x, y + 1), Pixel(x + 1, y + 1), tx);
            return Mix(a, b, ty);
        }

        private static Color Mix(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            // With no active RenderTexture Unity reads from the screen; this stub leaves the
            // texture unchanged.
            if (rt == null)
            {
                return;
            }
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int dx = destX + x, dy = destY + y;
                    if (dx < width && dy < height)
                    {
                        pixels[dy * width + dx] = rt.Pixel((int)source.x + x, (int)source.y + y);
                    }
                }
            }
        }

        // RGBA, 8 bits a channel, no filtering: a real PNG that any reader accepts.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float f in new[] { c.r, c.g, c.b, c.a })
                    {
                        raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255f));
                    }
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zs);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Png.PutInt(ihdr, 0, width);
            Png.PutInt(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Png.Chunk(png, "IHDR", ihdr);
            Png.Chunk(png, "IDAT", z.ToArray());
            Png.Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        internal bool Decode(byte[] data)
        {
            if (data == null || data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            int w = 0, h = 0, channels = 0;
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = Png.GetInt(data, p);
                string type = Encoding.ASCII.GetString(data, p + 4, 4);
                if (type == "IHDR")
                {
                    w = Png.GetInt(data, p + 8);
                    h = Png.GetInt(data, p + 12);
                    channels = data[p + 16] != 8 || data[p + 20] != 0 ? 0 : data[p + 17] == 6 ? 4 : data[p + 17] == 2 ? 3 : 0;
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, p + 8, len);
                }
                p += len + 12;
            }
            if (channels == 0 || w <= 0 || h <= 0)
            {
                return false;
            }
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var zs = new ZLibStream(idat, CompressionMode.Decompress))
            {
                zs.CopyTo(raw);
            }
            byte[] bytes = raw.ToArray();
            int stride = w * channels;
            if (bytes.Length < h * (stride + 1))
            {
                return false;
            }
            Resize(w, h);
            var prev = new byte[stride];
            for (int row = 0; row < h; row++)
            {
                var cur = new byte[stride];
                int o = row * (stride + 1), filter = bytes[o];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Png.Paeth(a, b, c) : 0;
                    cur[i] = (byte)(bytes[o + 1 + i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int i = x * channels;
                    pixels[(h - 1 - row) * w + x] = new Color(cur[i] / 255f, cur[i + 1] / 255f, cur[i + 2] / 255f, channels == 4 ? cur[i + 3] / 255f : 1f);
                }
                prev = cur;
            }
            return true;
        }
    }

    internal static class Png
    {
        private static uint[] crcTable;

        public static int GetInt(byte[] b, int o) => (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];

        public static void PutInt(byte[] b, int o, int v)
        {
            b[o] = (byte)(v >> 24);
            b[o + 1] = (byte)(v >> 16);
            b[o + 2] = (byte)(v >> 8);
            b[o + 3] = (byte)v;
        }

        public static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        public static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutInt(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            var crc = new byte[4];
            PutInt(crc, 0, (int)Crc(head, data));
            s.Write(crc);
        }

        private static uint Crc(byte[] head, byte[] data)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    crcTable[n] = c;
                }
            }
            uint r = 0xFFFFFFFFu;
            foreach (byte[] part in new[] { head[4..], data })
            {
                foreach (byte x in part)
                {
                    r = crcTable[(r ^ x) & 0xFF] ^ (r >> 8);
                }
            }
            return r ^ 0xFFFFFFFFu;
        }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Only non-interlaced 8-bit RGB or RGBA PNG data is read here; Unity's LoadImage also
        /// reads JPG and other PNG colour types.
        /// </summary>
        public static bool LoadImage(Texture2D tex, byte[] data) => tex.Decode(data);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height)
        {
            // Always a new texture; Unity reuses released temporaries from a pool.
            var rt = new RenderTexture();
            rt.Resize(width, height);
            return rt;
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Nearest-pixel scaling regardless of filterMode; Unity samples the source on the GPU
            // with its filter mode.
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    dest.pixels[y * dest.width + x] = source.Pixel(x * source.width / dest.width, y * source.height / dest.height);
                }
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored; in Unity the sprite covers only rect of the texture,
            // placed around pivot.
            return new Sprite { texture = texture };
        }
    }
}
