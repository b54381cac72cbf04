// Stand-in for the outside WUP/JCE library (namespace Wup.Jce): the reader of the tagged encoding.
using System;
using System.Collections;
using System.Text;

namespace Wup.Jce
{
    public class JceDecodeException : Exception
    {
        public JceDecodeException(string message) : base(message)
        {
        }
    }

    public class JceInputStream
    {
        private readonly byte[] _buf;
        private int _pos;

        public JceInputStream(byte[] data)
        {
            _buf = data ?? new byte[0];
        }

        private void ReadHead(out byte type, out int tag)
        {
            byte b = _buf[_pos++];
            type = (byte)(b & 0x0F);
            tag = b >> 4;
            if (tag == 15)
            {
                tag = _buf[_pos++];
            }
        }

        private void PeekHead(out byte type, out int tag, out int size)
        {
            int start = _pos;
            ReadHead(out type, out tag);
            size = _pos - start;
            _pos = start;
        }

        /// <summary>
        /// Moves to the field with this tag in the current struct; false (position kept) when it is absent.
        /// </summary>
        private bool SkipToTag(int tag)
        {
            int start = _pos;
            while (_pos < _buf.Length)
            {
                PeekHead(out byte type, out int t, out int size);
                if (type == JceType.StructEnd || t > tag)
                {
                    break;
                }
                if (t == tag)
                {
                    return true;
                }
                _pos += size;
                SkipField(type);
            }
            _pos = start;
            return false;
        }

        private bool Find(int tag, bool isRequire)
        {
            if (SkipToTag(tag))
            {
                return true;
            }
            if (isRequire)
            {
                throw new JceDecodeException("jce: required field missing, tag " + tag);
            }
            return false;
        }

        private void SkipField(byte type)
        {
            switch (type)
            {
                case JceType.Int8: _pos += 1; break;
                case JceType.Int16: _pos += 2; break;
                case JceType.Int32: _pos += 4; break;
                case JceType.Int64: _pos += 8; break;
                case JceType.Float: _pos += 4; break;
                case JceType.Double: _pos += 8; break;
                case JceType.String1: _pos += 1 + _buf[_pos]; break;
                case JceType.String4: { int len = (int)ReadBigEndian(4); _pos += len; break; }
                case JceType.Map:
                    {
                        int n = (int)ReadNumber(0);
                        for (int i = 0; i < n * 2; i++)
                        {
                            SkipAny();
                        }
                        break;
                    }
                case JceType.List:
                    {
                        int n = (int)ReadNumber(0);
                        for (int i = 0; i < n; i++)
                        {
                            SkipAny();
                        }
                        break;
                    }
                case JceType.Bytes:
                    {
                        // The length follows the Bytes head directly in this stub, while the JCE
                        // encoding puts an element head (type Int8, tag 0) between the Bytes head
                        // and the length and reads past that head first.
                        int n = (int)ReadNumber(0);
                        _pos += n;
                        break;
                    }
                case JceType.StructBegin:
                    SkipStruct();
                    break;
                case JceType.StructEnd:
                case JceType.Zero:
                    break;
                default:
                    throw new JceDecodeException("jce: unknown type " + type);
            }
        }

        private void SkipAny()
        {
            ReadHead(out byte type, out _);
            SkipField(type);
        }

        private void SkipStruct()
        {
            while (true)
            {
                ReadHead(out byte type, out _);
                if (type == JceType.StructEnd)
                {
                    return;
                }
                SkipField(type);
            }
        }

        private long ReadBigEndian(int size)
        {
            long v = 0;
            for (int i = 0; i < size; i++)
            {
                v = (v << 8) | _buf[_pos++];
            }
            return v;
        }

        /// <summary>Reads a whole number field at the current position (head included).</summary>
        private long ReadNumber(int tag)
        {
            ReadHead(out byte type, out _);
            switch (type)
            {
                case JceType.Zero: return 0;
                case JceType.Int8: return (sbyte)_buf[_pos++];
                case JceType.Int16: return (short)ReadBigEndian(2);
                case JceType.Int32: return (int)ReadBigEndian(4);
                case JceType.Int64: return ReadBigEndian(8);
                default: throw new JceDecodeException("jce: type mismatch at tag " + tag);
            }
        }

