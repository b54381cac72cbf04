// Stand-in for the outside WUP library (namespace Wup): a request or reply packet carrying a request id,
// servant, function and named values, framed with a 4-byte length in front.
using System;
using System.Collections.Generic;
using Wup.Jce;

namespace Wup
{
    public class UniPacket
    {
        /// <summary>The name under which a reply's return code travels (read as Get&lt;int&gt;("", -1)).</summary>
        public const string ReturnCodeName = "";

        private Dictionary<string, List<byte>> _values = new Dictionary<string, List<byte>>();

        public int RequestId { get; set; }

        public string ServantName { get; set; } = "";

        public string FuncName { get; set; } = "";

        /// <summary>3 for the current encoding, 2 for the older compatible one; both carry the same fields.</summary>
        public int Version { get; set; } = 3;

        public void Put<T>(string name, T value)
        {
            var os = new JceOutputStream();
            os.Write(value, 0);
            _values[name] = new List<byte>(os.toByteArray());
        }

        public T Get<T>(string name)
        {
            return Get(name, default(T));
        }

        /// <summary>The named value, or defaultValue when the packet does not hold it.</summary>
        public T Get<T>(string name, T defaultValue)
        {
            if (!_values.TryGetValue(name, out List<byte> data))
            {
                return defaultValue;
            }
            if (typeof(T) == typeof(object))
            {
                return (T)(object)data.ToArray();
            }
            return new JceInputStream(data.ToArray()).Read(defaultValue, 0, true);
        }

        public byte[] Encode()
        {
            var os = new JceOutputStream();
            os.Write(Version, 0);
            os.Write(RequestId, 1);
            os.Write(ServantName, 2, false);
            os.Write(FuncName, 3, false);
            os.Write(_values, 4);
            byte[] body = os.toByteArray();
            byte[] packet = new byte[body.Length + 4];
            int len = packet.Length;
            packet[0] = (byte)(len >> 24);
            packet[1] = (byte)(len >> 16);
            packet[2] = (byte)(len >> 8);
            packet[3] = (byte)len;
            Array.Copy(body, 0, packet, 4, body.Length);
            return packet;
        }

        public void Decode(byte[] data)
        {
            Decode(data, 0);
        }

        /// <summary>Reads a packet that starts at index with its 4-byte length.</summary>
        public void Decode(byte[] data, int index)
        {
            int len = (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
            byte[] body = new byte[len - 4];
            Array.Copy(data, index + 4, body, 0, body.Length);
            var js = new JceInputStream(body);
            Version = js.Read(Version, 0, true);
            RequestId = js.Read(RequestId, 1, true);
            ServantName = js.Read(ServantName, 2, true);
            FuncName = js.Read(FuncName, 3, true);
            _values = js.Read(new Dictionary<string, List<byte>>(), 4, true);
        }
    }
}
