// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// PNG writing and reading (8-bit RGB/RGBA, not interlaced) for textures; rows run bottom-up as in the engine.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly uint[] crcTable = MakeTable();
        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }
        static uint Crc(byte[] data, int start, int len)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = start; i < start + len; i++) c = crcTable[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static uint BE(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 0);
            data.CopyTo(buf, 4);
            BE(s, (uint)data.Length);
            s.Write(buf, 0, buf.Length);
            BE(s, Crc(buf, 0, buf.Length));
        }

        internal static byte[] Encode(int w, int h, Color[] pixels, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = h - 1; y >= 0; y--)
                {
                    var row = new byte[1 + w * bpp];
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        int o = 1 + x * bpp;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
                        if (alpha) row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            var ihdr = new MemoryStream();
            BE(ihdr, (uint)w); BE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        internal static bool TryDecode(byte[] data, out int w, out int h, out Color[] pixels)
        {
            w = h = 0; pixels = null;
            try
            {
                if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
                var idat = new MemoryStream();
                int bpp = 0;
                for (int i = 8; i + 8 <= data.Length;)
                {
                    int len = (int)BE(data, i);
                    string type = Encoding.ASCII.GetString(data, i + 4, 4);
                    if (type == "IHDR")
                    {
                        w = (int)BE(data, i + 8); h = (int)BE(data, i + 12);
                        byte depth = data[i + 16], color = data[i + 17], interlace = data[i + 20];
                        // Only 8-bit RGB and RGBA without interlacing are accepted here, so
                        // palette, greyscale and 16-bit images make the load fail, while the
                        // engine's LoadImage reads those PNG kinds as well.
                        if (depth != 8 || interlace != 0 || (color != 2 && color != 6)) return false;
                        bpp = color == 6 ? 4 : 3;
                    }
                    else if (type == "IDAT") idat.Write(data, i + 8, len);
                    else if (type == "IEND") break;
                    i += 12 + len;
                }
                if (bpp == 0) return false;
                var raw = new MemoryStream();
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                byte[] b = raw.ToArray();
                int stride = w * bpp;
                var prev = new byte[stride];
                var cur = new byte[stride];
                pixels = new Color[w * h];
                for (int y = 0; y < h; y++)
                {
                    int o = y * (stride + 1), f = b[o];
                    for (int x = 0; x < stride; x++)
                    {
                        int a = x >= bpp ? cur[x - bpp] : 0, up = prev[x], c = x >= bpp ? prev[x - bpp] : 0, v = b[o + 1 + x];
                        int p = a + up - c, pa = Math.Abs(p - a), pb = Math.Abs(p - up), pc = Math.Abs(p - c);
                        cur[x] = (byte)(f switch
                        {
                            1 => v + a, 2 => v + up, 3 => v + (a + up) / 2,
                            4 => v + (pa <= pb && pa <= pc ? a : pb <= pc ? up : c),
                            _ => v
                        });
                    }
                    for (int x = 0; x < w; x++)
                        pixels[(h - 1 - y) * w + x] = new Color32(cur[x * bpp], cur[x * bpp + 1], cur[x * bpp + 2], bpp == 4 ? cur[x * bpp + 3] : (byte)255);
                    (prev, cur) = (cur, prev);
                }
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
