/*
 * Takes the presenter from login to a ready live channel, and passes traffic between a websocket
 * service and a piped host process. The instance that Instance() returns subscribes in its
 * constructor to the login server's login, logout, nick and exit events, and to the socket's
 * connect, disconnect, request and push events. On login it loads the engine path, checks whether
 * the user is certified and looks up or requests a channel. It reports each stage through
 * iStartLiveState and the EventLoginState, EventOfChannelIsOk and EventOfUserIsOk handlers. Socket
 * replies and pushes are wrapped and sent to ModuleCommunication's pipe.
 */
namespace DravaTor
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Threading;
    using static GarteNo.LogUtility;
    using ModuleInterface;
    using RensaNia;
    using static VelraNor.LoginServer;
    using AlbeRen;
    using ElvoNia;
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows;

    public class AnchorViewModel : ViewModelBase
    {
        /// <summary>
        /// Stages of the start-live flow. Mode_Authen means the user is not certified, and
        /// Mode_Failure means the engine path is unusable or a step threw while loading.
        /// </summary>
        public enum StartLiveState
        {
            Mode_Login,
            Mode_Loading,
            Mode_Failure,
            Mode_Authen,
            Mode_CreateChannel,
            Mode_OK
        }

        public delegate void ExitAppDelegate();

        /// <summary>
        /// Written by UserNiceChange and sent as the name in CreateChannel's request; logout resets
        /// it to empty.
        /// </summary>
        public string sNick = "";
        private AnchorViewModel.StartLiveState _iStartLiveState = AnchorViewModel.StartLiveState.Mode_Login;

        public event EventHandler<object> EventPreviewStateChanged;

        public ZENTERIX.UserId UserId { get; set; }

        /// <summary>
        /// Set stores the value and raises PropertyChanged only when it differs; the final false
        /// means no message is broadcast.
        /// </summary>
        public AnchorViewModel.StartLiveState iStartLiveState
        {
            get
            {
                return this._iStartLiveState;
            }
            set
            {
                this.Set<AnchorViewModel.StartLiveState>("iStartLiveState", ref this._iStartLiveState, value, false);
            }
        }

        /// <summary>
        /// Holds no state of its own: it reads and writes the login server's liveState, and
        /// ExitEventHandle waits for it to become 0.
        /// </summary>
        public int bLiving
        {
            get
            {
                return VelraNor.LoginServer.Server.liveState;
            }
            set
            {
                VelraNor.LoginServer.Server.liveState = value;
            }
        }

        /// <summary>
        /// Channel pair filled by getPresenterChannelID. A 0 in either half counts as no channel
        /// and leads to CreateChannel; logout sets both to 0.
        /// </summary>
        public long lTid { get; set; }

        public long lSid { get; set; }

        public string sLiveLaunchPath { get; set; } = "";

        public AlbeRen.NetService PresenterNet;

        /// <summary>
        /// Built when the type initializes, so the constructor's subscriptions run on first use of
        /// the class.
        /// </summary>
        private static AnchorViewModel _instance = new AnchorViewModel();

        /// <summary>
        /// These are plain delegate fields, not events, so any holder can invoke or replace them,
        /// and they run on whichever thread raises them.
        /// </summary>
        public EventHandler<object> EventLoginState;

        public EventHandler<object> EventOfChannelIsOk;

        public EventHandler<string> EventOfUserIsOk;

        public EventHandler<int> EventWebSocketState;

        public static AnchorViewModel Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Any exception is swallowed, so a failure part way through leaves only the earlier
        /// subscriptions attached.
        /// </summary>
        public AnchorViewModel()
        {
            try
            {
                VelraNor.LoginServer.Server.EventLoginSuccess += this.OnEventLoginSuccess;
                VelraNor.LoginServer.Server.EventLoginOut += this.OnEventLoginOut;
                VelraNor.LoginServer.Server.EventNickChanged += this.UserNiceChange;
                // PresenterNet has to exist before the replay below, because the checks run by
                // OnEventLoginSuccess send their requests through it.
                this.PresenterNet = new AlbeRen.NetService();
                this.UserId = new ZENTERIX.UserId();
                // Travels inside UserId, which getPresenterChannelID and GetPresenterAuthAsync
                // send as tId.
                this.UserId.sZenteRixUA = "pc_exe&1.0&official";
                this.PresenterNet.EventWSConnected += this.PresenterNet_EventWSConnected;
                this.PresenterNet.EventWsDisconnected += this.PresenterNet_EventWsDisconnected;
                this.PresenterNet.EventWSMsgReq += this.PresenterNet_EventWSMsgReq;
                this.PresenterNet.EventWSMsgPush += this.PresenterNet_EventWSMsgPush;
                VelraNor.LoginServer.Server.ExitAppEvent += this.ExitEventHandle;
                // Created after the login (the host makes the panel when it is first shown): take that login's nick and path now.
                if (VelraNor.LoginServer.Server.bLoginSucceed)
                {
                    this.sNick = VelraNor.LoginServer.Server.sNick;
                    this.OnEventLoginSuccess(this, null);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Wraps a websocket reply as a TafRsp with iReqMode 1 and the whole re-encoded packet in
        /// vData. A null packet is ignored; a missing pipe or module is only logged.
        /// </summary>
        private void PresenterNet_EventWSMsgReq(object sender, Wup.UniPacket e)
        {
            try
            {
                if (e != null)
                {
                    LOG.LOGINFO(" WebService 请求返回: iReqId={0},sFuncName={1},", e.RequestId, e.FuncName);
                    if (ModuleCommunication.Instance != null && ModuleCommunication.Instance.pipeAndProcess != null)
                    {
                        TafRsp tafRsp = new TafRsp();
                        tafRsp.iReqId = e.RequestId;
                        tafRsp.iReqMode = 1;
                        tafRsp.sFuncName = e.FuncName;
                        tafRsp.vData = e.Encode().ToList<byte>();
                        LOG.LOGINFO(" WebService 请求返回,转主播端: iReqId={0},sFuncName={1},", e.RequestId, e.FuncName);
                        try
                        {
                            ModuleCommunication.Instance.pipeAndProcess.sendServerBack<TafRsp>(tafRsp, PipeProtocolTag.PipeProtocol_TafRsp, 0);
                        }
                        catch (Exception exception)
                        {
                            LOG.FATAL("WEBSOCKET 请求消息异常：RequestId={0},{1} ", e.RequestId, exception.Message);
                        }
                    }
                    else
                    {
                        LOG.ERROR(" 进程模块未实例化.");
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Forwards a server push to the host as a TafPush keyed by iUri, with sMsg as the data; if
        /// the pipe is null the send is skipped without a log.
        /// </summary>
        private void PresenterNet_EventWSMsgPush(object sender, ZENTERIX.WSPushMessage e)
        {
            try
            {
                if (ModuleCommunication.Instance != null)
                {
                    TafPush push = new TafPush
                    {
                        iUri = e.iUri,
                        vData = e.sMsg.ToList<byte>()
                    };
                    ModuleCommunication.Instance.pipeAndProcess?.sendServerBack<TafPush>(push, PipeProtocolTag.PipeProtocol_TafPush, 0);
                }
            }
            catch (Exception exception)
            {
                LOG.FATAL("服务端推送消息异常：url={0},{1}", e.iUri, exception.Message);
            }
        }

        /// <summary>
        /// Logout calls this with an empty string, so listeners of EventOfUserIsOk also see the
        /// nick cleared.
        /// </summary>
        private void UserNiceChange(object obj, string nick)
        {
            this.sNick = nick;
            LOG.LOGINFO("nick={0}", nick);
            if (this.EventOfUserIsOk != null)
            {
                this.EventOfUserIsOk(this, this.sNick);
            }
        }

        private void PresenterNet_EventWsDisconnected(object sender, EventArgs e)
        {
            try
            {
                // Reports 0 to EventWebSocketState; PresenterNet_EventWSConnected reports 1 after
                // the socket is verified and registered again.
                LOG.ERROR("Websocket 中断...");
                if (this.EventWebSocketState != null)
                {
                    this.EventWebSocketState(this, 0);
                }
            }
            catch
            { }
        }

        private void OnEventLoginOut(object sender, object e)
        {
            try
            {
                // The state is set through the UI dispatcher, which may run it later.
                // EventLoginState below is therefore given the login state directly.
                DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    this.iStartLiveState = AnchorViewModel.StartLiveState.Mode_Login;
                });
                // With lTid and lSid back at 0, the next login treats the channel as missing
                // unless getPresenterChannelID finds one.
                this.UserId.lUid = 0L;
                this.UserId.sGuid = "";
                this.UserId.sToken = "";
                this.lTid = 0L;
                this.lSid = 0L;
                if (this.EventLoginState != null)
                {
                    this.EventLoginState(this, AnchorViewModel.StartLiveState.Mode_Login);
                }
                this.UserNiceChange(this, "");
                GarteNo.LogUtility.PresenterLog.Info("主播退出登录 ... ");
            }
            catch (Exception exception)
            {
                GarteNo.LogUtility.PresenterLog.Fatal("主播退出登录异常 ... " + exception.Message);
            }
        }

        /// <summary>
        /// async void, so nothing awaits it and errors are caught here. The uid and token are
        /// copied before the check because its requests read them from UserId.
        /// </summary>
        private async void OnEventLoginSuccess(object sender, object e)
        {
            try
            {
                this.UserId.lUid = VelraNor.LoginServer.Server.lUid;
                this.UserId.sToken = VelraNor.LoginServer.Server.sToken;
                await this.checkChannelAndVerified(true);
            }
            catch (Exception exception)
            {
                LOG.FATAL("OnEventLoginSuccess:主播异常:{0} ... ", exception.Message);
            }
        }

        /// <summary>
        /// Checks the presenter's token on its socket with a fresh OTP.
        /// </summary>
        private async Task VerifyTokenWithOtpAsync()
        {
            // Errors from GetOTP or the verify call are not caught here and reach the caller's
            // catch.
            string otp = await VelraNor.LoginServer.Server.GetOTP();
            if (this.PresenterNet != null)
            {
                await this.PresenterNet.VerifyZenterixToken(UserId.lUid, otp, false);
            }
        }

        /// <summary>
        /// Re-runs the start steps on request: certification, channel lookup, then the engine path.
        /// Unlike checkChannelAndVerified it raises no EventLoginState. A null path leaves
        /// Mode_Loading. A non-empty path whose folder is missing gives Mode_Failure. An empty
        /// path, or one whose folder exists, gives Mode_OK.
        /// </summary>
        public async Task HandleStartLivePathAsync()
        {
            try
            {
                bool bVerified = await this.GetVerifiedAsync();
                if (bVerified)
                {
                    await this.getPresenterChannelID();
                    if ((lTid == 0L) || (lSid == 0L))
                    {
                        // CreateChannel only starts the request, so lTid and lSid are still 0
                        // while loading goes on.
                        CreateChannel();
                    }
                    iStartLiveState = StartLiveState.Mode_Loading;
                    string iStartLivePath = await DravaTorUpdateServer.Instance().CheckPresenterEngineVersionAsync(UserId.lUid);
                    if (iStartLivePath != null)
                    {
                        if ((iStartLivePath.Length > 0) && !Directory.Exists(iStartLivePath))
                        {
                            iStartLiveState = StartLiveState.Mode_Failure;
                        }
                        else
                        {
                            sLiveLaunchPath = iStartLivePath;
                            iStartLiveState = StartLiveState.Mode_OK;
                            // The token is checked only once the engine path is known to be usable.
                            await VerifyTokenWithOtpAsync();
                        }
                    }
                }
                else
                {
                    iStartLiveState = StartLiveState.Mode_Authen;
                }
            }
            catch (Exception)
            {
                // Only a failure during loading turns into Mode_Failure. An error thrown after
                // Mode_OK, such as from the token check, leaves Mode_OK in place.
                if (iStartLiveState == StartLiveState.Mode_Loading)
                {
                    iStartLiveState = StartLiveState.Mode_Failure;
                }
            }
        }

        /// <summary>
        /// async void, so errors are only logged. On each connect while logged in, it verifies with
        /// a fresh OTP and then registers the current pair, which is 0,0 if no channel has been
        /// found yet.
        /// </summary>
        private async void PresenterNet_EventWSConnected(object sender, EventArgs e)
        {
            try
            {
                if (VelraNor.LoginServer.Server.bLoginSucceed)
                {
                    // Reads the uid from the login server, not UserId.lUid, because UserId.lUid is
                    // only copied in OnEventLoginSuccess.
                    long lUid = VelraNor.LoginServer.Server.lUid;
                    string otp = await VelraNor.LoginServer.Server.GetOTP();
                    if (this.PresenterNet != null)
                    {
                        await this.PresenterNet.VerifyZenterixToken(lUid, otp, false);
                    }
                    if (this.PresenterNet != null)
                    {
                        await this.PresenterNet.Register(lTid, lSid, 0L);
                    }
                    if (this.EventWebSocketState != null)
                    {
                        this.EventWebSocketState(this, 1);
                    }
                    LOG.LOGINFO("PresenterNet_EventWSConnected() Uid={0}", lUid);
                }
            }
            catch (Exception exception)
            {
                LOG.FATAL("OnEventWSConnected:异常:{0} ... ", exception.Message);
            }
        }

        /// <summary>
        /// Starts the connect on a thread-pool task and returns at once, doing nothing if the
        /// socket is already connected. The catch covers only scheduling, not errors inside the
        /// task.
        /// </summary>
        public void WSConnect()
        {
            try
            {
                Task.Run(delegate
                {
                    if ((PresenterNet != null) && !PresenterNet.IsWsConnected())
                    {
                        GarteNo.LogUtility.PresenterLog.Info("主播连接websocket ... ");
                        // RensaNiaServer's IsTest flag chooses between the test URI and the live
                        // URI.
                        if (RensaNiaServer.Instance().IsTest)
                        {
                            PresenterNet.WSConnect(AlbeRen.NetService.TestWsUri);
                        }
                        else
                        {
                            PresenterNet.WSConnect(AlbeRen.NetService.OwsWsUri);
                        }
                    }
                });
            }
            catch { }
        }

        /// <summary>
        /// Both static helpers return an empty string instead of throwing when the login server
        /// call fails.
        /// </summary>
        public static async Task<string> GetLoginOtp()
        {
            try
            {
                string otp = await VelraNor.LoginServer.Server.GetOTP();
                return otp;
            }
            catch { }
            return "";
        }

        public static async Task<string> GetLoginWebToken()
        {
            try
            {
                string token = await VelraNor.LoginServer.Server.GetWebToken();
                return token;
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Runs after login. Unlike HandleStartLivePathAsync it does not check that the path's
        /// folder exists, and it verifies the token before deciding about the channel. A missing
        /// channel is requested only when bisLogin is true.
        /// </summary>
        private async Task checkChannelAndVerified(bool bisLogin)
        {
            LOG.LOGINFO(" checkChannelAndVerified(bisLogin={0},lTid={1},lSid={2})", bisLogin, lTid, lSid);
            this.iStartLiveState = AnchorViewModel.StartLiveState.Mode_Loading;
            string path = await DravaTorUpdateServer.Instance().CheckPresenterEngineVersionAsync(UserId.lUid);
            // A null engine path stops the whole check here, and no state event is raised. An empty
            // one, as in HandleStartLivePathAsync, leaves the engine to ProcessModule's own path.
            if (path != null)
            {
                sLiveLaunchPath = path;
                bool bVerified = await this.GetVerifiedAsync();
                if (bVerified)
                {
                    // The panel is ready (and starts the engine) only once the channel is known.
                    await this.getPresenterChannelID();
                    this.iStartLiveState = AnchorViewModel.StartLiveState.Mode_OK;
                    await VerifyTokenWithOtpAsync();
                    if ((lTid == 0L) || (lSid == 0L))
                    {
                        if (bisLogin)
                        {
                            this.CreateChannel();
                        }
                    }
                    else if (this.EventOfChannelIsOk != null)
                    {
                        // The handler receives lTid, boxed, as its sender and lSid as its
                        // argument, not this object.
                        this.EventOfChannelIsOk(this.lTid, this.lSid);
                    }
                }
                else
                {
                    this.iStartLiveState = AnchorViewModel.StartLiveState.Mode_Authen;
                }
                // Raised with Mode_OK or Mode_Authen. An error earlier, for example from
                // VerifyTokenWithOtpAsync, skips it and ends in OnEventLoginSuccess's catch.
                if (this.EventLoginState != null)
                {
                    EventLoginState(this, iStartLiveState);
                }
            }
        }

        /// <summary>
        /// Sets lTid and lSid only when the reply carries both as non-zero, so a missing or partial
        /// pair keeps the old values. Any error, including a null PresenterNet, is swallowed.
        /// </summary>
        public async Task getPresenterChannelID()
        {
            try
            {
                ZENTERIX.GetMobilePresenterChannelReq req = new ZENTERIX.GetMobilePresenterChannelReq();
                req.tId = UserId;
                ZENTERIX.GetMobilePresenterChannelRsp rsp = await PresenterNet.ReqDataAsync<ZENTERIX.GetMobilePresenterChannelReq, ZENTERIX.GetMobilePresenterChannelRsp>(req, "getMobilePresenterChannel", false, "mobileui");
                if (rsp != null && rsp.tChannelPair != null && rsp.tChannelPair.lSid != 0 && rsp.tChannelPair.lTid !=0)
                {
                    lTid = rsp.tChannelPair.lTid;
                    lSid = rsp.tChannelPair.lSid;
                }
            }
            catch{ }
        }

        /// <summary>
        /// Asks for presenter auth on the current lSid and can only raise the state to Mode_OK; an
        /// unverified, missing or failed reply leaves it unchanged.
        /// </summary>
        public async Task GetPresenterAuthAsync()
        {
            try
            {
                ZENTERIX.GetPresenterAuthReq tGetPresenterAuthReq = new ZENTERIX.GetPresenterAuthReq();
                tGetPresenterAuthReq.tId = this.UserId;
                tGetPresenterAuthReq.lChannelId = this.lSid;
                tGetPresenterAuthReq.iMasterType = 1;
                ZENTERIX.GetPresenterAuthRsp tGetPresenterAuthRsp = await this.PresenterNet.ReqDataAsync<ZENTERIX.GetPresenterAuthReq, ZENTERIX.GetPresenterAuthRsp>(tGetPresenterAuthReq, "getPresenterAuth", true, "liveui");
                if ((tGetPresenterAuthRsp != null) && (tGetPresenterAuthRsp.tPresenterAuth != null))
                {
                    int iIsVerified = tGetPresenterAuthRsp.tPresenterAuth.iIsVerified;
                    if (iIsVerified != 0)
                    {
                        this.iStartLiveState = AnchorViewModel.StartLiveState.Mode_OK;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true only when the profile reply has a tPresenterBase with iCertified equal to
        /// 1. A value such as 2, a null reply or any error gives false.
        /// </summary>
        public async Task<bool> GetVerifiedAsync()
        {
            try
            {
                ZENTERIX.GetUserProfileReq req = new ZENTERIX.GetUserProfileReq();
                // tId is a fresh empty UserId rather than this.UserId; the uid is sent in lUid.
                req.tId = new ZENTERIX.UserId();
                req.lUid = UserId.lUid;
                // If PresenterNet is null the ?. gives a null task, and awaiting it throws into
                // the catch, so the result is false.
                ZENTERIX.GetUserProfileRsp rsp = await PresenterNet?.ReqDataAsync<ZENTERIX.GetUserProfileReq, ZENTERIX.GetUserProfileRsp>(req, "getUserProfile", true, "huyauserui");

                if (rsp != null && rsp.tUserProfile != null && rsp.tUserProfile.tPresenterBase != null)
                {
                    return rsp.tUserProfile.tPresenterBase.iCertified == 1;
                }
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Fire-and-forget: it sends an HTTP GET to the channel service from a thread-pool task and
        /// ignores the response. lTid and lSid stay 0 until a later getPresenterChannelID finds the
        /// channel.
        /// </summary>
        private void CreateChannel()
        {
            try
            {
                Task.Run(async () =>
                {
                    string sip = "127.0.0.1";
                    string ticket = await VelraNor.LoginServer.Server.GetOTP();
                    string url = string.Format("{0}?type=0&uid={1}&name={2}&typeStr={3}&userIp={4}&ticket={5}&from=mobile_server&templateId=67108867", new object[] { "http://channel.example/mobile/create.action", UserId.lUid, this.sNick, "", sip, ticket });
                    // If the nick or ticket leave the URL not a well-formed absolute URI, no
                    // request is sent.
                    if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
                    {
                        // In test mode the request goes to the stand-in server's HTTP port on this machine, on the same path and query.
                        url = RensaNiaServer.Instance().TestAddress(url, Wup.WupHelper.Url);
                        using (System.Net.Http.HttpClient hc = new System.Net.Http.HttpClient())
                        {
                            // After 3 seconds the request throws inside the task, and that
                            // exception is not observed.
                            hc.Timeout = TimeSpan.FromSeconds(3);
                            HttpResponseMessage response = await hc.GetAsync(url);
                        }
                    }
                });
            }
            catch { }
        }

        /// <summary>
        /// Shutdown has to run on the UI thread, which is why ExitEventHandle calls this through
        /// Dispatcher.Invoke.
        /// </summary>
        private void ExitApp()
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Returns at once; only state 0 does anything. It asks the host to stop the live and polls
        /// bLiving up to 50 times at 100 ms, about 5 s. Then it sends LoginState(0) and polls up to
        /// 10 more times, about 1 s.
        /// </summary>
        public void ExitEventHandle(object obj1, int state)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                if (state == 0)
                {
                    StopLive sStopLive = new StopLive();
                    sStopLive.state = state;
                    LOG.LOGINFO("进程退出，要求停播 state={0}", state);
                    // If pipeAndProcess is null, this send is skipped, and so is the LoginState
                    // call below.
                    ModuleCommunication.Instance.pipeAndProcess?.sendProcessToCPlus<StopLive>(sStopLive, ModuleInterface.ProcessToCPlusTag.STOP_LIVE, 0);
                    int tTickCount = 0;
                    while ((tTickCount < 50) && (bLiving != 0))
                    {
                        ++tTickCount;
                        await Task.Delay(100);
                    }
                    ModuleCommunication.Instance.pipeAndProcess?.LoginState(0);
                    tTickCount = 0;
                    while ((tTickCount < 10) && (bLiving != 0))
                    {
                        ++tTickCount;
                        await Task.Delay(100);
                    }
                    // The app shuts down only if the live has stopped within those waits;
                    // otherwise it keeps running.
                    if (bLiving == 0)
                    {
                        // Invoke blocks this task until ExitApp has run on the UI thread.
                        var result = Application.Current.Dispatcher.Invoke(new ExitAppDelegate(ExitApp), new object[0]);
                    }
                }
            });
        }

        /// <summary>
        /// Passes the state boxed as object; any exception from a handler is swallowed.
        /// </summary>
        public void ChangePreviewState(int state)
        {
            try
            {
                EventPreviewStateChanged?.Invoke(this, state);
            }
            catch (Exception)
            {
            }
        }
    }
}
