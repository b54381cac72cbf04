// Stand-in for the outside WUP/JCE library (namespace Wup.Jce): the writer of the tagged encoding.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Wup.Jce
{
    public class JceOutputStream
    {
        private readonly MemoryStream _ms = new MemoryStream();

        public MemoryStream getMemoryStream()
        {
            return _ms;
        }

        public byte[] toByteArray()
        {
            return _ms.ToArray();
        }

        internal void WriteHead(byte type, int tag)
        {
            if (tag < 15)
            {
                _ms.WriteByte((byte)((tag << 4) | type));
            }
            else
            {
                _ms.WriteByte((byte)(0xF0 | type));
                _ms.WriteByte((byte)tag);
            }
        }

        private void WriteBigEndian(long value, int size)
        {
            for (int i = size - 1; i >= 0; i--)
            {
                _ms.WriteByte((byte)(value >> (8 * i)));
            }
        }

        public void Write(bool b, int tag)
        {
            Write(b ? 1 : 0, tag);
        }

        public void Write(int n, int tag)
        {
            Write((long)n, tag);
        }

        public void Write(ulong n, int tag)
        {
            Write((long)n, tag);
        }

        public void Write(long n, int tag)
        {
            if (n == 0)
            {
                WriteHead(JceType.Zero, tag);
            }
            else if (n >= sbyte.MinValue && n <= sbyte.MaxValue)
            {
                WriteHead(JceType.Int8, tag);
                WriteBigEndian(n, 1);
            }
            else if (n >= short.MinValue && n <= short.MaxValue)
            {
                WriteHead(JceType.Int16, tag);
                WriteBigEndian(n, 2);
            }
            else if (n >= int.MinValue && n <= int.MaxValue)
            {
                WriteHead(JceType.Int32, tag);
                WriteBigEndian(n, 4);
            }
            else
            {
                WriteHead(JceType.Int64, tag);
                WriteBigEndian(n, 8);
            }
        }

        public void Write(float f, int tag)
        {
            WriteHead(JceType.Float, tag);
            WriteBigEndian(BitConverter.ToInt32(BitConverter.GetBytes(f), 0), 4);
        }

        public void Write(double d, int tag)
        {
            WriteHead(JceType.Double, tag);
            WriteBigEndian(BitConverter.DoubleToInt64Bits(d), 8);
        }

        public void Write(string s, int tag)
        {
            Write(s, tag, false);
        }

        public void Write(string s, int tag, bool isRequire)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s ?? "");
            if (bytes.Length < 256)
            {
                WriteHead(JceType.String1, tag);
                _ms.WriteByte((byte)bytes.Length);
            }
            else
            {
                WriteHead(JceType.String4, tag);
                WriteBigEndian(bytes.Length, 4);
            }
            _ms.Write(bytes, 0, bytes.Length);
        }

        public void Write(JceStruct o, int tag)
        {
            if (o == null)
            {
                return;
            }
            WriteHead(JceType.StructBegin, tag);
            o.WriteTo(this);
            WriteHead(JceType.StructEnd, 0);
        }

        /// <summary>Writes any value the callers hand over; a null value is left out.</summary>
        public void Write(object o, int tag)
        {
            switch (o)
            {
                case null:
                    return;
                case bool b: Write(b, tag); return;
                case byte b: Write((long)b, tag); return;
                case short s: Write((long)s, tag); return;
                case int i: Write((long)i, tag); return;
                case long l: Write(l, tag); return;
                case ulong u: Write((long)u, tag); return;
                case float f: Write(f, tag); return;
                case double d: Write(d, tag); return;
                case string s: Write(s, tag, false); return;
                case Enum e: Write(Convert.ToInt64(e), tag); return;
                case JceStruct js: Write(js, tag); return;
                case byte[] bytes: WriteBytes(bytes, tag); return;
                case IList list when list.GetType().IsGenericType && list.GetType().GetGenericArguments()[0] == typeof(byte):
                    var raw = new byte[list.Count];
                    list.CopyTo(raw, 0);
                    WriteBytes(raw, tag);
                    return;
                case IDictionary map:
                    WriteHead(JceType.Map, tag);
                    Write(map.Count, 0);
                    foreach (DictionaryEntry entry in map)
                    {
                        Write(entry.Key, 0);
                        Write(entry.Value, 1);
                    }
                    return;
                case IList items:
                    WriteHead(JceType.List, tag);
                    Write(items.Count, 0);
                    foreach (var item in items)
                    {
                        Write(item, 0);
                    }
                    return;
                default:
                    throw new ArgumentException("jce: cannot write " + o.GetType().FullName);
            }
        }

        private void WriteBytes(byte[] bytes, int tag)
        {
            WriteHead(JceType.Bytes, tag);
            // The length is written straight after the Bytes head, while JCE writes an extra Int8
            // head with tag 0 there before the length.
            Write(bytes.Length, 0);
            _ms.Write(bytes, 0, bytes.Length);
        }
    }
}
