using System.Collections.Generic;
using Wup;
using Wup.Jce;
using ZENTERIX;

namespace AlbeRen
{
    /// <summary>
    /// The frame encoders NetService calls: a payload struct, or a WUP request packet, wrapped in a
    /// WebSocketCommand of the matching type.
    /// </summary>
    internal static class Protocol
    {
        public static void WSPacketEncode<T>(T data, EWebSocketCommandType cmdType, out byte[] buffer) where T : JceStruct
        {
            var os = new JceOutputStream();
            data.WriteTo(os);
            buffer = Frame(cmdType, os.toByteArray());
        }

        /// <summary>
        /// The request goes in as "tReq" of a UniPacket that carries the request id, servant and
        /// function; the reply echoes the request id.
        /// </summary>
        public static void WSUniPacketEncode<Req>(Req req, int requestId, string function, out byte[] buffer, string servant)
        {
            var packet = new UniPacket { RequestId = requestId, ServantName = servant, FuncName = function };
            packet.Put("tReq", req);
            buffer = Frame(EWebSocketCommandType.EWSCmd_WupReq, packet.Encode());
        }

        private static byte[] Frame(EWebSocketCommandType cmdType, byte[] data)
        {
            var cmd = new WebSocketCommand { iCmdType = (int)cmdType, vData = new List<byte>(data) };
            var os = new JceOutputStream();
            cmd.WriteTo(os);
            return os.toByteArray();
        }
    }
}
