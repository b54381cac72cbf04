// ZenterixServer: a plain stand-in for the live platform's backend, which can't be had, so that a -test
// start and the tests have a server on this machine (loopback only). It speaks the frames that
// AlbeRen's NetService and WpfNetService's WebSocketService send: WebSocketCommand frames (register, deregister, verify
// token, heartbeat, WUP request) over WebSocket on PORT, and the same WUP requests posted over HTTP (the
// WupHelper fallback) on PORT+1. A WUP reply echoes request id, servant and function and carries the
// response type the calling code reads (table below), filled from data/<function>.json when there is
// one, else empty; an unknown function gets return code -1. getMLiveList keeps the lives of the asked
// section (a game id; 0 keeps all); getCdnTokenInfo the asked stream name. getMobileUpdateInfo answers the asking kind and version, taken from
// the UA "kind&version&...": data/getMobileUpdateInfo.<kind>.json offers its version only when it is
// newer than the asked one (an empty reply otherwise). Pushes (WSPushMessage) go to every client on
// the console line "push URI JSON" or on POST /push?uri=URI with the JSON as body (a raw sMsg body for
// a uri without a struct). The console line "close" drops every client's connection (they reconnect).
// A GET is a report ping (the reporters in test mode): it is logged with its query and answered 200.
// Usage: mono ZenterixServer.exe [PORT]   (default 16258, HTTP on 16259)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using TorroRex.Model;
using WebSocketSharp;
using WebSocketSharp.Server;
using Wup;
using Wup.Jce;
using ZENTERIX;

namespace ZenterixServer
{
    public class StandInServer
    {
        /// <summary>Function -> response type read by the callers (shared/parts/protocol-wup-zenterix.md, section 5); "object" = raw bytes.</summary>
        private static readonly Dictionary<string, string> Responses = Table(
            "alterAuditor AlterAuditorRsp getAuditorList GetAuditorListRsp getAuditorRole AuditorEnterLiveNotice " +
            "muteRoomUser MuteRoomUserRsp getNobleInfo NobleBase getPropsList GetPropsListRsp " +
            "queryCurrentLiveDetails QueryCurrentGiftRsp buyBet BuyBetRsp getRemainBeanNum GetRemainBeanNumRsp " +
            "queryCardPackage QueryPackageRsp addSubscribe ModRelationRsp delSubscribe ModRelationRsp " +
            "awardBoxPrize AwardBoxPrizeRsp finishTaskNotice FinishTaskNoticeRsp getRelation GetRelationRsp " +
            "getRelationCount RelationCountRsp getSubscribeToUserList SubscribeToUserListRsp " +
            "getUserBoxInfo GetUserBoxInfoRsp getUserProfile GetUserProfileRsp setYYUserInfo object " +
            "doLaunch LiveLaunchRsp beginLive BeginLiveRsp changeLiveInfo ChangeLiveInfoRsp endLive EndLiveRsp " +
            "getAllCategoryGame GetAllCategoryGameRsp getCdnTokenInfo GetCdnTokenRsp " +
            "getFansSupportList FansSupportListRsp getGameInfo GetGameNameInfoRsp getLiveGameInfo GetGameNameInfoRsp " +
            "getLinkMicPresenterListByUid GetLinkMicPresenterInfoRsp getLiveAttendeeByChannelId LiveAttendeeByChannelRsp " +
            "getLivingInfo GetLivingInfoRsp getMLiveList MGetLiveListRsp getMobileHomePageData MGetHomePageDataRsp " +
            "getOpenRtmpAddr OpenRtmpAddrRsp getPresenterAuth GetPresenterAuthRsp getPresenterConfig GetPresenterConfigRsp " +
            "getPresenterLiveAnnouncement LiveAnnouncementFetchRsp getResultByKeyWord GetResultByKeyWordRsp " +
            "getSubscribeStatus SubscribeStatusResp getSubscribedCount SubscribedCountResp " +
            "getUserCardPackage GetUserCardPackageResp getUserSetting SettingFetchRsp getVipBarList VipBarListRsp " +
            "getWebdbUserInfo GetWebdbUserInfoRsp getWeekRankList WeekRankListRsp " +
            "sendCardPackageItem SendCardPackageItemRsp sendMessage SendMessageRsp " +
            "setPresenterLiveAnnouncement LiveAnnouncementSettingRsp setUserSetting object subscribe SubscribeResp " +
            "getDynamicConfig GetDynamicConfigRsp getMobilePresenterChannel GetMobilePresenterChannelRsp " +
            "getMobileUpdateInfo GetMobileUpdateInfoRsp getOfficalActivityInfo GetOfficalActivityInfoRsp " +
            "getRecListByGame UserRecListRsp getRecThemeList HotRecommendRsp getUserLevelInfo GetUserLevelInfoRsp " +
            "getWebRecLiveList GetWebRecLiveListRsp reportMobileUpdateResult object setUserProfile SetUserProfileRsp " +
            "OnLiveHeartBeat PresentHeartBeatRsp OnUserEvent UserEventReq OnUserHeartBeat UserHeartBeatRsp " +
            "getLiveTicket GetLiveTicketRsp getPcTermAdInfo GetPcTermAdInfoRsp");

