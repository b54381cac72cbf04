// Stand-in for the zlib.net library (namespace zlib: ZStream, zlibConst), outside code that no
// registry serves. Only the one-shot deflate that PresenterModel's LiveStreamCode.compress uses: the input is
// compressed in one Z_FINISH call into zlib format (2-byte header, deflate data, Adler-32).
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public static class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_FINISH = 4;
        public const int Z_BUF_ERROR = -5;
    }

    public class ZStream
    {
        public byte[] next_in;
        public int avail_in;
        public byte[] next_out;
        public int avail_out;
        public long total_out;
        private CompressionLevel _level;

        public int deflateInit(int level)
        {
            _level = level == 0 ? CompressionLevel.NoCompression : level > 0 && level < 6 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            return zlibConst.Z_OK;
        }

        /// <summary>
        /// The flush argument is ignored; unlike zlib, which writes what output fits and returns
        /// Z_OK for another call, this stub writes nothing to a short buffer and returns
        /// Z_BUF_ERROR.
        /// </summary>
        public int deflate(int flush)
        {
            var ms = new MemoryStream();
            ms.WriteByte(0x78);
            ms.WriteByte(0x9C);
            using (var ds = new DeflateStream(ms, _level, true))
            {
                ds.Write(next_in, 0, avail_in);
            }
            uint a = 1, b = 0;
            for (int i = 0; i < avail_in; i++)
            {
                a = (a + next_in[i]) % 65521;
                b = (b + a) % 65521;
            }
            uint adler = (b << 16) | a;
            ms.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
            if (ms.Length > avail_out)
            {
                return zlibConst.Z_BUF_ERROR;
            }
            ms.Position = 0;
            ms.Read(next_out, 0, (int)ms.Length);
            total_out = ms.Length;
            avail_out -= (int)ms.Length;
            avail_in = 0;
            return zlibConst.Z_STREAM_END;
        }

        public int deflateEnd()
        {
            return zlibConst.Z_OK;
        }
    }
}
