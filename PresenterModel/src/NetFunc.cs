/*
 * Singleton that holds live-session settings and server responses, and wraps the live requests
 * sent over WebSocketService. Each method fills a request with FillReqData, adds identity from
 * LoginServer, awaits ReqDataAsync with a command name and a service name, and stores or returns
 * the response. reqQcAuthAsync sets PersenterAuthRsp and reqBeginLiveAsync sets BeginLiveRsp.
 * Heartbeat and reqRefreshStreamCodeAsync read both, and getLivingInfo reads PersenterAuthRsp, so
 * they need those calls to have succeeded first. Most methods swallow exceptions and return a
 * default; heartbeat, reqEndLiveAsync and getLivingInfo let them reach the caller.
 */
using Wup.Jce;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelraNor;
using WpfNetService;
using ZENTERIX;

namespace PresenterModel {
    public class NetFunc {
        /// <summary>
        /// Created on the first call to Instance and reused afterwards.
        /// </summary>
        private static NetFunc _instance;

        public static NetFunc Instance() {
            return _instance ?? (_instance = new NetFunc());
        }

        /// <summary>
        /// Set by reqQcAuthAsync from the decoded setting; lTid and lSid are used as top and sub
        /// channel ids in later requests.
        /// </summary>
        public LocalProtocol.PresenterChannelInfo PersenterAuthRsp { get; set; }
        public int iNewGameId { get; set; } = 2771;
        /// <summary>
        /// Sent by reqBeginLiveAsync as both iBandWidth and iBitRate.
        /// </summary>
        public int iLiveRate { get; set; } = 1200;
        /// <summary>
        /// Sent by reqBeginLiveAsync as iResolution; iResolutionX is not put into that request.
        /// </summary>
        public int iResolutionY { get; set; } = 768;
        public int iFrameRate { get; set; } = 30;
        public string sLiveDesc { get; set; }
        public int iGameId { get; set; }
        public LiveMode iLiveMode { get; set; } = LiveMode.kExtenalRTMP;
        public ELiveSourceType iELiveSourceType { get; set; } = ELiveSourceType.ELiveSourceType_ZENTERIXOwnClient;
        public int iResolutionX { get; set; }
        public ECodecType iECodeType { get; set; }
        public ELiveCompatibleFlag iELiveCompatibleFlag { get; set; } 
        public ZENTERIX.BeginLiveRsp BeginLiveRsp { get; set; }
        public ZENTERIX.OpenRtmpAddrRsp OpenRtmpRsp { get; set; }
        public ZENTERIX.GetUserProfileRsp UserProfileRsp { get; set; }
        /// <summary>
        /// Reset to "" at the start of each reqBeginLiveAsync.
        /// </summary>
        public string sLiveErrorMessage { get; set; } = "";

        /// <summary>
        /// Sends only the token, not the uid, with a fresh GUID as sContext. Returns "" when the
        /// response is null or any exception occurs.
        /// </summary>
        public async Task<string> reqLiveTicket() {
            var sTicket = "";
            try {
                var getLiveTicketReq = new ZENTERIX.GetLiveTicketReq();
                WebSocketService.FillReqData(getLiveTicketReq);
                getLiveTicketReq.tId.sToken = LoginServer.Server.sToken;
                getLiveTicketReq.sContext = Guid.NewGuid().ToString();
                ZENTERIX.GetLiveTicketRsp getLiveTicketRsp =
                    await WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetLiveTicketReq, ZENTERIX.GetLiveTicketRsp>(
                        getLiveTicketReq, "getLiveTicket", false, "onlineui");
                if (getLiveTicketRsp != null) {
                    return getLiveTicketRsp.sTicket;
                }
            }
            catch {
                // ignored
            }

            return sTicket;
        }

        /// <summary>
        /// Returns true only when the "Presenter_PCAuthInfo" setting is present and its Base64 Jce
        /// payload decodes to nonzero iAuth, lSid and lTid. PersenterAuthRsp is replaced as soon as
        /// the key is found, so a failed check leaves the new, zero-valued object in place rather
        /// than the earlier one.
        /// </summary>
        public async Task<bool> reqQcAuthAsync() {
            try {
                ZENTERIX.SettingFetchReq req = new ZENTERIX.SettingFetchReq();
                WebSocketService.FillReqData(req);
                req.tId.lUid = LoginServer.Server.lUid;
                req.tId.sToken = LoginServer.Server.sToken;
                req.vKeys = new List<string> { "Presenter_PCAuthInfo"};
                ZENTERIX.SettingFetchRsp rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.SettingFetchReq,
                    ZENTERIX.SettingFetchRsp>(req, "getUserSetting", true, "liveui");
                if (rsp != null && rsp.vItems != null) 
                {
                    foreach (var value in rsp.vItems)
                    {
                        if (value.sKey == "Presenter_PCAuthInfo") 
                        {
                            JceInputStream jsStream = new JceInputStream(Convert.FromBase64String(value.sValue));
                            PersenterAuthRsp = new LocalProtocol.PresenterChannelInfo();
                            PersenterAuthRsp.ReadFrom(jsStream);
                            if (PersenterAuthRsp.iAuth == 0
                                || PersenterAuthRsp.lSid == 0
                                || PersenterAuthRsp.lTid == 0)
                            {
                                // Stops at the first matching key, so a later item with the same
                                // key is never read.
                                break;
                            }
                            return true;
                        }
                    }
                }
            }
            catch{
            
            }
            return false;
        }