        /// <summary>Push uri -> struct carried in WSPushMessage.sMsg (same section; the quiz pushes carry the quiz module's own).</summary>
        private static readonly Dictionary<string, string> Pushes = Table(
            "1001 NobleNotice 1400 MessageNotice 3104 SubscribeInfoNotify 6110 VipEnterBanner 6210 VipBarListRsp " +
            "6220 WeekRankListRsp 6223 FansSupportListRsp 6501 SendItemSubBroadcastPacket " +
            "6502 SendItemNoticeWordBroadcastPacket 8000 BeginLiveNotice 8001 EndLiveNotice 8002 StreamSettingNotice " +
            "8006 AttendeeCountNotice 10040 AuditorEnterLiveNotice 10041 AuditorRoleChangeNotice " +
            "42008 LinkMicStatusChangeNotice 1000104 LiveSharedNotify 1024000 WSBeginLivePopupMsg " +
            "7101 LocalGambleInfo 7102 LocalSettleInfo");

        private readonly List<HttpServer> _servers = new List<HttpServer>();

        /// <summary>Where data/&lt;function&gt;.json are read: beside this program.</summary>
        public string DataDir { get; set; } = Path.Combine(Path.GetDirectoryName(new Uri(typeof(StandInServer).Assembly.CodeBase).LocalPath), "data");

