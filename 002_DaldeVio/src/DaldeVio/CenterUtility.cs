/*
 * Holds application-wide client state: two network services, the module list, and a copy of the
 * logged-in user's id, token and third-party profile. The static constructor wires the network and
 * login-server events. The login server's success and logout events fill and clear that copy and
 * raise EventLoginSucceed and EventLoginOut. Each time ClientNet connects after a successful
 * login, the token is sent again. Navigation and live-event requests go out as MvvmLight messages,
 * and live events are also pushed to each module. The modules are created in the static
 * constructor and initialized with ClientNet after a short delay on a pool thread.
 */
using System;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Windows;
using System.Net.WebSockets;
using System.Security.Cryptography;

using Wup.Jce;
using ZENTERIX;
using GalaSoft.MvvmLight.Messaging;
using ZenterixModuleBase;


namespace DaldeVio
{
    /// <summary>
    /// 定义一些全局消息和方法
    /// </summary>
    internal class CenterUtility
    {
        #region Event

        /// <summary>
        /// Raised with null sender and args after all the static login copies below are filled.
        /// </summary>
        public static event EventHandler<Object> EventLoginSucceed;
        /// <summary>
        /// Raised after the static copies are cleared but before ClientNet's user id is reset.
        /// </summary>
        public static event EventHandler<Object> EventLoginOut;

        #endregion

        #region member/var
        public static VelraNor.LoginServer LoginServer { get { return VelraNor.LoginServer.Server; } }
        public static MelreTia.Reporter Reporter { get { return MelreTia.Reporter.Instance(); } }
        //直播间模块: 宝箱, 道具, 竞猜
        public static IModuleInterface[] Modules { get; private set; } = new IModuleInterface[0];
        #endregion

       
        #region Prop
        //登陆成功后才有，防止直接取内存值来出错(客户端未登录时VelraNor.LoginServer.Server.lUid=0)
        public static long lUid { get; set; } = 0;
        public static string sToken { get; set; } = "";
        public static string sLoginType { get; set; }
        public static string sThirdNickName { get; set; }
        public static string sThirdGender { get; set; }
        public static string sThirdLogoUrl { get; set; }
        //主播端和客户端都能使用
        public static AlbeRen.NetService ClientNet = null;
        //定位: 对客户端主播的通信
        public static AlbeRen.NetService PresenterNet = null;
        /// <summary>
        /// Screen DPI over 96, set by MainWindow; stays 1.0 if the window never reads the DPI.
        /// </summary>
        public static double dDpiScale = 1.0;
        #endregion

        #region Action


        #endregion



        #region Func

        /// <summary>
        /// Every step sits inside one try, so a failure in an earlier step leaves later
        /// subscriptions undone and Modules at its empty default.
        /// </summary>
        static CenterUtility()
        {
            try
            {
                ClientNet = new AlbeRen.NetService();
                PresenterNet = new AlbeRen.NetService();
                ClientNet.EventWSConnected += ClientNet_EventWSConnected;
                ClientNet.EventWsDisconnected += OnEventWsDisconnected;
                PresenterNet.EventWSConnected += PresenterNet_EventWSConnected;

                VelraNor.LoginServer.Server.EventLoginSuccess += OnEventLoginSuccess;
                VelraNor.LoginServer.Server.EventLoginedError += OnEventLoginedError;
                VelraNor.LoginServer.Server.EventLoginOut += OnEventLoginOut;

                // The loop reads Modules when it runs, after the delay, so it sees the array
                // assigned further down rather than the empty default.
                Task.Run(async () =>
                {
                    await Task.Delay(600);
                    ElvoNia.ZenterixUpdateServer.Instance().CheckAudienceUpdateAsync();

                    //初始化贵族，宝箱模块
                    foreach (IModuleInterface module in Modules)
                        module.Initialize(ClientNet);
                });

                // Created here (the task above waits 600 ms before it initializes them), so that
                // SetParentWnd and MsgTo reach them from the start.
                Modules = new IModuleInterface[] { IxvaNix.IxvaNixServer.Instance(), RenriTro.ViewModel.PropSeverViewModel.Instance(), TorroRex.TorroRexServer.Instance(), DravaTor.SubLayout.ChatView.RoomManager.RoomMgrViewModel.Instance() };
            }
            catch { }
        }

        private static void OnEventWsDisconnected(object sender, EventArgs e)
        {
            try
            {
                GarteNo.LogUtility.MainLog.Error("Websocket 中断...");
            }
            catch { }
        }