        /// <summary>
        /// UserProfileRsp is updated only on a non-null response; otherwise the previous value
        /// stays, and errors are swallowed.
        /// </summary>
        public async Task reqPresenterProfileAsync() {
            try {
                ZENTERIX.GetUserProfileReq req = new ZENTERIX.GetUserProfileReq();
                WebSocketService.FillReqData(req);
                req.tId.lUid = LoginServer.Server.lUid;
                req.lUid = LoginServer.Server.lUid;
                ZENTERIX.GetUserProfileRsp rsp =
                    await WebSocketService.Instance()
                        .ReqDataAsync<ZENTERIX.GetUserProfileReq, ZENTERIX.GetUserProfileRsp>(req, "getUserProfile", false, "huyauserui");
                if (rsp != null)
                {
                    UserProfileRsp = rsp;
                }
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// Always returns true, whether or not the request reached the server; the response is
        /// requested as object and discarded.
        /// </summary>
        public async Task<bool> setLiveModeToServerAsync(int liveMode) {
            try
            {
                ZENTERIX.SettingSetupReq req = new ZENTERIX.SettingSetupReq();
                WebSocketService.FillReqData(req);
                req.tId.lUid = LoginServer.Server.lUid;
                req.tId.sToken = LoginServer.Server.sToken;
                req.vItems = new List<ZENTERIX.UserSettingItem>();
                ZENTERIX.UserSettingItem item = new ZENTERIX.UserSettingItem();
                item.sKey = "Live_Mode";
                item.sValue = liveMode.ToString();
                req.vItems.Add(item);
                await WebSocketService.Instance().ReqDataAsync<ZENTERIX.SettingSetupReq, object>(req, "setUserSetting", false, "liveui");
            }
            catch (Exception)
            {

            }
            return true;
        }

        /// <summary>
        /// Copies each key and value into a new request item. A null pack or item list throws
        /// inside the try, is swallowed, and true is still returned.
        /// </summary>
        public async Task<bool> setUserSettingAsync(HUYAIPCProtocol.SettingInfo pack)
        {
            try
            {
                ZENTERIX.SettingSetupReq req = new ZENTERIX.SettingSetupReq();
                WebSocketService.FillReqData(req);
                req.tId.lUid = LoginServer.Server.lUid;
                req.tId.sToken = LoginServer.Server.sToken;
                req.vItems = new List<ZENTERIX.UserSettingItem>();
                foreach (var item in pack.vItems) {
                    ZENTERIX.UserSettingItem newItem = new ZENTERIX.UserSettingItem();
                    newItem.sKey = item.sKey;
                    newItem.sValue = item.sValue;
                    req.vItems.Add(newItem);
                }
                await WebSocketService.Instance().ReqDataAsync<ZENTERIX.SettingSetupReq, object>(req, "setUserSetting", false, "liveui");
            }
            catch (Exception)
            {
            }
            return true;
        }


        /// <summary>
        /// Needs PersenterAuthRsp and BeginLiveRsp set, or a null dereference reaches the caller.
        /// lTid is sent as both lTid and lShortTid, and the response is not used.
        /// </summary>
        public async Task reqPresenterHeartBeatAsync() {
            ZENTERIX.PresentHeartBeatReq req = new ZENTERIX.PresentHeartBeatReq();
            WebSocketService.FillReqData(req);
            req.lTid = PersenterAuthRsp.lTid;
            req.lSid = PersenterAuthRsp.lSid;
            req.lShortTid = PersenterAuthRsp.lTid;
            req.bIsCameraOpen = false;
            req.bIsRoomSecret = false;
            req.lLiveId = BeginLiveRsp.lLiveId;
 
            ZENTERIX.PresentHeartBeatRsp rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.PresentHeartBeatReq, ZENTERIX.PresentHeartBeatRsp>(req, "OnLiveHeartBeat", false, "onlineui");

        }

        /// <summary>
        /// Returns true whenever any response arrives; its content is not checked.
        /// </summary>
        public async Task<bool> reqEndLiveAsync(int reason = 0) {
            ZENTERIX.EndLiveReq req = new ZENTERIX.EndLiveReq();
            WebSocketService.FillReqData(req);
            req.iReason = reason;
            ZENTERIX.EndLiveRsp rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.EndLiveReq, ZENTERIX.EndLiveRsp>(req, "endLive", false, "liveui");
            return (rsp == null) ? false : true;

        }



        /// <summary>
        /// Unlike the other requests, the token here comes from GetOTP, with iTokenType 1. The
        /// description is read from user.ini, section "recentGame", key "&lt;uid&gt;_intro_u8",
        /// with a fixed greeting when empty. The rest comes from this object's settings and
        /// PersenterAuthRsp.
        /// </summary>
        public async Task<bool> reqBeginLiveAsync()  {
            try
            {
                sLiveErrorMessage = "";
                ZENTERIX.BeginLiveReq req = new ZENTERIX.BeginLiveReq();
                WebSocketService.FillReqData(req);
                ZENTERIX.UserId userId = req.tId;
                userId.sToken = await LoginServer.Server.GetOTP();
                req.tId.iTokenType = 1;
                req.iPresentType = (int)iLiveMode;
                req.iBandWidth = iLiveRate;
                req.iFrameRate = iFrameRate;
                req.iBitRate = iLiveRate;
                req.iResolution = iResolutionY;
                req.iNewGameId = iNewGameId;
                req.iGameId = iGameId;
                req.sNickName = "aa";
                string introKey = string.Format("{0}_intro_u8",LoginServer.Server.lUid);
                string liveDesc = ZenterixLiveAppDataHelper.GetIniFileValue("recentGame", introKey, "user.ini");
                if (liveDesc.Length == 0) {
                    liveDesc = "欢迎来到我的直播间";
                }
                sLiveDesc = liveDesc;
                req.sLiveDesc = sLiveDesc;
                req.iSourceType = (int)iELiveSourceType;
                req.iCodecType = (int)iECodeType;
                req.lLiveCompatibleFlag = (int)iELiveCompatibleFlag;
                req.lTopSid = PersenterAuthRsp.lTid;
                req.lSubSid = PersenterAuthRsp.lSid;
                req.iShortChannel = (int)PersenterAuthRsp.lTid;
                req.iIsCdnSupport = 1;
                req.iPopupFlags = 1;
                req.mMiscInfo["ZENTERIX_MAIXU"] = "2";
                // On a non-null response BeginLiveRsp is replaced and true returned; later
                // stream-code and heartbeat calls read it.
                ZENTERIX.BeginLiveRsp rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.BeginLiveReq, ZENTERIX.BeginLiveRsp>(req, "beginLive", false, "liveui");
                if (rsp != null) { 
                    BeginLiveRsp = rsp;
                    return true;
                } else {
                    sLiveErrorMessage = rsp.sMesssage;
                }
            }
            catch{
            
            }
            return false;
        }

        /// <summary>
        /// Passes newPublish true and index 1, so each refresh stamps the stream name with the
        /// current time. The ticket may be "" if its request failed. Returns "" when any step
        /// throws, for example before begin-live has set BeginLiveRsp.
        /// </summary>
        public async Task<string> reqRefreshStreamCodeAsync()
        {
            var sStreamPushCode = "";
            try {
                //获取直播间ticket
                var ticket = await reqLiveTicket(); // 支持ticket
                sStreamPushCode = LiveStreamCode.makeupFullVerifyCode(ticket, 
                    NetFunc.Instance().BeginLiveRsp.lLiveId, 
                    LoginServer.Server.lUid, 
                    NetFunc.Instance().PersenterAuthRsp.lTid,
                    NetFunc.Instance().PersenterAuthRsp.lSid,
                    NetFunc.Instance().BeginLiveRsp.iIsMultiStream, 
                    NetFunc.Instance().BeginLiveRsp.iStreamType, 1, true);
            }
            catch {
            }
            return sStreamPushCode;
        }

        //查询推流参数
        public async Task<ZENTERIX.GetLivingInfoRsp> getLivingInfo()
        {
            // There is no try here: a null PersenterAuthRsp throws to the caller, and a null
            // response is returned as is.
            long topChannelId = NetFunc.Instance().PersenterAuthRsp.lTid;
            long subChannelId = NetFunc.Instance().PersenterAuthRsp.lSid;
            ZENTERIX.GetLivingInfoReq req = new ZENTERIX.GetLivingInfoReq();
            WebSocketService.FillReqData(req);
            req.lTopSid = topChannelId;
            req.lSubSid = subChannelId;
            ZENTERIX.GetLivingInfoRsp GetLivingInfoRsp =
                await WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetLivingInfoReq, ZENTERIX.GetLivingInfoRsp>(
                    req, "getLivingInfo", false, "liveui");
            return GetLivingInfoRsp;
        }
    }
}
