// Stand-in for Unity's engine (see README): Texture2D, a texture keeping the encoded bytes it came from.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Keeps encoded image bytes instead of pixels. EncodeToPNG returns a copy of the bytes it was
    /// loaded from, or, for a texture made by size, a PNG of all-zero RGBA pixels, where Unity
    /// encodes the texture's current pixels.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        internal byte[] m_Encoded;

        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>A texture from downloaded image bytes; a PNG's header gives the size.</summary>
        internal static Texture2D FromBytes(byte[] data, string name)
        {
            var tex = new Texture2D { name = name, m_Encoded = data };
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                tex.m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                tex.m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return tex;
        }

        public byte[] EncodeToPNG()
        {
            if (m_Encoded != null) return (byte[])m_Encoded.Clone();
            var raw = new byte[(m_Width * 4 + 1) * m_Height];
            var zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            WriteInt(ihdr, 0, m_Width);
            WriteInt(ihdr, 4, m_Height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[data.Length + 12];
            WriteInt(buf, 0, data.Length);
            for (var i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (var i = 4; i < 8 + data.Length; i++)
            {
                crc ^= buf[i];
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(buf, 8 + data.Length, (int)~crc);
            s.Write(buf, 0, buf.Length);
        }
    }
}