        public int Read(int n, int tag, bool isRequire)
        {
            // An Int64 field is cast down to int here without an error, while JCE's own reader
            // throws a type mismatch when an int is asked for and the field holds a long.
            return Find(tag, isRequire) ? (int)ReadNumber(tag) : n;
        }

        public long Read(long n, int tag, bool isRequire)
        {
            return Find(tag, isRequire) ? ReadNumber(tag) : n;
        }

        public ulong Read(ulong n, int tag, bool isRequire)
        {
            return Find(tag, isRequire) ? (ulong)ReadNumber(tag) : n;
        }

        public bool Read(bool b, int tag, bool isRequire)
        {
            return Find(tag, isRequire) ? ReadNumber(tag) != 0 : b;
        }

        public float Read(float f, int tag, bool isRequire)
        {
            return Find(tag, isRequire) ? (float)ReadValue(typeof(float), tag) : f;
        }

        public double Read(double d, int tag, bool isRequire)
        {
            return Find(tag, isRequire) ? (double)ReadValue(typeof(double), tag) : d;
        }

        public string Read(string s, int tag, bool isRequire)
        {
            return Find(tag, isRequire) ? (string)ReadValue(typeof(string), tag) : s;
        }

        /// <summary>
        /// Reads a struct, list or map; the proto gives the type, and a new value is made when it is null.
        /// </summary>
        public T Read<T>(T proto, int tag, bool isRequire)
        {
            if (!Find(tag, isRequire))
            {
                return proto;
            }
            Type type = proto != null ? proto.GetType() : typeof(T);
            if (proto is JceStruct js)
            {
                ReadHead(out byte head, out _);
                if (head != JceType.StructBegin)
                {
                    throw new JceDecodeException("jce: type mismatch at tag " + tag);
                }
                js.ReadFrom(this);
                SkipStruct();
                return proto;
            }
            return (T)ReadValue(type, tag);
        }

        private object ReadValue(Type type, int tag)
        {
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
                || type == typeof(bool) || type == typeof(ulong) || type.IsEnum)
            {
                long n = ReadNumber(tag);
                if (type == typeof(bool)) return n != 0;
                if (type.IsEnum) return Enum.ToObject(type, n);
                return Convert.ChangeType(type == typeof(ulong) ? (object)(ulong)n : n, type);
            }
            ReadHead(out byte head, out _);
            switch (head)
            {
                case JceType.Zero:
                    return Convert.ChangeType(0, type);
                case JceType.Float:
                    return Convert.ChangeType(BitConverter.ToSingle(BitConverter.GetBytes((int)ReadBigEndian(4)), 0), type);
                case JceType.Double:
                    return Convert.ChangeType(BitConverter.Int64BitsToDouble(ReadBigEndian(8)), type);
                case JceType.String1:
                case JceType.String4:
                    {
                        int len = head == JceType.String1 ? _buf[_pos++] : (int)ReadBigEndian(4);
                        string s = Encoding.UTF8.GetString(_buf, _pos, len);
                        _pos += len;
                        return s;
                    }
                case JceType.StructBegin:
                    {
                        var js = (JceStruct)Activator.CreateInstance(type);
                        js.ReadFrom(this);
                        SkipStruct();
                        return js;
                    }
                case JceType.Bytes:
                    {
                        // As in SkipField, no element head is expected before the length here,
                        // while JCE reads an Int8 head with tag 0 at this point first.
                        int len = (int)ReadNumber(0);
                        var bytes = new byte[len];
                        Array.Copy(_buf, _pos, bytes, 0, len);
                        _pos += len;
                        if (type == typeof(byte[]))
                        {
                            return bytes;
                        }
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (byte b in bytes)
                        {
                            list.Add(b);
                        }
                        return list;
                    }
                case JceType.List:
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        Type elem = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                        int n = (int)ReadNumber(0);
                        for (int i = 0; i < n; i++)
                        {
                            list.Add(ReadValue(elem, 0));
                        }
                        return list;
                    }
                case JceType.Map:
                    {
                        var map = (IDictionary)Activator.CreateInstance(type);
                        Type[] args = type.GetGenericArguments();
                        int n = (int)ReadNumber(0);
                        for (int i = 0; i < n; i++)
                        {
                            object key = ReadValue(args[0], 0);
                            map[key] = ReadValue(args[1], 1);
                        }
                        return map;
                    }
                default:
                    throw new JceDecodeException("jce: type mismatch at tag " + tag);
            }
        }
    }
}