        /// <summary>
        /// Returns an empty string instead of throwing when the login server's OTP request fails.
        /// </summary>
        public static async Task<String> GetLoginOtp()
        {
            try
            {
                return await VelraNor.LoginServer.Server.GetOTP();
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Clears the static copies first, so EventLoginOut handlers already see lUid 0 and empty
        /// strings.
        /// </summary>
        private static void OnEventLoginOut(object sender, object e)
        {
            try
            {
                lUid = 0;
                sToken = "";
                sLoginType = "";
                sThirdNickName = "";
                sThirdGender = "";
                sThirdLogoUrl = "";

                EventLoginOut?.Invoke(null, null);
                ClientNet.UserId.lUid = 0;
                ClientNet.UserId.sToken = "";
            }
            catch { }
        }

        /// <summary>
        /// The event argument is the account id; a null argument leaves a blank where the id goes
        /// in the message shown and logged.
        /// </summary>
        private static void OnEventLoginedError(object sender, object e)
        {
            try
            {
                string sUid = e?.ToString();
                string sMsg = "帐号" + sUid + "已经在本地登录！";
                ZalroVik.LibMessageBox.Show(sMsg, true, "确定", "取消");
                GarteNo.LogUtility.MainLog.Error(sMsg);
            }
            catch { }
        }

        public static void LoginOut()
        {
            try
            {
                VelraNor.LoginServer.Server.LoginOut();
                GarteNo.LogUtility.MainLog.Info("CenterUtility.LoginOut() ...");
            }
            catch { }
        }

        /// <summary>
        /// EventLoginSucceed fires only after all six static fields are set, so its handlers read a
        /// complete login.
        /// </summary>
        private static void OnEventLoginSuccess(object sender, object e)
        {
            try
            {
                //不管客户端是否连接，都要将Uid 和token 保存下来，在客户端连接成功后，第一个包发送。
                ClientNet.UserId.lUid = VelraNor.LoginServer.Server.lUid;
                ClientNet.UserId.sToken = VelraNor.LoginServer.Server.sToken;
                lUid = VelraNor.LoginServer.Server.lUid;
                sToken = VelraNor.LoginServer.Server.sToken;
                sLoginType = VelraNor.LoginServer.Server.sLoginType;
                sThirdNickName = VelraNor.LoginServer.Server.sThirdNickName;
                sThirdGender = VelraNor.LoginServer.Server.sThirdGender;
                sThirdLogoUrl = VelraNor.LoginServer.Server.sThirdLogoUrl;
                EventLoginSucceed?.Invoke(null, null);

                string sInfo = "CenterUtility.OnEventLoginSuccess() Uid=" + lUid.ToString() + "  LoginType=" + sLoginType;
                GarteNo.LogUtility.MainLog.Info(sInfo);
            }
            catch { }
        }

        private static void PresenterNet_EventWSConnected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every connect or reconnect. It sends the saved uid and token again only when the
        /// login server reports a successful login; before login nothing is sent.
        /// </summary>
        private static async void ClientNet_EventWSConnected(object sender, EventArgs e)
        {
            try
            {
                if (VelraNor.LoginServer.Server.bLoginSucceed)
                {
                    //主动通知服务器，更新登录信息
                    await ClientNet.VerifyZenterixToken(lUid, sToken);

                    string sInfo = "CenterUtility.ClientNet_EventWSConnected() Uid=" + lUid.ToString();
                    GarteNo.LogUtility.MainLog.Info(sInfo);
                }
            }
            catch { }
        }


        //发送导航页面消息 
        public static void NavToPage(Type type, String token = "")
        {
            try
            {
                // There are three routes. The token "ModePage" sends the Type under that token,
                // which MainWindow uses to swap its audience and anchor pages. Any other non-empty
                // token is sent as a string message keyed by the type. Null or empty sends the
                // Type under "NavPage". So NavToPage(typeof(Anchor.AnchorPage), "ModePage") shows
                // MainWindow's anchor page.
                if (token != null && token == "ModePage")
                {
                    Messenger.Default.Send(type, token);
                }
                else if (token != null && token.Length > 0)
                {
                    // Message and token trade places here: receivers register for string messages
                    // with the page type as token.
                    Messenger.Default.Send(token, type);//按关键字匹配
                }
                else
                {
                    Messenger.Default.Send(type, "NavPage");//按类型匹配， 需要看具体情况
                }
            }
            catch
            {
            }
        }

        //发送导航播放消息 
        public static void NavToPlay(ZENTERIX.GameLiveInfo obj)
        {
            try
            {
                // Sent with no token, so it reaches recipients registered for GameLiveInfo without
                // a token.
                Messenger.Default.Send(obj);

                string sInfo = "CenterUtility.NavToPlay() " + obj.ToString();
                GarteNo.LogUtility.MainLog.Info(sInfo);
            }
            catch
            {
            }
        }

        //发送直播事件消息 
        public static void MsgTo(ZenterixLiveEventType EventType)
        {
            // Shorthand for an event without context: presenterUid -1 and zero room ids and game
            // id.
            MsgTo(EventType, -1, 0, 0, 0);
        }

        public static void MsgTo(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid, int GameId)
        {
            try
            {
                // Messenger listeners are reached first, keyed by the enum's type as token; the
                // modules are called after.
                Messenger.Default.Send(EventType, typeof(ZenterixLiveEventType));

                // One try wraps the loop, so an exception from one module skips the modules after
                // it.
                foreach (IModuleInterface module in Modules)
                    module.LiveEvent(EventType, presenterUid, TopSid, SubSid, GameId);
            }
            catch
            {
            }
        }

        //模块的父窗口 (主窗口)
        public static void SetParentWnd(Window wnd)
        {
            // Has no try, so an exception from a module's SetParentWnd reaches the caller and
            // later modules do not get the window.
            foreach (IModuleInterface module in Modules)
                module.SetParentWnd(wnd);
        }

        //用户心跳
        public static void ReqUserHeartBeat(long uid, long lTid, long lSid)
        {
            try
            {
                // The request is built and sent on a pool thread and its response is not used;
                // errors inside the task do not reach the catch below.
                Task.Run(async () =>
                {
                    ZENTERIX.UserHeartBeatReq ru = new ZENTERIX.UserHeartBeatReq();
                    // Identity comes from ClientNet.UserId, which is filled on login success and
                    // zeroed on logout.
                    ru.tId = ClientNet.UserId;
                    ru.lTid = lTid;
                    ru.lSid = lSid;
                    ru.lShortTid = lTid;
                    ru.lPid = uid;

                    ZENTERIX.UserHeartBeatRsp rp = await ClientNet.WSSendAsync<ZENTERIX.UserHeartBeatReq, ZENTERIX.UserHeartBeatRsp>(ru, "OnUserHeartBeat", "onlineui");
                });
            }
            catch { }
        }

        #endregion
    }
}
