// Stand-in for the engine's PNG codec (used by Texture2D.EncodeToPNG and WWW.texture): 8-bit, non-interlaced.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        // pixels are bottom-up (Unity order); PNG rows are top-down.
        public static byte[] Encode(Color[] pixels, int width, int height, bool alpha)
        {
            int ch = alpha ? 4 : 3;
            byte[] raw = new byte[(width * ch + 1) * height];
            int o = 0;
            for (int row = 0; row < height; row++)
            {
                raw[o++] = 0; // filter: none
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw[o++] = ToByte(c.r); raw[o++] = ToByte(c.g); raw[o++] = ToByte(c.b);
                    if (alpha) raw[o++] = ToByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);

            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, width); PutInt(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2); // depth 8, RGBA or RGB; compression/filter/interlace 0
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", z.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Returns null when the data is not a PNG this decoder handles (8-bit gray/RGB/gray+alpha/RGBA).
        public static Color[] Decode(byte[] data, out int width, out int height, out bool alpha)
        {
            width = height = 0; alpha = false;
            if (data == null || data.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return null;
            int depth = 0, type = -1, interlace = 0;
            var idat = new MemoryStream();
            int p = 8;
            while (p + 8 <= data.Length)
            {
                int len = GetInt(data, p);
                string kind = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                if (len < 0 || p + 12 + len > data.Length) return null;
                if (kind == "IHDR")
                {
                    width = GetInt(data, p + 8); height = GetInt(data, p + 12);
                    depth = data[p + 16]; type = data[p + 17]; interlace = data[p + 20];
                }
                else if (kind == "IDAT") idat.Write(data, p + 8, len);
                else if (kind == "IEND") break;
                p += 12 + len;
            }
            // Palette images (type 3), 16-bit depths and interlaced files all give null here,
            // while the engine's PNG loading reads those files too.
            int ch = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (ch == 0 || depth != 8 || interlace != 0 || width <= 0 || height <= 0) return null;
            int stride = width * ch;
            byte[] raw = new byte[(stride + 1) * height];
            try
            {
                idat.Position = 0;
                using var zs = new ZLibStream(idat, CompressionMode.Decompress);
                int got = 0, n;
                while (got < raw.Length && (n = zs.Read(raw, got, raw.Length - got)) > 0) got += n;
                if (got < raw.Length) return null;
            }
            catch (InvalidDataException) { return null; }

            byte[] prev = new byte[stride], cur = new byte[stride];
            Color[] pixels = new Color[width * height];
            for (int row = 0; row < height; row++)
            {
                int f = raw[row * (stride + 1)];
                Buffer.BlockCopy(raw, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
                    int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + pred);
                }
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int q = x * ch;
                    float r, g, bl, al = 1f;
                    if (ch <= 2) { r = g = bl = cur[q] / 255f; if (ch == 2) al = cur[q + 1] / 255f; }
                    else { r = cur[q] / 255f; g = cur[q + 1] / 255f; bl = cur[q + 2] / 255f; if (ch == 4) al = cur[q + 3] / 255f; }
                    pixels[y * width + x] = new Color(r, g, bl, al);
                }
                var t = prev; prev = cur; cur = t;
            }
            alpha = ch == 2 || ch == 4;
            return pixels;
        }

        public static byte ToByte(float v)
        {
            if (float.IsNaN(v) || v <= 0f) return 0;
            if (v >= 1f) return 255;
            return (byte)Math.Round(v * 255f);
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void WriteChunk(Stream s, string kind, byte[] body)
        {
            byte[] head = new byte[8];
            PutInt(head, 0, body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)kind[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] buf, int start, int count)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static int GetInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
