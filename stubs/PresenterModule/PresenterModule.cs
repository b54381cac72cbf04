// presenterModule: a plain stand-in for the streaming engine that the presenter panel (DravaTor) starts, a
// native capture-and-push program that can't be had: it captures nothing, pushes nothing and has no window.
// It takes the Base64 Jce StartParam, connects to the two pipes the client serves (<sPipe1>1, which it writes,
// and <sPipe2>2, which it reads; frames are a 4-byte little-endian total length, then the payload) and speaks
// the pipe protocol: it asks for the user info and the login token; once it has the user, it sends one WUP
// request (getUserProfile of that uid) for the client to relay to the server over HTTP. Given a user or
// LOGIN_STATE 1 it goes live, as a presenter pressing its start button would (LIVE_STATE 1, REG_CHANNEL_MSG of
// the channel in StartParam); on STOP_LIVE or LOGIN_STATE 0 it stops (LIVE_STATE 0, REG_CHANNEL_MSG 0). It
// prints each message and exits when the client closes the pipes.
// Usage: presenterModule.exe BASE64_STARTPARAM
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using ModuleInterface;
using Wup;
using Wup.Jce;
using ZENTERIX;

namespace PresenterModule
{
    public static class Program
    {
        private static StartParam _param = new StartParam();
        private static NamedPipeClientStream _write;
        private static bool _relayed;

        public static int Main(string[] args)
        {
            _param.ReadFrom(new JceInputStream(Convert.FromBase64String(args[0])));
            Console.WriteLine("start uid={0} tid={1} sid={2} hWnd={3} nick={4} pipe={5}", _param.lUid, _param.lTid, _param.lSid, _param.hWnd, _param.sNick, _param.sPipe1);
            _write = new NamedPipeClientStream(".", _param.sPipe1 + "1", PipeDirection.InOut);
            var read = new NamedPipeClientStream(".", _param.sPipe2 + "2", PipeDirection.InOut);
            _write.Connect(10000);
            read.Connect(10000);
            ToClient(ProcessToCSharpTag.GET_USER_INFO, null);
            ToClient(ProcessToCSharpTag.GET_TOKEN, new GetToken { tokenType = 0 });
            byte[] frame;
            while ((frame = ReadFrame(read)) != null)
            {
                var p = new PipeProtocol();
                p.ReadFrom(new JceInputStream(frame));
                Handle(p.iProtocolId, Convert.FromBase64String(Encoding.ASCII.GetString(p.vData.ToArray())));
            }
            Console.WriteLine("pipes closed");
            return 0;
        }

        private static void Handle(int protocolId, byte[] data)
        {
            switch ((PipeProtocolTag)protocolId)
            {
                case PipeProtocolTag.PipeProtocol_TafRsp:
                    var rsp = Read(new TafRsp(), data);
                    Console.WriteLine("reply id={0} {1} bytes={2}", rsp.iReqId, rsp.sFuncName, rsp.vData.Count);
                    return;
                case PipeProtocolTag.PipeProtocol_TafPush:
                    Console.WriteLine("push uri={0}", Read(new TafPush(), data).iUri);
                    return;
                case PipeProtocolTag.PipeProtocol_ProcessToCPlus:
                    break;
                default:
                    Console.WriteLine("protocol {0}", protocolId);
                    return;
            }
            var msg = Read(new ProcessToCPlus(), data);
            byte[] body = msg.vData.ToArray();
            switch ((ProcessToCPlusTag)msg.iProtocolId)
            {
                case ProcessToCPlusTag.USER_INFO:
                    var user = Read(new userInfo(), body);
                    Console.WriteLine("user uid={0} nick={1}", user.uid, user.sNick);
                    if (user.uid != 0 && !_relayed)
                    {
                        _relayed = true;
                        RelayRequest(user.uid);
                    }
                    if (user.uid != 0)
                    {
                        Live(1);
                    }
                    break;
                case ProcessToCPlusTag.LOGIN_STATE:
                    int state = Read(new LoginState(), body).state;
                    Console.WriteLine("login state={0}", state);
                    Live(state);
                    break;
                case ProcessToCPlusTag.STOP_LIVE:
                    Console.WriteLine("stop live");
                    Live(0);
                    break;
                case ProcessToCPlusTag.TOKEN:
                    var token = Read(new Token(), body);
                    Console.WriteLine("token type={0} {1}", token.tokenType, token.token);
                    break;
                case ProcessToCPlusTag.LOGIN_TOKEN:
                    Console.WriteLine("login token {0}", Read(new loginToken(), body).token);
                    break;
                case ProcessToCPlusTag.WEBSOCKET_STATE:
                    Console.WriteLine("websocket state={0}", Read(new WebSocketState(), body).state);
                    break;
                case ProcessToCPlusTag.WINDOW_MESSAGE:
                    Console.WriteLine("window message={0}", Read(new WindowMessage(), body).msg);
                    break;
                default:
                    Console.WriteLine("message {0}", msg.iProtocolId);
                    break;
            }
        }

        /// <summary>Live on or off: the state to the client, and the channel's registration.</summary>
        private static void Live(int state)
        {
            ToClient(ProcessToCSharpTag.LIVE_STATE, new LiveState { state = state });
            ToClient(ProcessToCSharpTag.REG_CHANNEL_MSG, new RegChannelMsg { lTid = _param.lTid, lSid = _param.lSid, iRegState = state });
        }

        /// <summary>The engine's own server request, which it has the client relay (TafReq over HTTP).</summary>
        private static void RelayRequest(long uid)
        {
            var req = new UniPacket { RequestId = 1, ServantName = "huyauserui", FuncName = "getUserProfile" };
            req.Put("tReq", new GetUserProfileReq { tId = new UserId(), lUid = uid });
            var taf = new TafReq { iReqId = 1, iReqMode = (int)ReqModeTag.ReqMode_Http, sFuncName = req.FuncName, vData = req.Encode().ToList() };
            Send(PipeProtocolTag.PipeProtocol_TafReq, Bytes(taf));
        }

        private static void ToClient(ProcessToCSharpTag tag, JceStruct msg)
        {
            var p = new ProcessToCSharp { iProtocolId = (int)tag, vData = (msg == null ? new byte[0] : Bytes(msg)).ToList() };
            Send(PipeProtocolTag.PipeProtocol_ProcessToCSharp, Bytes(p));
        }

        /// <summary>One frame to the client: a UniPacket whose "tRsp" holds the PipeProtocol.</summary>
        private static void Send(PipeProtocolTag id, byte[] data)
        {
            var packet = new UniPacket();
            packet.Put("tRsp", new PipeProtocol { iProtocolId = (int)id, vData = data.ToList() });
            byte[] payload = packet.Encode();
            _write.Write(BitConverter.GetBytes(payload.Length + 4), 0, 4);
            _write.Write(payload, 0, payload.Length);
            _write.Flush();
        }

        private static byte[] ReadFrame(Stream pipe)
        {
            byte[] length = ReadExactly(pipe, 4);
            return length == null ? null : ReadExactly(pipe, BitConverter.ToInt32(length, 0) - 4);
        }

        private static byte[] ReadExactly(Stream pipe, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = pipe.Read(buffer, read, count - read)) <= 0)
                {
                    return null;
                }
            }
            return buffer;
        }

        private static T Read<T>(T msg, byte[] data) where T : JceStruct
        {
            msg.ReadFrom(new JceInputStream(data));
            return msg;
        }

        private static byte[] Bytes(JceStruct msg)
        {
            var os = new JceOutputStream();
            msg.WriteTo(os);
            return os.toByteArray();
        }
    }
}
