/*
 * Holds one shared view model that runs a live-broadcast session and a small helper that reads
 * values from config.xml. The channel ids lTid and lSid must be filled first, by getQcAuthAsync or
 * getPresenterChannelID. startLiveAsync then gets a ticket, sends begin-live, builds the push code
 * from the stored BeginLiveRsp, hands URL and code to a separate helper process over IPC and
 * starts the heartbeat timer. BeginLiveRsp and the channel ids are shared by the push-code,
 * heartbeat and teardown paths. stopLiveAsync, NoticeIsLivingToStop and Cleanup undo this: they
 * signal the helper, stop the timer, send end-live and deregister the channel.
 */
using System;
using ZENTERIX;
using TelriTia.moduleCom;
using System.Windows;
using GalaSoft.MvvmLight;
using PresenterModel.LocalProtocol;
using System.Threading.Tasks;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml.Linq;
using IPCCommnunicateNameSpace;

namespace PresenterModel {

    public class PresenterViewModel : ViewModelBase {

        /// <summary>
        /// The single instance, created lazily by Instance().
        /// </summary>
        static PresenterViewModel _instance;

        private string _defaultModuleFileName = "presenterModule.exe";

        public const int UI_AccountMode = 0;

        public const int UI_LaunchMode = 1;

        /// <summary>
        /// Runs on the dispatcher of the thread that built the instance. Its interval starts at 60
        /// seconds and is replaced with the server's heartbeat interval in StartLiveHeartBeat.
        /// </summary>
        private DispatcherTimer _liveHeartbeatTimer;

        Visibility _launchBtnVisible = Visibility.Collapsed;
        Visibility _launchToolVisible = Visibility.Collapsed;
        int _uiPresenterMode;

        /// <summary>
        /// Kept as the inverse of _bStartLivingBtnStateCanClick by that property's setter. It
        /// starts false because the start button starts enabled.
        /// </summary>
        bool _bStopLivingBtnStateCanClick;

        bool _bFullScreenCapture = true;
        bool _bStartLivingBtnStateCanClick = true;
        string _nickName = "";

        string _sLiveErrorMessage="";
        int _iLiveErrorCode;
        ECodecType _iECodeType;

        LiveMode _iLiveMode = LiveMode.kExtenalRTMP;
        ELiveSourceType _iELiveSourceType = ELiveSourceType.ELiveSourceType_ZENTERIXOwnClient;
        ELiveCompatibleFlag _iELiveCompatibleFlag;
        string _sLiveDesc = "";
        /// <summary>
        /// Sent as the begin-live bandwidth only when the live mode is not external RTMP. It is
        /// also sent as the bps of the open-RTMP request.
        /// </summary>
        int _iLiveRate = 1500;
        int _iResolution = 720;
        int _iFrameRate = 30;
        int _iNewGameId;
        bool _livingState;
        TelriTia.moduleCom.MoniterInfo _selectMoniterInfo;
        ObservableCollection<TelriTia.moduleCom.MoniterInfo> _moniterDevices = new ObservableCollection<MoniterInfo>();

        TelriTia.moduleCom.WindowInfo _selectWindowInfo;
        ObservableCollection<TelriTia.moduleCom.WindowInfo> _windowInfoList = new ObservableCollection<WindowInfo>();
        /// <summary>
        /// Channel ids. A zero in either one makes the heartbeat tick skip its request, and Cleanup
        /// relies on this.
        /// </summary>
        long _lTid;
        long _lSid;
        long _lSortId;
        ZENTERIX.GameNameInfo _selectGameNameInfo;
        private string _presenterModulePath = "";
        public START_IPC_TYPE startupIPCType;

        /// <summary>
        /// Lazy creation with no locking. Whichever thread makes the first call supplies the
        /// dispatcher that later fires the heartbeat ticks.
        /// </summary>
        public static PresenterViewModel Instance() {
            return _instance ?? (_instance = new PresenterViewModel());
        }

        private PresenterViewModel() {
            Trace.WriteLine(string.Format("pcexe: aaaaaaaaaaaaa"));

            if (_liveHeartbeatTimer == null) {
                _liveHeartbeatTimer = new DispatcherTimer();
            }
            _liveHeartbeatTimer.Interval = TimeSpan.FromSeconds(60);
            _liveHeartbeatTimer.Tick += _liveHeartbeatTimer_Tick;
        }

