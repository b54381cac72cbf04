/*
 * Keeps one process-wide WebSocket connection and carries three kinds of traffic over it: channel
 * registration and heartbeat commands, WUP request and response packets, and server push messages.
 * Every outgoing frame is a Jce-encoded WebSocketCommand whose vData holds the real payload.
 * Incoming frames arrive in _ws_DataReceived, which routes them by command type. Push messages go
 * to HandlerMsgPush and are raised as events. WUP responses go to HandlerWupReq, which matches
 * them by request id to a waiting ReqDataAsync call or raises them as events. Init must run before
 * StartConnect; after a close the socket is rebuilt after one second, and once it opens the last
 * registered channel is registered again.
 */
using ZENTERIX;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using WebSocket4Net;
using Wup;
using Wup.Jce;
using RensaNia;
using WebSocket = WebSocket4Net.WebSocket;
using Timer = System.Timers.Timer;

namespace WpfNetService
{
    /// <summary>
    /// Used as a singleton through the eagerly created static _instance. Every socket handler and
    /// FillReqData read _instance, so any other instance made with the public constructor receives
    /// no socket traffic.
    /// </summary>
    public sealed class WebSocketService : DependencyObject
    {
        /// <summary>
        /// These values are used as UniPacket request ids for the fire-and-forget ReqData path.
        /// Every value is below 30000, so HandlerWupReq never matches them to a waiting call and
        /// raises their responses as events instead. For Func_LiveList responses, -2 selects
        /// EventHomeLiveList and -3 selects EventShowGameList.
        /// </summary>
        public enum WSPacketType
        {
            /// <summary>
            /// 主站首页列表
            /// </summary>
            HomeRequestId = -2,

            /// <summary>
            /// 秀场列表
            /// </summary>
            ShowGameRequestId = -3,

            /// <summary>
            /// 开机信息
            /// 1000
            /// </summary>
            DoLaunch = 1000,

            /// <summary>
            /// 发送弹幕
            /// 1001
            /// </summary>
            SendMessage = 1001,

            /// <summary>
            /// 周星榜
            /// 1002
            /// </summary>
            WeekRankList = 1002,

            /// <summary>
            /// VIP列表
            /// 1003
            /// </summary>
            VipBarList = 1003,

            /// <summary>
            /// 道具配置
            /// 1004
            /// </summary>
            PropsList = 1004,

            /// <summary>
            /// 发送道具
            /// 1005
            /// </summary>
            SendProp = 1005,

            /// <summary>
            /// 获取个人宝箱信息
            /// 1006
            /// </summary>
            GetUserBoxInfo = 1006,

            /// <summary>
            /// 奖励宝箱（开宝箱）
            /// 1007
            /// </summary>
            AwardBoxPrize = 1007,

            /// <summary>
            /// 完成引导任务（http://api.zenterix.com/Activity/Treasure#FinishTask）
            /// 1008
            /// </summary>
            FinishBoxTask = 1008,

            GetPresenterLiveAnnouncement = 1009,
        }

        #region const

        /// <summary>
        /// The constructor copies this into _UserId.sZenteRixUA, so every request filled by
        /// FillReqData carries it.
        /// </summary>
        public const string Const_ZenterixUA = "pc_exe&1.0&official";

        /// <summary>
        /// Servant names go into UniPacket.ServantName; ReqDataAsync and ReqData default to
        /// Const_LiveUiServant. Some pairs hold the same string: Const_OnlineUI2Wup and
        /// Const_OnlineUIServant, and the two user-UI servant constants.
        /// </summary>
        public const string Const_LiveUiServant = "liveui";
        public const string Const_NoblePrevServant = "NoblePrivServer";
        public const string Const_PropsUIServant = "PropsUIServer";
        public const string Const_ZenteRixUserUIServant = "huyauserui";
        public const string Const_OnlineUIServant = "onlineui";
        public const string Const_GameUIServant = "gameui";
        public const string Const_LaunchServant = "launch";
        public const string Const_GameliveBlackWordServer = "GameliveBlackWordServer";
        public const string Const_OnlineUI2Wup = "onlineui";

        public const string Const_MoblieServrant = "mobileui";
        public const string Const_ZenterixUserUIServrant = "huyauserui";

        /// <summary>
        /// 30L * 60 * 1000 * 1000 evaluates to 1,800,000,000; nothing in this class reads it or
        /// Const_MaxShowGameCout.
        /// </summary>
        public const long Const_UpdateTime = 30L * 60 * 1000 * 1000;
        public const int Const_MaxShowGameCout = 1000;

        #endregion const

        #region Func

        /// <summary>
        /// 开机信息
        /// </summary>
        public const string Func_DoLaunch = "doLaunch";

        /// <summary>
        /// 主站首页列表
        /// </summary>
        public const string Func_CategoryGame = "getAllCategoryGame";

        /// <summary>
        /// 主站首页/秀场列表
        /// </summary>
        public const string Func_LiveList = "getMLiveList";

        /// <summary>
        /// 周星榜
        /// </summary>
        public const string Func_WeekRankList = "getWeekRankList";

        /// <summary>
        /// VIP列表
        /// </summary>
        public const string Func_VipBarList = "getVipBarList";

        /// <summary>
        /// 发送弹幕
        /// </summary>
        public const string Func_SendMessage = "sendMessage";

        /// <summary>
        /// 道具配置
        /// </summary>
        public const string Func_PropsList = "getPropsList";

        /// <summary>
        /// 发送道具
        /// </summary>
        public const string Func_SendProp = "sendCardPackageItem";