        /// <summary>One line per frame or request received.</summary>
        public event Action<string> Logged;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 16258;
            var server = new StandInServer();
            server.Logged += Console.WriteLine;
            server.Start(port);
            Console.WriteLine("Zenterix stand-in server on ws://127.0.0.1:{0}/ and http://127.0.0.1:{1}/; type \"push URI JSON\" to push, \"close\" to drop the clients, \"quit\" to stop.", port, port + 1);
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                string[] parts = line.Split(new[] { ' ' }, 3);
                try
                {
                    if (parts.Length >= 2 && parts[0] == "push")
                    {
                        server.PushBody(long.Parse(parts[1]), Encoding.UTF8.GetBytes(parts.Length > 2 ? parts[2] : ""));
                    }
                    else if (parts[0] == "close")
                    {
                        server.CloseSessions();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            if (line == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
        }

        /// <summary>WebSocket on port, HTTP on port + 1 (both answer both).</summary>
        public void Start(int port)
        {
            foreach (int p in new[] { port, port + 1 })
            {
                var http = new HttpServer(IPAddress.Loopback, p);
                http.AddWebSocketService<Session>("/", s => s.Server = this);
                http.OnPost += OnPost;
                http.OnGet += OnGet;
                http.Start();
                _servers.Add(http);
            }
        }

        public void Stop()
        {
            foreach (HttpServer http in _servers)
            {
                http.Stop();
            }
            _servers.Clear();
        }

        /// <summary>Closes every client's connection, as a server going away does.</summary>
        public void CloseSessions()
        {
            foreach (WebSocketServiceHost host in _servers.SelectMany(http => http.WebSocketServices.Hosts))
            {
                foreach (string id in host.Sessions.ActiveIDs.ToList())
                {
                    host.Sessions.CloseSession(id);
                }
            }
        }

        /// <summary>Sends msg as a push of the given uri to every connected client.</summary>
        public void Push(long uri, JceStruct msg)
        {
            Push(uri, Bytes(msg));
        }

        /// <summary>A push from the console or HTTP: body is JSON of the uri's struct, or the raw sMsg when the uri has none.</summary>
        public void PushBody(long uri, byte[] body)
        {
            if (Pushes.TryGetValue(uri.ToString(), out string typeName))
            {
                string json = Encoding.UTF8.GetString(body);
                body = Bytes((JceStruct)JsonConvert.DeserializeObject(json.Trim() == "" ? "{}" : json, Type(typeName)));
            }
            Push(uri, body);
        }

        private void Push(long uri, byte[] msg)
        {
            Log("push " + uri);
            var push = new WSPushMessage { iUri = uri, sMsg = new List<byte>(msg) };
            byte[] frame = Frame(EWebSocketCommandType.EWSCmd_PushMessage, Bytes(push));
            foreach (HttpServer http in _servers)
            {
                http.WebSocketServices.Broadcast(frame);
            }
        }

        /// <summary>Answers one WebSocketCommand frame; null when the client expects no answer.</summary>
        private byte[] Handle(byte[] frame)
        {
            var cmd = new WebSocketCommand();
            cmd.ReadFrom(new JceInputStream(frame));
            byte[] data = cmd.vData?.ToArray() ?? new byte[0];
            switch ((EWebSocketCommandType)cmd.iCmdType)
            {
                case EWebSocketCommandType.EWSCmd_RegisterReq:
                    var user = Read<WSUserInfo>(data);
                    Log($"register tid={user.lTid} sid={user.lSid} uid={user.lUid}");
                    return Frame(EWebSocketCommandType.EWSCmd_RegisterRsp, Bytes(new WSRegisterRsp()));
                case EWebSocketCommandType.EWSCmd_DeRegisterReq:
                    Log("deregister type=" + Read<WSDeRegisterReq>(data).iDeRegisterType);
                    return null;
                case EWebSocketCommandType.EWSCmd_VerifyZenterixTokenReq:
                    UserId id = Read<WSVerifyZenterixTokenReq>(data).tId;
                    Log($"verify uid={id?.lUid} token={id?.sToken} type={id?.iTokenType}");
                    return Frame(EWebSocketCommandType.EWSCmd_VerifyZenterixTokenRsp, Bytes(new WSVerifyZenterixTokenRsp()));
                case EWebSocketCommandType.EWSCmd_HeartBeatReq:
                    Log("heartbeat");
                    return null;
                case EWebSocketCommandType.EWSCmd_WupReq:
                    return Frame(EWebSocketCommandType.EWSCmd_WupRsp, Answer(data, "ws"));
                default:
                    Log("unknown command " + cmd.iCmdType);
                    return null;
            }
        }

        /// <summary>Answers an encoded UniPacket request with an encoded UniPacket reply.</summary>
        private byte[] Answer(byte[] request, string via)
        {
            var req = new UniPacket();
            req.Decode(request, 0);
            var rsp = new UniPacket { RequestId = req.RequestId, ServantName = req.ServantName, FuncName = req.FuncName, Version = req.Version };
            bool known = Responses.TryGetValue(req.FuncName, out string typeName);
            Log($"{via} {req.ServantName}.{req.FuncName} id={req.RequestId}{(known ? "" : " unknown")}");
            rsp.Put(UniPacket.ReturnCodeName, known ? 0 : -1);
            if (known)
            {
                string name = req.FuncName;
                string[] ua = null;
                if (name == "getMobileUpdateInfo")
                {
                    ua = req.Get("tReq", new GetMobileUpdateInfoReq()).tId.sZenteRixUA.Split('&');
                    name += "." + ua[0];
                }
                string file = Path.Combine(DataDir, name + ".json");
                object content = typeName == "object" ? new byte[0]
                    : File.Exists(file) ? JsonConvert.DeserializeObject(File.ReadAllText(file), Type(typeName))
                    : Activator.CreateInstance(Type(typeName));
                if (content is MGetLiveListRsp lives)
                {
                    int section = req.Get("tReq", new MGetLiveListReq()).iSectionId;
                    lives.vLives = lives.vLives.Where(l => section == 0 || l.iGameId == section).ToList();
                }
                else if (content is GetCdnTokenRsp token)
                {
                    token.stream_name = req.Get("tReq", new GetCdnTokenReq()).stream_name;
                }
                else if (content is GetMobileUpdateInfoRsp update && !(Version.TryParse(update.sNewVersion, out Version offered) && offered > new Version(ua[1])))
                {
                    content = new GetMobileUpdateInfoRsp();
                }
                rsp.Put("tRsp", content);
            }
            return rsp.Encode();
        }

        private void OnPost(object sender, HttpRequestEventArgs e)
        {
            try
            {
                var body = new MemoryStream();
                e.Request.InputStream.CopyTo(body);
                byte[] reply = new byte[0];
                if (e.Request.Url.AbsolutePath == "/push")
                {
                    PushBody(long.Parse(e.Request.QueryString["uri"]), body.ToArray());
                }
                else
                {
                    reply = Answer(body.ToArray(), "http");
                }
                e.Response.ContentLength64 = reply.Length;
                e.Response.OutputStream.Write(reply, 0, reply.Length);
                e.Response.Close();
            }
            catch (Exception ex)
            {
                Log("bad request: " + ex.Message);
                e.Response.StatusCode = 400;
                e.Response.Close();
            }
        }

        private void OnGet(object sender, HttpRequestEventArgs e)
        {
            Log("ping " + e.Request.Url.PathAndQuery);
            e.Response.Close();
        }

        private void Log(string line)
        {
            Logged?.Invoke(line);
        }

        private static Dictionary<string, string> Table(string pairs)
        {
            string[] words = pairs.Split(' ');
            return Enumerable.Range(0, words.Length / 2).ToDictionary(i => words[2 * i], i => words[2 * i + 1]);
        }

        private static Type Type(string name)
        {
            return typeof(WSUserInfo).Assembly.GetType("ZENTERIX." + name) ?? typeof(LocalGambleInfo).Assembly.GetType("TorroRex.Model." + name, true);
        }

        private static T Read<T>(byte[] data) where T : JceStruct, new()
        {
            var t = new T();
            t.ReadFrom(new JceInputStream(data));
            return t;
        }

        private static byte[] Bytes(JceStruct s)
        {
            var os = new JceOutputStream();
            s.WriteTo(os);
            return os.toByteArray();
        }

        private static byte[] Frame(EWebSocketCommandType type, byte[] data)
        {
            return Bytes(new WebSocketCommand { iCmdType = (int)type, vData = new List<byte>(data) });
        }

        private class Session : WebSocketBehavior
        {
            public StandInServer Server { get; set; }

            protected override void OnMessage(MessageEventArgs e)
            {
                try
                {
                    byte[] reply = Server.Handle(e.RawData);
                    if (reply != null)
                    {
                        Send(reply);
                    }
                }
                catch (Exception ex)
                {
                    Server.Log("bad frame: " + ex.Message);
                }
            }
        }
    }
}