        /// <summary>
        /// The ids are zeroed and BeginLiveRsp is nulled after the timer stops. A tick that still
        /// arrives then fails the id guard and never reaches the null BeginLiveRsp. The method is
        /// async void, so the caller returns before channel deregistration finishes.
        /// </summary>
        async public override void Cleanup() {
            EndLiveHeartBeat();
            BeginLiveRsp = null;
            OpenRtmpRsp = null;
            _lTid = 0;
            _lSid = 0;
            await ResginsterLiveChannel(0, false);
        }

        /// <summary>
        /// Sends a heartbeat only while both channel ids are set. Any exception from the request is
        /// swallowed so that a failed heartbeat cannot crash the dispatcher loop.
        /// </summary>
        async private void _liveHeartbeatTimer_Tick(object sender, EventArgs e) {
            try {
                if (_lTid != 0 && _lSid != 0) {
                    await reqPresenterHeartBeatAsync();
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Restarts the timer with the server-given interval, read as milliseconds. For example,
        /// iHeartbeatInterval 30000 gives one heartbeat every 30 seconds. If begin-live has not
        /// succeeded, the timer is only stopped and stays off.
        /// </summary>
        public void StartLiveHeartBeat() {
            if (_liveHeartbeatTimer == null) {
                return;
            }
            if (_liveHeartbeatTimer.IsEnabled == true) {
                _liveHeartbeatTimer.Stop();
            }
            if (BeginLiveRsp != null) {
                _liveHeartbeatTimer.Interval = TimeSpan.FromMilliseconds(BeginLiveRsp.iHeartbeatInterval); ;
                _liveHeartbeatTimer.Start();
            }
        }

        /// <summary>
        /// The stop signal to the helper process is sent on every call. End-live is sent only when
        /// a live was recorded as running.
        /// </summary>
        public async Task stopLiveAsync()
        {
            await ModuleCommunicateInterface.SendDataSignal2Back(6L, "0", false);
            if (livingState ==true) {
                // The flag is cleared before any await, so a second call made while this one is
                // pending does not send end-live twice.
                livingState = false;
                EndLiveHeartBeat();
                await reqEndLiveAsync();
            }
        }

        /// <summary>
        /// 结束直播心跳
        /// </summary>
        public void EndLiveHeartBeat() {
            if (_liveHeartbeatTimer == null) {
                return;
            }
            if (_liveHeartbeatTimer.IsEnabled == true) {
                _liveHeartbeatTimer.Stop();
            }
        }

        /// <summary>
        /// UI模式。一般为账号模式
        /// </summary>
        public int UiPresenterMode {
            get { return _uiPresenterMode; }
            set {
                Set<int>("UiPresenterMode", ref _uiPresenterMode, value);
            }
        }

        /// <summary>
        /// 播客直接通过自己桌面屏幕开播界面“启动直播“按钮的可见性
        /// </summary>
        public Visibility LaunchBtnVisible {
            get { return _launchBtnVisible; }
            set {
                Set<Visibility>("LaunchBtnVisible", ref _launchBtnVisible, value);
            }
        }

        /// <summary>
        /// 播客直接通过自己桌面屏幕开播界面“启动直播“按钮的下面的工具栏可见性
        /// </summary>
        public Visibility LaunchToolVisible {
            get { return _launchToolVisible; }
            set {
                Set<Visibility>("LaunchToolVisible", ref _launchToolVisible, value);
            }
        }

        /// <summary>
        /// Every set, even one with an unchanged value, tells the helper process the capture mode
        /// through askSystemParam.
        /// </summary>
        public bool bFullScreenCapture {
            get { return _bFullScreenCapture; }
            set {
                Set<bool>("bFullScreenCapture", ref _bFullScreenCapture, value);
                askSystemParam();
            }
        }
        public bool bStartLivingBtnStateCanClick {
            get { return _bStartLivingBtnStateCanClick; }
            set {
                Set<bool>("bStartLivingBtnStateCanClick", ref _bStartLivingBtnStateCanClick, value);
                // Keeps the two button states mutually exclusive: enabling start disables stop,
                // and the reverse.
                bStopLivingBtnStateCanClick = !_bStartLivingBtnStateCanClick;
            }
        }

        public bool bStopLivingBtnStateCanClick {
            get {return _bStopLivingBtnStateCanClick;}
            set { Set<bool>("bStopLivingBtnStateCanClick", ref _bStopLivingBtnStateCanClick, value);}
        }
        public string NickName {
            get { return _nickName; }
            set {
                Set<string>("NickName", ref _nickName, value);
            }
        }

        public string sLiveErrorMessage {
            get { return _sLiveErrorMessage; }
            set {
                Set<string>("sLiveErrorMessage", ref _sLiveErrorMessage, value);
            }
        }

        public int iLiveErrorCode {
            get { return _iLiveErrorCode; }
            set {
                Set<int>("iLiveErrorCode", ref _iLiveErrorCode, value);
            }
        }

        /// <summary>
        /// 请求主播身份认证
        /// </summary>
        public async Task<bool> reqPresenterAuthAsync(long tip, long sub, long uid, string otp) {
            await Task.Delay(1);

            var request = new ZENTERIX.GetPresenterAuthReq();
            WpfNetService.WebSocketService.FillReqData(request);
            request.tId.sToken = otp;
            request.lChannelId = sub;
            request.iMasterType = 1;
            ZENTERIX.GetPresenterAuthRsp rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetPresenterAuthReq, ZENTERIX.GetPresenterAuthRsp>(request, ZENTERIX.GetPresenterAuthReq.sReqFunctionName, true, ZENTERIX.GetPresenterAuthReq.sServant);

            return rsp != null && rsp.tPresenterAuth != null && (rsp.tPresenterAuth.iIsVerified == 1) && (rsp.tPresenterAuth.iIsPresenter == 1);
        }

        /// <summary>
        /// 加密类型
        /// </summary>
        public ECodecType iECodeType {
            get { return _iECodeType; }
            set {
                Set<ECodecType>("iECodeType", ref _iECodeType, value);
            }
        }

        public LiveMode iLiveMode {
            get { return _iLiveMode; }
            set {
                Set<LiveMode>("iLiveMode", ref _iLiveMode, value);
            }
        }

        public ELiveSourceType iELiveSourceType {
            get { return _iELiveSourceType; }
            set {
                Set<ELiveSourceType>("iELiveSourceType", ref _iELiveSourceType, value);
            }
        }
        /// <summary>
        /// 直播兼容标志，主要使用与开启横版视频
        /// </summary>
        public ELiveCompatibleFlag iELiveCompatibleFlag {
            get { return _iELiveCompatibleFlag; }
            set {
                Set<ELiveCompatibleFlag>("iELiveCompatibleFlag", ref _iELiveCompatibleFlag, value);
            }
        }

        public string sLiveDesc {
            get { return _sLiveDesc; }
            set {
                Set<string>("sLiveDesc", ref _sLiveDesc, value);
            }
        }

        public int iLiveRate {
            get { return _iLiveRate; }
            set {
                Set<int>("iLiveRate", ref _iLiveRate, value);
            }
        }
        public int iResolution {
            get { return _iResolution; }
            set {
                Set<int>("iResolution", ref _iResolution, value);
            }
        }
        public int iFrameRate {
            get { return _iFrameRate; }
            set {
                Set<int>("iFrameRate", ref _iFrameRate, value);
            }
        }

        public int iNewGameId {
            get { return _iNewGameId; }
            set {
                Set<int>("iNewGameId", ref _iNewGameId, value);
            }
        }

        /// <summary>
        /// A plain field with no change notification, so bindings are not told when it flips.
        /// startLiveAsync sets it, and stopLiveAsync and NoticeIsLivingToStop read it.
        /// </summary>
        public bool livingState {
            get { return _livingState; }
            set {
                _livingState = value;
            }
        }

        /// <summary>
        /// 选中的显示器
        /// </summary>
        public MoniterInfo selectMoniterInfo {
            get { return _selectMoniterInfo; }
            set { _selectMoniterInfo = value; }
        }
        /// <summary>
        /// 显示器列表
        /// </summary>
        public ObservableCollection<MoniterInfo> moniterDevices {
            get { return _moniterDevices; }
            set { _moniterDevices = value; }
        }

        /// <summary>
        /// 选中的窗口
        /// </summary>
        public WindowInfo selectWindowInfo {
            get { return _selectWindowInfo; }
            set { _selectWindowInfo = value; }
        }

        /// <summary>
        /// 窗口列表
        /// </summary>
        public ObservableCollection<WindowInfo> windowInfoList {
            get { return _windowInfoList; }
            set { _windowInfoList = value; }
        }

        public long lTid {
            get { return _lTid; }
            set { _lTid = value; }
        }

        public long lSid {
            get { return _lSid; }
            set { _lSid = value; }
        }

        public long lSortId {
            get { return _lSortId; }
            set { _lSortId = value; }
        }

        public string presenterModulePath {
            get { return _presenterModulePath; }
            set {
                _presenterModulePath = value;
            }
        }

        /// <summary>
        /// The last successful begin-live response, replaced only when the response code is 0. Its
        /// address, stream flag, live id and heartbeat interval feed push setup and the heartbeat.
        /// </summary>
        public ZENTERIX.BeginLiveRsp BeginLiveRsp { get; set; }
        public ZENTERIX.GetGameNameInfoRsp GameNameInfo { get; set; }

        public ZENTERIX.OpenRtmpAddrRsp OpenRtmpRsp { get; set; }

        /// <summary>
        /// The value must not be null, because its game id is copied into iNewGameId before the
        /// notifying set. The game id then goes into the begin-live and open-RTMP requests.
        /// </summary>
        public ZENTERIX.GameNameInfo selectGameNameInfo {
            get { return _selectGameNameInfo; }
            set {
                iNewGameId = value.iGameId;
                Set<ZENTERIX.GameNameInfo>("selectGameNameInfo", ref _selectGameNameInfo, value);
            }
        }


        public event EventHandler<object> BeginLiveEvent;
        public event EventHandler<object> EndLiveEvent;


        /// <summary>
        /// 获取主播开播票据
        /// </summary>
        public async Task<string> reqLiveTicket() {
            ModuleCommunicateInterface.LOG_INFO();

            ZENTERIX.GetLiveTicketReq request = new ZENTERIX.GetLiveTicketReq();
            WpfNetService.WebSocketService.FillReqData(request);
            request.sContext = Guid.NewGuid().ToString();
            ZENTERIX.GetLiveTicketRsp rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetLiveTicketReq, ZENTERIX.GetLiveTicketRsp>(request, "getLiveTicket", false, "onlineui");
            if (rsp != null) {
                return rsp.sTicket;
            }
            return "";
        }
        /// <summary>
        /// Registers the current lTid and lSid with the given uid, or deregisters when bRegister is
        /// false. The ids must therefore be set before registering.
        /// </summary>
        public async Task ResginsterLiveChannel(long uid, bool bRegister) {
            ModuleCommunicateInterface.LOG_INFO();
            if (bRegister == true) {
                await WpfNetService.WebSocketService.Instance().RegisterChannelAsync(lTid, lSid, uid);
            }
            else {
                await WpfNetService.WebSocketService.Instance().DeregisterChannelAsync();
            }
        }

        /// <summary>
        /// Returns 0 on success. It returns 1 for a missing ticket, 2 for a begin-live rejected or
        /// unanswered, 3 for an empty push code or address, and 4 when the URL and code could not
        /// be handed to the helper. Only code 0 starts the heartbeat and marks the live as running.
        /// </summary>
        public async Task<int> startLiveAsync() {
            ModuleCommunicateInterface.LOG_INFO();
            string ticket = await Instance().reqLiveTicket();

            if (ticket == null || ticket.Length <= 0) {
                ModuleCommunicateInterface.LOG_ERROR("获取不到开播票据！");
                LiveErrorDictionary.Instance.NoticeMsg(ERROR_CODE.CAN_NOT_GetLiving_Ticket, "", false);
                return 1;
            }

            if (await reqBeginLiveAsync() == false) {
                ModuleCommunicateInterface.LOG_ERROR("请求开播失败！");
                LiveErrorDictionary.Instance.NoticeMsg(ERROR_CODE.REQ_BEGIN_LIVE_FAIL, sLiveErrorMessage, false);
                return 2;
            }

            long lUid = VelraNor.LoginServer.Server.lUid;
            // Uses the BeginLiveRsp just stored by reqBeginLiveAsync. It returns an empty string
            // if that response is absent, and that leads to code 3.
            string sPushCode = await Instance().getFullVerifyCodeAsync(lUid, lTid, lSid, ticket);
            string pushUrl = Instance().BeginLiveRsp.sUpStreamAddress;
            long translate = Instance().BeginLiveRsp.lMultiStreamFlag;

            // Failures from here on happen after the server has accepted begin-live, so
            // stopLiveAsync stops the helper and end-live undoes it (livingState is not yet set,
            // so stopLiveAsync skips end-live); failures 1 and 2 return without it because
            // nothing was started on the server.
            if ( sPushCode.Length ==0 || pushUrl.Length == 0) {
                ModuleCommunicateInterface.LOG_ERROR("推流地址无效！");
                LiveErrorDictionary.Instance.NoticeMsg(ERROR_CODE.INVALID_PUSH_PATH, "", false);
                await Instance().stopLiveAsync();
                await reqEndLiveAsync();
                return 3;
            }
            bool res_push = await Instance().sendPushUrlAndCode(pushUrl, sPushCode, translate);
            if (res_push == false) {
                ModuleCommunicateInterface.LOG_ERROR("发送推流地址主播端失败！");
                LiveErrorDictionary.Instance.NoticeMsg(ERROR_CODE.SEND_PUSH_PATH_FAIL, "", false);
                await stopLiveAsync();
                await reqEndLiveAsync();
                return 4;
            }

            // The heartbeat starts before livingState is set. Both happen only after the helper
            // accepted the push parameters.
            StartLiveHeartBeat();
            livingState = true;
            return 0;
        }

        /// <summary>
        /// 请求直播
        /// </summary>
        public async Task<bool> reqBeginLiveAsync() {
            ModuleCommunicateInterface.LOG_INFO();

            ZENTERIX.BeginLiveReq requestBeginLive = new ZENTERIX.BeginLiveReq();
            WpfNetService.WebSocketService.FillReqData(requestBeginLive);
            requestBeginLive.tId.sToken = VelraNor.LoginServer.Server.sToken;
            // The live mode is sent as its integer value. Channel ids, game id and the other
            // stream settings come from the current property values.
            requestBeginLive.iPresentType = (int)iLiveMode;
            // External RTMP sends bandwidth 0. Other modes send iLiveRate, for example the default
            // 1500.
            requestBeginLive.iBandWidth = (iLiveMode == LiveMode.kExtenalRTMP ? 0 : iLiveRate);
            requestBeginLive.iFrameRate = iFrameRate;
            requestBeginLive.iResolution = iResolution;
            requestBeginLive.iNewGameId = iNewGameId;
            requestBeginLive.sNickName = NickName;
            requestBeginLive.sLiveDesc = sLiveDesc;
            requestBeginLive.iSourceType = (int)iELiveSourceType;
            requestBeginLive.iCodecType = (int)iECodeType;
            requestBeginLive.lLiveCompatibleFlag = (long)iELiveCompatibleFlag;
            requestBeginLive.lTopSid = lTid;
            requestBeginLive.lSubSid = lSid;
            requestBeginLive.iShortChannel = (int)lSortId;
            requestBeginLive.iIsCdnSupport = 1;
            requestBeginLive.iPopupFlags = 0;
            requestBeginLive.mMiscInfo["ZENTERIX_MAIXU"] = "1";
            // Cleared before the request, so a message left from an earlier failure is not
            // reported for this attempt.
            sLiveErrorMessage = "";

            ZENTERIX.BeginLiveRsp rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.BeginLiveReq, ZENTERIX.BeginLiveRsp>(requestBeginLive, "beginLive", false, "liveui");
            if (rsp != null) {
                ModuleCommunicateInterface.LOG_INFO("iStreamType={0},sUpStreamAddress={1},iHeartbeatInterval={2},iRespCode={3},lLiveId={4},lMultiStreamFlag={5}", rsp.iStreamType, rsp.sUpStreamAddress, rsp.iHeartbeatInterval, rsp.iRespCode, rsp.lLiveId, rsp.lMultiStreamFlag);
                // Only response code 0 counts as success and replaces BeginLiveRsp. For a non-zero
                // code the server message is kept in sLiveErrorMessage for startLiveAsync to show.
                // A null response gives false with an empty message.
                if (rsp.iRespCode == 0) {
                    BeginLiveRsp = rsp;
                    return true;
                } else {
                    ModuleCommunicateInterface.LOG_ERROR("请求开播失败，失败信息{0}！", rsp.sMesssage);
                    sLiveErrorMessage = rsp.sMesssage;
                }
            }
            return false;
        }

        /// <summary>
        /// 请求停止直播
        /// </summary>
        async Task reqEndLiveAsync(int reason = 0) {
            ModuleCommunicateInterface.LOG_INFO();
            ZENTERIX.EndLiveReq endLiveReq = new ZENTERIX.EndLiveReq();
            WpfNetService.WebSocketService.FillReqData(endLiveReq);
            endLiveReq.iReason = reason;
            ZENTERIX.EndLiveRsp rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.EndLiveReq, ZENTERIX.EndLiveRsp>(endLiveReq, "endLive", true, "liveui");
        }

        /// <summary>
        /// 取得加密数据
        /// </summary>
        public async Task<string> getFullVerifyCodeAsync(long uid, long tid, long sub, string ticket) {
            ModuleCommunicateInterface.LOG_INFO();

            string sRetPushCode = "";
            if (BeginLiveRsp != null) {
                await Task.Run(() => (sRetPushCode = PresenterModel.LiveStreamCode.makeupFullVerifyCode(ticket, BeginLiveRsp.lLiveId, uid, tid, sub, BeginLiveRsp.iIsMultiStream, BeginLiveRsp.iStreamType, 1, true, 10057)));
            }
            return sRetPushCode;
        }
        /// <summary>
        /// Any non-null response counts as success and is stored in OpenRtmpRsp. Its contents are
        /// not checked, and the request uses the description, game id and rate properties.
        /// </summary>
        public async Task<bool> reqOpenRtmpAddrAsync(long tid, long sub) {
            ModuleCommunicateInterface.LOG_INFO();
            ZENTERIX.OpenRtmpAddrReq request = new ZENTERIX.OpenRtmpAddrReq();
            WpfNetService.WebSocketService.FillReqData(request);
            request.sLiveDesc = this.sLiveDesc;
            request.iGameId = iNewGameId;
            request.iBps = iLiveRate;
            request.lLiveFlag = 0;
            request.iReadOnly = 0;
            ZENTERIX.OpenRtmpAddrRsp rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.OpenRtmpAddrReq, ZENTERIX.OpenRtmpAddrRsp>(request, "getOpenRtmpAddr", false, "liveui");
            if (rsp != null) {
                this.OpenRtmpRsp = rsp;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires BeginLiveRsp to be set, since its live id is read. The tick handler meets this
        /// through the id guard, because Cleanup zeroes the ids whenever it nulls the response.
        /// lTid is sent as both the top and short channel id, and the response is ignored.
        /// </summary>
        public async Task reqPresenterHeartBeatAsync() {
            ModuleCommunicateInterface.LOG_INFO();

            ZENTERIX.PresentHeartBeatReq request = new ZENTERIX.PresentHeartBeatReq();
            WpfNetService.WebSocketService.FillReqData(request);
            request.lTid = lTid;
            request.lSid = lSid;
            request.lShortTid = lTid;
            request.bIsCameraOpen = false;
            request.bIsRoomSecret = false;
            request.lLiveId = BeginLiveRsp.lLiveId;

            ZENTERIX.PresentHeartBeatRsp rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.PresentHeartBeatReq, ZENTERIX.PresentHeartBeatRsp>(request, "OnLiveHeartBeat", false, "onlineui");
        }

        /// <summary>
        /// Fetches one user setting, base64-decodes its value and reads it as presenter channel
        /// info. Only an auth flag of 1 copies its channel ids into lTid and lSid and returns true.
        /// Any exception, such as one from bad base64 or decoding, is logged and reported as false.
        /// </summary>
        public async Task<bool> getQcAuthAsync() {
            sLiveErrorMessage ="";

            ModuleCommunicateInterface.LOG_INFO();
            try {
                PresenterChannelInfo presenterInfo = null;
                SettingFetchReq requestGetFetchSetting = new SettingFetchReq();
                WpfNetService.WebSocketService.FillReqData(requestGetFetchSetting);
                requestGetFetchSetting.vKeys = new List<string>() { "Presenter_PCAuthInfo" };

                ZENTERIX.SettingFetchRsp GetFetchSettingRsp =  await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.SettingFetchReq, ZENTERIX.SettingFetchRsp>(requestGetFetchSetting, "getUserSetting", true, "liveui");

                if (GetFetchSettingRsp != null && GetFetchSettingRsp.vItems != null) {
                    // The first item with the matching key is used, and any others are ignored.
                    foreach (UserSettingItem item in GetFetchSettingRsp.vItems) {
                        if (item.sKey == "Presenter_PCAuthInfo") {
                            Wup.Jce.JceInputStream stream = new Wup.Jce.JceInputStream(Convert.FromBase64String(item.sValue));
                            presenterInfo = new PresenterChannelInfo();
                            presenterInfo.ReadFrom(stream);
                            break;
                        }
                    }
                }
                ModuleCommunicateInterface.LOG_INFO("取到主播的信息为:iAuth={0}  lTid={1}  lSid={2}", presenterInfo.iAuth, presenterInfo.lTid, presenterInfo.lSid);
                if (presenterInfo != null && presenterInfo.iAuth == 1) {
                    lTid = presenterInfo.lTid;
                    lSid = presenterInfo.lSid;
                    return true;
                }
            }
            catch {
                ModuleCommunicateInterface.LOG_ERROR("异常...");
            }
            return false;
        }


        /// <summary>
        /// Returns the raw response, which may be null, and changes no state.
        /// </summary>
        public async Task<ZENTERIX.GetLivingInfoRsp> getLivingInfo(long lTopSid, long lSubSid) {
            ModuleCommunicateInterface.LOG_INFO();

            ZENTERIX.GetLivingInfoReq request = new ZENTERIX.GetLivingInfoReq();
            WpfNetService.WebSocketService.FillReqData(request);
            request.lTopSid = lTopSid;
            request.lSubSid = lSubSid;
            ZENTERIX.GetLivingInfoRsp rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetLivingInfoReq, ZENTERIX.GetLivingInfoRsp>(request, "getLivingInfo", false, "liveui");
            return rsp;
        }

        /// <summary>
        /// Packs URL, code, stream flag and step into one structure and sends it to the helper as
        /// signal 5. The method is async void, so callers continue before the send completes.
        /// </summary>
        private async void _sendLivingParm(string push_url, string push_code, long translate, long step) {
            ModuleCommunicateInterface.LOG_INFO();
            StreamPushParam parm = new StreamPushParam();
            parm.url = push_url;
            parm.code = push_code;
            parm.translate = translate;
            parm.step = step;

            await ModuleCommunicateInterface.SendStructData2Back<StreamPushParam>(5L, parm);
        }

        /// <summary>
        /// 发送码流传输少数
        /// </summary>
        public async Task<bool> sendPushUrlAndCode(string push_url, string push_code, long translate, int step = 0) {
            ModuleCommunicateInterface.LOG_INFO();

            bool res = false;
            // An empty URL or code returns false without starting or contacting the helper.
            if (push_url.Length > 0 && push_code.Length > 0) {
                if (IPCCommunicate.getIPCCommunicateInstance().ProcessHandleValid() == false) {
                    ModuleCommunicateInterface.LOG_INFO("主播进程未启动！");
                    // When the helper process is not running it is started first; the send then
                    // waits for it to connect.
                    res = startupIPC();
                    // Here the result reflects only whether the helper process could be started.
                    // Because _sendLivingParm is not awaited, true does not confirm that the
                    // parameters were delivered.
                    if (res) {
                        _sendLivingParm(push_url, push_code, translate, step);
                    }
                }
                else {
                    _sendLivingParm(push_url, push_code, translate, step);
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Records the requested start type in startupIPCType before anything else, even when the
        /// process is already running.
        /// </summary>
        public bool startupIPC( START_IPC_TYPE startupType = START_IPC_TYPE.BACK_TYPE) {
            startupIPCType = startupType;
            ModuleCommunicateInterface.LOG_INFO();
            bool res = false;
            if (IPCCommunicate.getIPCCommunicateInstance().ProcessHandleValid() == false) {
                // With no path set, the module is looked for in a presenter subfolder of the
                // current working directory, as <current directory>\presenter\presenterModule.exe.
                // The path is stored, so later calls reuse it.
                if (presenterModulePath.Length ==0) {
                    presenterModulePath = Directory.GetCurrentDirectory() + "\\presenter\\" + _defaultModuleFileName;
                }


                if (presenterModulePath.Length > 0) {
                    res = IPCCommunicate.getIPCCommunicateInstance().init(presenterModulePath);
                }
            }
            else {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// On success both channel ids are overwritten with the returned pair. Later begin-live,
        /// heartbeat and registration calls then use them.
        /// </summary>
        public async Task<ZENTERIX.GetMobilePresenterChannelRsp> getPresenterChannelID() {
            ModuleCommunicateInterface.LOG_INFO();
            ZENTERIX.GetMobilePresenterChannelReq request = new ZENTERIX.GetMobilePresenterChannelReq();
            WpfNetService.WebSocketService.FillReqData(request);
            ZENTERIX.GetMobilePresenterChannelRsp rspData = await WpfNetService.WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetMobilePresenterChannelReq, ZENTERIX.GetMobilePresenterChannelRsp>(request, "getMobilePresenterChannel", false, "mobileui");
            // A failed or timed-out request returns null to the caller.
            if (rspData == null) {
                return null;
            }
            lSid = rspData.tChannelPair.lSid;
            lTid = rspData.tChannelPair.lTid;
            return rspData;
        }

        /// <summary>
        /// 重设选择参数
        /// </summary>
        public void resetSelectParam() {
            // After this both collection properties return null until new collections are
            // assigned.
            windowInfoList = null;
            moniterDevices = null;
        }

        /// <summary>
        /// Signal 0 asks the helper for full-screen capture, and signal 1 asks for window capture.
        /// The method is async void, so the setter that calls it does not wait.
        /// </summary>
        public async void askSystemParam() {
            ModuleCommunicateInterface.LOG_INFO("bFullScreenCapture ={0}", bFullScreenCapture);
            if (bFullScreenCapture) {
                await ModuleCommunicateInterface.SendDataSignal2Back(0L, "", false, 200);
            }
            else {
                await ModuleCommunicateInterface.SendDataSignal2Back(1L, "", false, 200);
            }
        }

        public bool IPCIsValid() {
            return IPCCommunicate.getIPCCommunicateInstance().ProcessHandleValid();
        }

        /// <summary>
        /// Returns true only when a running live was stopped after the user confirmed the notice.
        /// Declining returns false and leaves the live running and the channel registered. When no
        /// live is running, the helper stop signal and deregistration still happen, and the result
        /// is false.
        /// </summary>
        public async Task<bool> NoticeIsLivingToStop() {
            ModuleCommunicateInterface.LOG_INFO();

            //停止直播
            if (livingState ==true) {
                if (LiveErrorDictionary.Instance.NoticeMsg(ERROR_CODE.STOP_LIVE_NOTICE, "", false, true) == true) {
                    await stopLiveAsync();
                    await ResginsterLiveChannel(0, false);
                    return true;
                } else {             //不停止直播，退出登录
                    return false;
                }
            }
            else {
                await stopLiveAsync();
                await ResginsterLiveChannel(0, false);
            }
            return false;
        }

    }

    /// <summary>
    /// 配置数据访问类
    /// </summary>
    class configData {

        /// <summary>
        /// A relative name, so it resolves against the current working directory at each call.
        /// </summary>
        public static string _configFileNameh = "config.xml";

        /// <summary>
        /// 获取配置数据
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>该key对应的value</returns>
        public static string getConfig(string key) {
            XElement root = XElement.Load(_configFileNameh);
            XElement xe = root.Element(key);
            if (xe != null && xe.Attribute("value") != null) {
                return xe.Attribute("value").Value;
            }
            return "";
        }
    }



}