        /// <summary>
        /// 获取直播信息
        /// </summary>
        public const string Func_GetLivingInfo = "getLivingInfo";

        /// <summary>
        /// 获取tokenInfo
        /// </summary>
        public const string Func_GetTokenInfo = "getCdnTokenInfo";

        /// <summary>
        /// 搜索
        /// </summary>
        public const string Func_ResultByKeyWord = "getResultByKeyWord";

        /// <summary>
        /// 首页内容信息
        /// </summary>
        public const string Func_MobileHomePageData = "getMobileHomePageData";

        /// <summary>
        /// user info
        /// </summary>
        public const string Func_WebdbUserInfo = "getWebdbUserInfo";

        /// <summary>
        /// getPresenterAuth
        /// </summary>
        public const string Func_PresenterAuth = "getPresenterAuth";

        /// <summary>
        /// 开播
        /// </summary>
        public const string Func_BeginLive = "beginLive";

        /// <summary>
        /// 停止直播
        /// </summary>
        public const string Func_EndLive = "endLive";

        /// <summary>
        /// 获取推流地址
        /// </summary>
        public const string Func_LiveTicket = "getLiveTicket";

        /// <summary>
        /// 获取rtmp拉流推流路径
        /// </summary>
        public const string Func_OpenRtmpAddr = "getOpenRtmpAddr";

        /// <summary>
        /// 开播心跳
        /// </summary>
        public const string Func_LiveHeartBeat = "OnLiveHeartBeat";

        /// <summary>
        /// 获取宝箱信息
        /// </summary>
        public const string Func_GetUserBoxInfo = "getUserBoxInfo";

        /// <summary>
        /// 奖励宝箱（开宝箱）
        /// </summary>
        public const string Func_AwardBoxPrize = "awardBoxPrize";

        /// <summary>
        /// 完成引导任务（http://api.zenterix.com/Activity/Treasure#FinishTask）
        /// </summary>
        public const string Func_FinishBoxTask = "finishTaskNotice";

        /// <summary>
        /// 获取用户配置
        /// </summary>
        public const string Func_GetUserSetting = "getUserSetting";

        /// <summary>
        /// 更新用户设置
        /// </summary>
        public const string Func_SetUserSetting = "setUserSetting";

        /// <summary>
        /// As with the constants above, these strings become UniPacket.FuncName. HandlerWupReq
        /// compares response FuncName only against Func_CategoryGame, Func_LiveList,
        /// Func_WeekRankList, Func_VipBarList, Func_SendMessage and Func_SendProp.
        /// </summary>
        public const string Func_PresenterChannel = "getMobilePresenterChannel";
        public const string Func_LiveAnnouncement = "getPresenterLiveAnnouncement";

        #endregion Func

        #region AnchorCenter Const

        /// <summary>
        /// Function names for callers to pass as the function argument of ReqDataAsync or ReqData;
        /// nothing in this class references them.
        /// </summary>
        public const string Fun_getGameInfo = "getGameInfo";
        public const string Fun_getLiveAttendeeByChannelId = "getLiveAttendeeByChannelId";
        public const string Fun_queryCurrentLiveDetails = "queryCurrentLiveDetails";
        public const string Fun_getSubscribedCount = "getSubscribedCount";
        public const string Fun_setPresenterLiveAnnouncement = "setPresenterLiveAnnouncement";
        public const string Fun_getUserProfile = "getUserProfile";
        #endregion AnchorCenter Const

        #region 私有变量
        /// <summary>
        /// Created when the type is first used, so Instance() never returns null. It has no socket
        /// until Init runs.
        /// </summary>
        private static WebSocketService _instance = new WebSocketService();
        /// <summary>
        /// Stays null until Init gets a well-formed absolute URI, and Init replaces it on each such
        /// call. PacketSend skips sending while it is null.
        /// </summary>
        private WebSocket _ws = null;
        /// <summary>
        /// lTop, lSub and lSelfUid hold the last channel passed to RegisterChannelAsync. ws_Opened
        /// and the failed-registration retry reuse them. DeregisterChannelAsync zeroes lTop and
        /// lSub but keeps lSelfUid.
        /// </summary>
        private long lTop = 0;
        private long lSub = 0;
        private long lSelfUid = 0;
        /// <summary>
        /// Runs on the socket's receive callback. It decodes the WSPushMessage header from
        /// cmd.vData and switches on iUri. Each known uri decodes sMsg into its own Jce struct and
        /// raises the matching event on _instance. Most cases swallow decode and handler exceptions
        /// so one bad push does not end the receive callback.
        /// </summary>
        private static void HandlerMsgPush(WebSocketCommand cmd)
        {
            // Push messages are nested twice: the command's vData holds a WSPushMessage, and that
            // message's sMsg holds the uri-specific struct.
            JceInputStream jceInputStreamhead = new JceInputStream(cmd.vData.ToArray());
            WSPushMessage wsHead = new WSPushMessage();
            wsHead.ReadFrom(jceInputStreamhead);
            switch (wsHead.iUri)
            {
                // Uri 1400 is read as MessageNotice and raised through EventTalk. The handler runs
                // inside the try, so a subscriber's exception is swallowed here too.
                case 1400L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            MessageNotice notice = new MessageNotice();
                            notice.ReadFrom(jceStream);
                            _instance.EventTalk?.Invoke(_instance, notice);
                        }
                        catch
                        {
                        }
                        break;
                    }
                // EventWeekRank is also raised from HandlerWupReq for Func_WeekRankList responses
                // with the same WeekRankListRsp type, so subscribers see both pushes and
                // responses.
                case 6220L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            WeekRankListRsp notice = new WeekRankListRsp();
                            notice.ReadFrom(jceStream);
                            _instance.EventWeekRank?.Invoke(_instance, notice);
                        }
                        catch
                        {
                        }
                        break;
                    }
                // Like 6220, this shares EventVipBar and VipBarListRsp with the Func_VipBarList
                // response branch in HandlerWupReq.
                case 6210L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            VipBarListRsp notice = new VipBarListRsp();
                            notice.ReadFrom(jceStream);
                            _instance.EventVipBar?.Invoke(_instance, notice);
                        }
                        catch
                        {
                        }
                        break;
                    }
                // Push uri 1001 is matched on iUri, not on the request id space. It is unrelated
                // to WSPacketType.SendMessage, which has the same number.
                case 1001L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            var notice = new NobleNotice();
                            notice.ReadFrom(jceStream);
                            _instance.EventNobleNotice?.Invoke(_instance, notice);
                        }
                        catch
                        {
                        }
                        break;
                    }
                case 6501L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            var notice = new SendItemSubBroadcastPacket();
                            notice.ReadFrom(jceStream);
                            _instance.EventPropNotice?.Invoke(_instance, notice);
                        }
                        catch
                        {
                        }
                        break;
                    }
                case 8001L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            EndLiveNotice noti = new EndLiveNotice();
                            noti.ReadFrom(jceStream);
                            _instance.EventLiveEnd?.Invoke(_instance, noti);
                        }
                        catch
                        {
                        }
                        break;
                    }
                case 8000L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            BeginLiveNotice noti = new BeginLiveNotice();
                            noti.ReadFrom(jceStream);
                            _instance.EventBeginLiveNoticed?.Invoke(_instance, noti);
                        }
                        catch
                        {
                        }
                        break;
                    }
                case 8006L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            AttendeeCountNotice noti = new AttendeeCountNotice();
                            noti.ReadFrom(jceStream);
                            _instance.EventAttendeeCountNotice?.Invoke(_instance, noti);
                        }
                        catch
                        {
                        }
                        break;
                    }
                case 10040L:
                    {
                        try
                        {
                            var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                            AuditorEnterLiveNotice noti = new AuditorEnterLiveNotice();
                            noti.ReadFrom(jceStream);
                            _instance.EventAuditorEnterLiveNotice?.Invoke(_instance, noti);
                        }
                        catch
                        {
                        }
                        break;
                    }
                // This uri carries nothing that is decoded; subscribers get a null argument.
                case 1020200L:
                    {
                        try
                        {
                            _instance.EventTreasureClean?.Invoke(_instance, null);
                        }
                        catch
                        {
                        }
                        break;
                    }
                // As with 1020200, sMsg is not read and the event argument is null.
                case 8002L:
                    _instance.EventStreamSetting?.Invoke(_instance, null);
                    break;

                // Unlike most other cases, the decode here has no surrounding try/catch, so an
                // exception goes up to _ws_DataReceived.
                case 1000104L:
                    {
                        var jceStream = new JceInputStream(wsHead.sMsg.ToArray());
                        LiveSharedNotify noti = new LiveSharedNotify();
                        noti.ReadFrom(jceStream);
                        _instance.EventSharedNotify?.Invoke(_instance, noti);
                        break;
                    }
                // Unknown uris are handed on as object[] { iUri, stream positioned at the start of
                // sMsg }. A subscriber can decode the stream with WS_ServerPush_Decode<T>.
                default:
                    try
                    {
                        _instance.EventWupServerPushRspHandle?.Invoke(_instance, new object[] { wsHead.iUri, new JceInputStream(wsHead.sMsg.ToArray()) });
                    }
                    catch
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Pending socket requests keyed by request id. RandomRequestId adds an entry,
        /// HandlerWupReq stores the response and releases its semaphore, and ReqDataAsync removes
        /// the entry after waiting. It is a ConcurrentDictionary because the receive callback and
        /// thread-pool tasks touch it at once.
        /// </summary>
        private IDictionary<int, ReqSemaphoreItem> vDictSemphore = new ConcurrentDictionary<int, ReqSemaphoreItem>();
        /// <summary>
        /// Same protocol as vDictSemphore, for ids from RandomPassThroughRequestId used by the
        /// UniPacket overload of ReqDataAsync.
        /// </summary>
        private IDictionary<int, ReqSemaphoreItem> vDictPassThoughSemphore = new ConcurrentDictionary<int, ReqSemaphoreItem>();
        /// <summary>
        /// A Semaphore(1, 1) works as a lock here, so that the increment, the wrap-around and the
        /// dictionary insert in RandomRequestId happen as one step.
        /// </summary>
        private Semaphore randomSemaphore = new Semaphore(1, 1);

        private Semaphore randomPassThoughSemaphore = new Semaphore(1, 1);

        //从这里开始生成
        private int _iReqId = 30000;
        private int _iPassThroughReqId = 40000;

        //30000 到40000  WS请求
        private int RandomRequestId()
        {
            randomSemaphore.WaitOne();
            var tmpId = ++_iReqId;
            if (_iReqId >= 40000)
            {
                _iReqId = 30000;
            }
            vDictSemphore[tmpId] = new ReqSemaphoreItem();
            randomSemaphore.Release();
            return tmpId;
        }

        //40000 到50000  WS透传
        private int RandomPassThroughRequestId()
        {
            randomPassThoughSemaphore.WaitOne();
            var tmpId = ++_iPassThroughReqId;
            if (_iPassThroughReqId >= 50000)
            {
                _iPassThroughReqId = 40000;
            }
            vDictPassThoughSemphore[tmpId] = new ReqSemaphoreItem();
            randomPassThoughSemaphore.Release();
            return tmpId;
        }

        /// <summary>
        /// A System.Timers.Timer, so HeartBeatTimer_Tick runs on a thread-pool thread, not the UI
        /// thread. Init sets its interval and handler.
        /// </summary>
        private Timer heartBeatTimer = new Timer();

        /// <summary>
        /// Identity attached to outgoing requests. FillReqData assigns it to each request's tId,
        /// the token method sets lUid, sToken and iTokenType, and DoLaunchAsync stores sGuid.
        /// </summary>
        private UserId _UserId = new UserId();

        #endregion 私有变量
        public WebSocketService()
        {
            _UserId.sZenteRixUA = Const_ZenterixUA;
        }

        /// <summary>
        /// Uses reflection to assign _instance._UserId to a public property named "tId".
        /// GetProperty returns null when the type has no such property, so passing such an object
        /// throws NullReferenceException.
        /// </summary>
        public static void FillReqData(object req)
        {
            req.GetType().GetProperty("tId").SetValue(req, WebSocketService._instance._UserId);
        }

        /// <summary>
        /// Raised by ws_Opened after the heartbeat restarts and any channel re-registration has
        /// completed.
        /// </summary>
        public event EventHandler EventWSConnect;

        public event EventHandler<object> EventAllCategoryGame;

        public event EventHandler<object> EventHomeLiveList;

        public event EventHandler<object> EventShowGameList;

        public event EventHandler<object> EventLiveList;

        public event EventHandler<object> EventTalk;

        public event EventHandler<object> EventWeekRank;

        public event EventHandler<object> EventVipBar;

        public event EventHandler<object> EventNobleNotice;

        public event EventHandler<object> EventPropNotice;

        public event EventHandler<object> EventLiveEnd;

        public event EventHandler<object> EventBeginLiveNoticed;

        public event EventHandler<object> EventAuditorEnterLiveNotice;

        public event EventHandler<object> EventStreamSetting;

        public event EventHandler<object> EventTreasureClean;

        public event EventHandler<object> EventAttendeeCountNotice;

        public event EventHandler<object> EventSharedNotify;

        /// <summary>
        /// Raised by HandlerWupReq for every response whose request id is outside 30000–50000, with
        /// object[] { FuncName, raw packet bytes }. The bytes suit WS_RequestRsp_Decode&lt;T&gt;.
        /// </summary>
        public event EventHandler<object> EventWupRequsetRspHandle;

        /// <summary>
        /// Raised for push uris that HandlerMsgPush has no case for; see the default branch there.
        /// </summary>
        public event EventHandler<object> EventWupServerPushRspHandle;

        public UserId UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                _UserId = value;
            }
        }

        /// <summary>
        /// Set true in ws_Opened and false in ws_Closed. ReqData sends over the socket only while
        /// it is true.
        /// </summary>
        public bool bWsConnect { get; set; } = false;

        /// <summary>
        /// Where a closed socket reconnects in test mode: the stand-in (stubs/ZenterixServer) on this
        /// machine; otherwise to the setting ReconnectWsUri (App.config appSettings).
        /// </summary>
        public static string TestWsUri { get; set; } = "ws://127.0.0.1:16258";

        public long lPresenterUid { get; set; } = 0;

        public static WebSocketService Instance()
        {
            return WebSocketService._instance;
        }

        /// <summary>
        /// Creates T with its parameterless constructor and calls its public ReadFrom through
        /// reflection. If T has more than one public ReadFrom, GetMethod throws
        /// AmbiguousMatchException.
        /// </summary>
        public static T WS_ServerPush_Decode<T>(JceInputStream data)
        {
            Type t = typeof(T);
            var rsp = Activator.CreateInstance<T>();
            var method = t.GetMethod("ReadFrom");
            method.Invoke(rsp, new object[] { data });
            return rsp;
        }

        /// <summary>
        /// Decodes a whole UniPacket from offset 0 and reads the value stored under "tRsp". The
        /// fresh T passed to Get serves as the template and the fallback.
        /// </summary>
        public static T WS_RequestRsp_Decode<T>(byte[] data)
        {
            var packet = new UniPacket();
            packet.Decode(data, 0);
            var rsp = Activator.CreateInstance<T>();
            rsp = packet.Get<T>("tRsp", rsp);
            return rsp;
        }

        /// <summary>
        /// Does nothing when Init has not created a socket, for example because its URI was not
        /// well-formed.
        /// </summary>
        public void StartConnect()
        {
            if(_ws != null)
                _ws.Open();
        }

        /// <summary>
        /// A malformed URI leaves the previous _ws in place, but the heartbeat timer is still
        /// configured and started. The handler is removed before it is added, so repeated calls
        /// from ws_Closed never stack duplicate heartbeats. The interval is 10000 ms, one heartbeat
        /// every 10 s.
        /// </summary>
        public static void Init(string uri)
        {


            if (Uri.IsWellFormedUriString(uri, UriKind.Absolute))
            {
                _instance._ws = new WebSocket(uri);
                _instance._ws.Opened += ws_Opened;
                _instance._ws.Closed += ws_Closed;
                _instance._ws.DataReceived += _ws_DataReceived;
            }

            _instance.heartBeatTimer.Interval = 10000;

            _instance.heartBeatTimer.Elapsed -= _instance.HeartBeatTimer_Tick;
            _instance.heartBeatTimer.Elapsed += _instance.HeartBeatTimer_Tick;
            _instance.heartBeatTimer.Start();
        }

        /// <summary>
        /// async void, so exceptions cannot reach a caller and are swallowed here. Since a failed
        /// connect also ends in Closed, this forms a retry loop with one attempt per second until
        /// the socket opens.
        /// </summary>
        private static async void ws_Closed(object sender, EventArgs e)
        {
            try
            {
                WebSocketService.Instance().bWsConnect = false;
                _instance.heartBeatTimer.Stop();

                // A failed connect closes too: wait as NetService does, not retry in a tight loop.
                await Task.Delay(TimeSpan.FromSeconds(1));

                // In test mode the target is TestWsUri; otherwise it is the ReconnectWsUri
                // appSetting, or the built-in address when that setting is missing.
                WebSocketService.Init(RensaNiaServer.Instance().IsTest ? TestWsUri : ConfigurationManager.AppSettings["ReconnectWsUri"] ?? "ws://ows.api.zenterix.com:80");

                _instance.StartConnect();
            }
            catch { }
        }

        /// <summary>
        /// The order matters: the flag and the heartbeat come first, then the saved channel is
        /// registered again if both lTop and lSub are nonzero. EventWSConnect is raised last, so
        /// subscribers see a connection that is already registered.
        /// </summary>
        private static async void ws_Opened(object sender, EventArgs e)
        {
            try
            {
                WebSocketService.Instance().bWsConnect = true;
                _instance.heartBeatTimer.Start();
                if (_instance.lTop != 0 && _instance.lSub != 0)
                {
                    await _instance.RegisterChannelAsync(_instance.lTop, _instance.lSub, _instance.lSelfUid);
                }

                _instance.EventWSConnect?.Invoke(_instance, null);
            }
            catch { }
        }

        /// <summary>
        /// Sends a HeartBeatReq command with an empty vData. It reads _ws directly, so it relies on
        /// Init having created a socket.
        /// </summary>
        private void HeartBeatTimer_Tick(object sender, EventArgs e)
        {
            WebSocketCommand deregisterReq = new WebSocketCommand();
            deregisterReq.iCmdType = (int)EWebSocketCommandType.EWSCmd_HeartBeatReq;
            deregisterReq.vData = new List<byte>();

            var jceCmdData = new JceOutputStream();
            deregisterReq.WriteTo(jceCmdData);

            WebSocketService._instance._ws.Send(jceCmdData.toByteArray(), 0, jceCmdData.toByteArray().Length);
        }

        /// <summary>
        /// Wraps the encoded UniPacket in a WupReq command and sends it without waiting. Any reply
        /// comes back through _ws_DataReceived and HandlerWupReq.
        /// </summary>
        public void PacketSend(UniPacket packet)
        {
            byte[] data = packet.Encode();
            WebSocketCommand wupReq = new WebSocketCommand();
            wupReq.iCmdType = (int)EWebSocketCommandType.EWSCmd_WupReq;
            wupReq.vData = new List<byte>(data);

            var jceCmdData = new JceOutputStream();
            wupReq.WriteTo(jceCmdData);

            _ws?.Send(jceCmdData.toByteArray(), 0, jceCmdData.toByteArray().Length);
        }

        /// <summary>
        /// Starts two attempts at once and returns the first non-null reply, or null if both fail.
        /// The socket attempt overwrites req.RequestId with a pass-through id. The HTTP attempt
        /// goes through WupHelper.
        /// </summary>
        public async Task<UniPacket> ReqDataAsync(UniPacket req, bool bWhenAny = true)
        {
            UniPacket rsp = null;

            Task<UniPacket> tkPassThough = Task.Run(async () =>
            {
                var reqid = RandomPassThroughRequestId();
                if (vDictPassThoughSemphore.ContainsKey(reqid) == false)
                {
                    vDictPassThoughSemphore.Add(reqid, new ReqSemaphoreItem());
                }
                if (vDictPassThoughSemphore.ContainsKey(reqid))
                {
                    // Semaphore(0, 1) starts unsignaled; the single Release in HandlerWupReq lets
                    // the wait below return true.
                    vDictPassThoughSemphore[reqid].reqSignal = new Semaphore(0, 1);
                }

                req.RequestId = reqid;
                PacketSend(req);
                await Task.Run(() =>
                {
                    // WaitOne returns false after 8 s with no reply, leaving rsp null. The key and
                    // Packet checks run only after a successful wait.
                    if (vDictPassThoughSemphore[reqid].reqSignal.WaitOne(TimeSpan.FromSeconds(8))
                    && vDictPassThoughSemphore.ContainsKey(reqid)
                    && vDictPassThoughSemphore[reqid].Packet != null)
                    {
                        rsp = vDictPassThoughSemphore[reqid].Packet;
                    }
                });

                // Removing the entry makes a late reply find no key, so HandlerWupReq drops it.
                if (vDictPassThoughSemphore.ContainsKey(reqid))
                {
                    vDictPassThoughSemphore[reqid].reqSignal.Dispose();
                    vDictPassThoughSemphore.Remove(reqid);
                }
                return rsp;
            });



            // Up to three WupHelper attempts of 20000 ms each, stopping at the first non-null
            // packet; the boolean argument alternates true, false, true.
            Task<UniPacket> tkWup = Task.Run(async () =>
            {
                UniPacket ret = null;

                ret = await WupHelper.GetAsync(req, true, 20 * 1000);

                if (ret == null)
                {
                    ret = await WupHelper.GetAsync(req, false, 20 * 1000);
                }

                if (ret == null)
                {
                    ret = await WupHelper.GetAsync(req, true, 20 * 1000);
                }



                return ret;
            });

            // Both tasks are already running, so the HTTP request goes out in either branch. When
            // bWhenAny is true, the first task to finish wins; if its result is null, the method
            // waits for the other. For example, if the socket wait times out at 8 s while HTTP is
            // still trying, the HTTP result is used. When it is false, the socket result is
            // preferred.
            if (bWhenAny)
            {
                List<Task<UniPacket>> vListTask = new List<Task<UniPacket>>();
                vListTask.Add(tkPassThough);
                vListTask.Add(tkWup);
                var completedTask = await Task.WhenAny(vListTask);
                rsp = await completedTask;
                if (rsp == null)
                {
                    rsp = await (completedTask == tkPassThough ? tkWup : tkPassThough);
                }
            }
            else
            {
                rsp = await tkPassThough;
                if (rsp == null)
                {
                  rsp =  await tkWup;
                }
            }

            return rsp;
        }



        /// <summary>
        /// The typed version of the race above. req is stored under "tReq" and the reply is read
        /// from "tRsp". The socket wait is 5 s with ids from RandomRequestId. If both attempts
        /// fail, the result is default(Resp), which is null for reference types.
        /// </summary>
        public async Task<Resp> ReqDataAsync<Req, Resp>(Req req, string function, bool bWhenAny = true, string servant = Const_LiveUiServant)
        {
            Resp rsp = default(Resp);

            Task<Resp> tkPassThough = Task.Run(async () =>
            {
                Resp ret = default(Resp);
                var reqid = RandomRequestId();
                UniPacket s = new UniPacket();
                s.RequestId = reqid;
                s.ServantName = servant;
                s.FuncName = function;
                s.Put("tReq", req);

                if (vDictSemphore.ContainsKey(reqid) == false)
                {
                    vDictSemphore.Add(reqid, new ReqSemaphoreItem());
                }
                if (vDictSemphore.ContainsKey(reqid))
                {
                    vDictSemphore[reqid].reqSignal = new Semaphore(0, 1);
                }

                PacketSend(s);
                await Task.Run(() =>
                {
                    // A reply is turned into Resp only when the semaphore was released within 5 s
                    // and the entry still holds a packet; otherwise ret stays default.
                    if (vDictSemphore[reqid].reqSignal.WaitOne(TimeSpan.FromSeconds(5))
                    && vDictSemphore.ContainsKey(reqid)
                    && vDictSemphore[reqid].Packet != null)
                    {
                        // A fresh Resp instance is the template and fallback for UniPacket.Get, so
                        // Resp needs a public parameterless constructor.
                        var t = typeof(Resp);
                        ret = (Resp)Activator.CreateInstance(t);
                        ret = vDictSemphore[reqid].Packet.Get<Resp>("tRsp", ret);
                    }
                });

                if (vDictSemphore.ContainsKey(reqid))
                {
                    vDictSemphore[reqid].reqSignal.Dispose();
                    vDictSemphore.Remove(reqid);
                }

                return ret;
            });

            Task<Resp> tkWup = Task.Run(async () =>
            {
                Resp ret = default(Resp);

                // HTTP attempts run with timeouts of 3000, 3000 and 20000 ms, stopping at the
                // first non-null result.
                ret = await WupHelper.GetAsync<Req, Resp>(req, servant, function, true, 3 * 1000);

                if (ret == null)
                {
                    ret = await WupHelper.GetAsync<Req, Resp>(req, servant, function, false, 3 * 1000);
                }

                if (ret == null)
                {
                    ret = await WupHelper.GetAsync<Req, Resp>(req, servant, function, true, 20 * 1000);
                }



                return ret;
            });

            if (bWhenAny)
            {
                List<Task<Resp>> vListTask = new List<Task<Resp>>();
                vListTask.Add(tkPassThough);
                vListTask.Add(tkWup);
                var completedTask = await Task.WhenAny(vListTask);
                rsp = await completedTask;
                if (rsp == null)
                {
                    rsp = await (completedTask == tkPassThough ? tkWup : tkPassThough);
                }
            }
            else
            {
                rsp = await tkPassThough;

                if (rsp == null)
                {
                    rsp = await tkWup;
                }
            }

            return rsp;
        }

        /// <summary>
        /// When the socket is connected and bHttp is false, it sends with the given fixed request
        /// id and returns default(Resp) at once. The reply then arrives as an event through
        /// HandlerWupReq. Otherwise it awaits the same three HTTP attempts as ReqDataAsync;
        /// requestid is not used on that path. Exceptions give default(Resp).
        /// </summary>
        public async Task<Resp> ReqData<Req, Resp>(Req req, string function, int requestid = 6, bool bHttp = false, string servant = Const_LiveUiServant)
        {
            Resp rsp = default(Resp);

            try
            {
                if (_instance._ws != null && bWsConnect && bHttp == false)
                {
                    UniPacket s = new UniPacket();
                    s.RequestId = requestid;
                    s.ServantName = servant;
                    s.FuncName = function;
                    s.Put("tReq", req);
                    PacketSend(s);
                    return rsp;
                }


                Task<Resp> tkWup = Task.Run(async () =>
                {
                    Resp ret = default(Resp);

                    ret = await WupHelper.GetAsync<Req, Resp>(req, servant, function, true, 3 * 1000);

                    if (ret == null)
                    {
                        ret = await WupHelper.GetAsync<Req, Resp>(req, servant, function, false, 3 * 1000);
                    }

                    if (ret == null)
                    {
                        ret = await WupHelper.GetAsync<Req, Resp>(req, servant, function, true, 20 * 1000);
                    }

                    return ret;
                });

                rsp = await tkWup;

            }
            catch
            {

            }


            return rsp;
        }

        /// <summary>
        /// Decodes the WUP reply and reads an int from the packet, with -1 as the default. Packets
        /// for which this gives a negative number are ignored entirely.
        /// </summary>
        private static void HandlerWupReq(WebSocketCommand cmd)
        {
            UniPacket packet = new UniPacket();
            packet.Decode(cmd.vData.ToArray(), 0);
            if (packet.Get<int>("", -1) >= 0)
            {
                try
                {
                    // Routes by request id: 30000–40000 wakes a typed ReqDataAsync wait, and
                    // 40001–50000 wakes a pass-through wait. Any other id is raised as events, for
                    // example the default id 6 from ReqData, or -2 from DoLaunch-style fixed ids.
                    // Since 40000 falls in the first range, an id of 40000 from RandomRequestId is
                    // matched correctly.
                    if (packet.RequestId >= 30000 && packet.RequestId <= 40000)
                    {
                        if (WebSocketService._instance.vDictSemphore.ContainsKey(packet.RequestId))
                        {
                            // Packet is stored before Release, so the waiting task sees it as soon
                            // as WaitOne returns.
                            WebSocketService._instance.vDictSemphore[packet.RequestId].Packet = packet;
                            WebSocketService._instance.vDictSemphore[packet.RequestId].reqSignal.Release();
                        }
                    }
                    else if (packet.RequestId >= 40000 && packet.RequestId <= 50000)
                    {
                        if (WebSocketService._instance.vDictPassThoughSemphore.ContainsKey(packet.RequestId))
                        {
                            WebSocketService._instance.vDictPassThoughSemphore[packet.RequestId].Packet = packet;
                            WebSocketService._instance.vDictPassThoughSemphore[packet.RequestId].reqSignal.Release();
                        }
                    }
                    else
                    {
                        try
                        {
                            // Raised first for every response that is not awaited, before the
                            // FuncName-specific events below.
                            _instance.EventWupRequsetRspHandle?.Invoke(_instance, new object[] { packet.FuncName, cmd.vData.ToArray() });
                        }
                        catch
                        {
                        }
                        if (packet.FuncName == Func_CategoryGame)
                        {
                            GetAllCategoryGameRsp rsp = new GetAllCategoryGameRsp();
                            rsp = packet.Get<GetAllCategoryGameRsp>("tRsp", rsp);

                            _instance.EventAllCategoryGame?.Invoke(_instance, rsp);
                        }
                        else if (packet.FuncName == Func_LiveList)
                        {
                            MGetLiveListRsp rsp = new MGetLiveListRsp();
                            rsp = packet.Get<MGetLiveListRsp>("tRsp", rsp);
                            // The same function name serves both list kinds; the fixed request ids
                            // from WSPacketType tell them apart.
                            if (packet.RequestId == -2)
                            {
                                _instance.EventHomeLiveList?.Invoke(_instance, rsp);
                            }
                            else if (packet.RequestId == -3)
                            {
                                _instance.EventShowGameList?.Invoke(_instance, rsp);
                            }
                            else
                            {
                                _instance.EventLiveList?.Invoke(_instance, rsp);
                            }
                        }
                        else if (packet.FuncName == Func_WeekRankList)
                        {
                            WeekRankListRsp rsp = new WeekRankListRsp();
                            rsp = packet.Get<WeekRankListRsp>("tRsp", rsp);
                            _instance.EventWeekRank?.Invoke(_instance, rsp);
                        }
                        else if (packet.FuncName == Func_VipBarList)
                        {
                            VipBarListRsp rsp = new VipBarListRsp();
                            rsp = packet.Get<VipBarListRsp>("tRsp", rsp);
                            _instance.EventVipBar?.Invoke(_instance, rsp);
                        }
                        else if (packet.FuncName == Func_SendMessage)
                        {
                            SendMessageRsp rsp = new SendMessageRsp();
                            rsp = packet.Get<SendMessageRsp>("tRsp", rsp);
                        }
                        else if (packet.FuncName == Func_SendProp)
                        {
                            SendCardPackageItemRsp rsp = new SendCardPackageItemRsp();
                            rsp = packet.Get<SendCardPackageItemRsp>("tRsp", rsp);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Forces the HTTP path (bHttp true) so the reply is awaited rather than raised as an
        /// event. The returned sGuid is stored on the shared UserId for later requests.
        /// </summary>
        public async Task DoLaunchAsync()
        {
            LiveLaunchReq req = new LiveLaunchReq();
            FillReqData(req);
            req.tLiveUB = new LiveUserbase();
            req.tLiveUB.eSource = 1;

            var rsp = await ReqData<LiveLaunchReq, LiveLaunchRsp>(req, Func_DoLaunch, (int)WSPacketType.DoLaunch, true, Const_LaunchServant);
            if (rsp != null)
            {
                UserId.sGuid = rsp.sGuid;
            }
        }

        /// <summary>
        /// The channel is saved before sending so that ws_Opened and a failed RegisterRsp can
        /// repeat it. The payload is a WSUserInfo with lTid = top, lSid = sub and lUid = uid,
        /// nested in a RegisterReq command. Exceptions, including a null _ws, are swallowed.
        /// </summary>
        public async Task RegisterChannelAsync(long top, long sub, long uid = 0)
        {
            try
            {
                await Task.Run(() =>
                {
                    WebSocketCommand registReq = new WebSocketCommand();

                    registReq.iCmdType = (int)EWebSocketCommandType.EWSCmd_RegisterReq;

                    JceOutputStream jceOutputStream = new JceOutputStream();

                    lTop = top;
                    lSub = sub;
                    lSelfUid = uid;

                    WSUserInfo info = new WSUserInfo();

                    info.lUid = uid;
                    info.lSid = sub;
                    info.lTid = top;

                    info.WriteTo(jceOutputStream);

                    registReq.vData = new List<byte>(jceOutputStream.toByteArray());

                    var jceOut = new JceOutputStream();
                    registReq.WriteTo(jceOut);
                    _ws.Send(jceOut.toByteArray(), 0, jceOut.toByteArray().Length);
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// lTop and lSub are zeroed first, so a reconnect that happens meanwhile does not register
        /// the channel again. The request deregisters by channel type and names no ids.
        /// </summary>
        public async Task DeregisterChannelAsync()
        {
            try
            {
                lTop = 0;
                lSub = 0;
                await Task.Run(() =>
                {
                    WebSocketCommand deregisterReq = new WebSocketCommand();
                    deregisterReq.iCmdType = (int)EWebSocketCommandType.EWSCmd_DeRegisterReq;

                    WSDeRegisterReq dreg = new WSDeRegisterReq();
                    dreg.iDeRegisterType = (int)EWSDeRegisterType.EWSDeRegisterType_Channel;

                    var jceStream = new JceOutputStream();
                    dreg.WriteTo(jceStream);
                    deregisterReq.vData = new List<byte>(jceStream.toByteArray());

                    var jceCmdData = new JceOutputStream();
                    deregisterReq.WriteTo(jceCmdData);

                    _ws.Send(jceCmdData.toByteArray(), 0, jceCmdData.toByteArray().Length);
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// async void, fire-and-forget. It updates the shared _UserId before sending, so later
        /// FillReqData calls carry the uid and token. A non-numeric uid makes long.Parse throw
        /// inside Task.Run; the await rethrows it into the empty catch and nothing is sent.
        /// </summary>
        public async void VerifyZenterixToken(string uid, string token)
        {
            try
            {
                await Task.Run(() =>
                {
                    WebSocketCommand deregisterReq = new WebSocketCommand();
                    deregisterReq.iCmdType = (int)EWebSocketCommandType.EWSCmd_VerifyZenterixTokenReq;

                    _UserId.lUid = long.Parse(uid);
                    _UserId.sToken = token;
                    _UserId.iTokenType = (int)APP_LOGIN_TOKEN_TYPE.ZENTERIX_MOBILE;

                    WSVerifyZenterixTokenReq dreg = new WSVerifyZenterixTokenReq();
                    dreg.tId = _UserId;
                    var jceStream = new JceOutputStream();
                    dreg.WriteTo(jceStream);
                    deregisterReq.vData = new List<byte>(jceStream.toByteArray());

                    var jceCmdData = new JceOutputStream();
                    deregisterReq.WriteTo(jceCmdData);

                    _ws.Send(jceCmdData.toByteArray(), 0, jceCmdData.toByteArray().Length);
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles binary frames from the socket. Each frame is decoded as a WebSocketCommand and
        /// dispatched on iCmdType. Frames with no vData are ignored, and command types without a
        /// case are dropped.
        /// </summary>
        private static void _ws_DataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e != null && e.Data != null)
            {
                JceInputStream s = new JceInputStream(e.Data);

                WebSocketCommand cmd = new WebSocketCommand();
                cmd.ReadFrom(s);

                if (cmd == null || cmd.vData == null)
                {
                    return;
                }

                switch ((EWebSocketCommandType)cmd.iCmdType)
                {
                    case EWebSocketCommandType.EWSCmd_RegisterRsp:
                        {
                            try
                            {
                                var jceStream = new JceInputStream(cmd.vData.ToArray());
                                WSRegisterRsp rsp = new WSRegisterRsp();
                                rsp.ReadFrom(jceStream);

                                // A nonzero iResCode starts another registration with the saved
                                // channel on the thread pool without awaiting it. Each later
                                // failure answer starts a further attempt in the same way.
                                if (rsp != null && rsp.iResCode != 0)
                                {
                                    Task.Run(async () =>
                                    {
                                        await WebSocketService.Instance().RegisterChannelAsync(_instance.lTop, _instance.lSub, _instance.lSelfUid);
                                    });
                                }
                            }
                            catch
                            {
                            }
                            break;
                        }
                    // Server pushes; see HandlerMsgPush.
                    case EWebSocketCommandType.EWSCmd_PushMessage:
                        HandlerMsgPush(cmd);
                        break;

                    // Replies to PacketSend; see HandlerWupReq for how they are matched to waiting
                    // calls or raised as events.
                    case EWebSocketCommandType.EWSCmd_WupRsp:
                        HandlerWupReq(cmd);

                        break;

                    // The token reply is decoded but its result is not used; no event is raised.
                    case EWebSocketCommandType.EWSCmd_VerifyZenterixTokenRsp:
                        {
                            var jceStream = new JceInputStream(cmd.vData.ToArray());
                            WSVerifyZenterixTokenRsp rsp = new WSVerifyZenterixTokenRsp();
                            rsp.ReadFrom(jceStream);

                            break;
                        }
                }
            }
        }
    }
}
