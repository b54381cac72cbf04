/*
 * Turns raw pipe messages from the companion process into actions in this app, and sends results
 * back to it. DataEventHandle decodes each message and routes it by protocol id. Relay requests go
 * to the viewer model's network layer, and an HTTP result is sent back as a TafRsp. Process
 * requests go to handlers that either reply with data (window handle, tokens, user info) or apply
 * state (live flag, channel registration). Every reply goes through
 * ModuleCommunication.Instance.pipeAndProcess with a null-conditional call, so nothing is sent
 * while that instance is null. Most handlers read the shared static
 * SubLayout.LiveLayout.viwerModel and skip their work while it is null.
 */
using static VelraNor.LoginServer;
using ModuleInterface;
using NamePipeCommunication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DravaTor
{
    /**********************************************************************************************************************/
    /*                                                  pipe event                                                        */
    /**********************************************************************************************************************/
    #region
    public class ModuleEventHandle
    {
        #region property

        IntPtr _hWnd = IntPtr.Zero;
        public EventHandler<int> EventOfLiveState;

        public IntPtr HWnd
        {
            set { _hWnd = value; }
            get { return _hWnd; }
        }

        private List<int> _pushEventRegester { get; set; }
        #endregion

        #region sonstruct
        public ModuleEventHandle()
        {
            LOG.LOGINFO("ModuleEventHandle");
            // The subscription happens only if the viewer model already exists when this object is
            // built; a model created later is not hooked up by this instance, so its websocket
            // state is never forwarded.
            if (SubLayout.LiveLayout.viwerModel != null)
            {
                SubLayout.LiveLayout.viwerModel.EventWebSocketState += WSConnnectState;
            }
        }

        ~ModuleEventHandle()
        {
            LOG.LOGINFO("~ModuleEventHandle");
        }
        #endregion
        /// <summary>
        /// Wraps the websocket connection state in a WebSocketState and forwards it tagged
        /// WEBSOCKET_STATE. Send failures are swallowed so the event source never sees an exception
        /// from this subscriber.
        /// </summary>
        public void WSConnnectState(object obj1, int state)
        {
            try
            {
                WebSocketState res = new WebSocketState();
                res.state = state;
                DravaTor.ModuleCommunication.Instance.pipeAndProcess?.sendProcessToCPlus<WebSocketState>(
                    res, ProcessToCPlusTag.WEBSOCKET_STATE);
            }
            catch
            {
            }
        }
        public void DataEventHandle(object obj1, object obj2)
        {
            // The runtime type must be exactly byte[]; any other payload is logged and dropped
            // without a reply.
            if (obj2.GetType() != typeof(Byte[]))
            {
                LOG.ERROR("data type is not byte[]");
                return;
            }

            // Decode errors, and exceptions thrown by the handlers before their first await, are
            // swallowed here. Protocol ids other than the two handled cases fall through the
            // switch silently.
            try
            {
                Wup.UniPacket upacket = new Wup.UniPacket();
                upacket.Decode((Byte[])obj2);
                // The envelope is always read from the "tRsp" key of the UniPacket, whatever it
                // carries.
                PipeProtocol data = upacket.Get<PipeProtocol>("tRsp");
                switch ((PipeProtocolTag)data.iProtocolId)
                { 
                    case PipeProtocolTag.PipeProtocol_TafReq:
                        TransmissionDataHandle(data);
                        break;
                    case PipeProtocolTag.PipeProtocol_ProcessToCSharp:
                        ModuleDataHandle(data);
                        break;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The PipeProtocol payload is itself a Jce-encoded ProcessToCSharp. Its own iProtocolId
        /// picks the handler, and its vData is passed as bytes to the handlers that take arguments.
        /// A decode failure here is not caught locally and goes to DataEventHandle's catch.
        /// </summary>
        public void ModuleDataHandle(PipeProtocol protocol)
        { 
            ProcessToCSharp data = new ProcessToCSharp();
            //解包
            Wup.Jce.JceInputStream _jis = new Wup.Jce.JceInputStream(protocol.vData.ToArray());
            data.ReadFrom(_jis);
            LOG.LOGINFO("进程请求。iProtocolId={0}", data.iProtocolId);
            switch ((ProcessToCSharpTag)data.iProtocolId)
            {
                case ProcessToCSharpTag.GET_VIWER_WIN_HANDLE:
                    _doGetViwerWinHandle();
                    break;
                case ProcessToCSharpTag.GET_LOGIN_TOKEN:
                    _doGetLoginToken();
                    break;

                case ProcessToCSharpTag.GET_USER_INFO:
                    _doGetUserInfo();
                    break;
                case ProcessToCSharpTag.LIVE_STATE:
                    _doLiveState(data.vData.ToArray());
                    break;
                case ProcessToCSharpTag.REG_CHANNEL_MSG:
                    _doRegChannelMsg(data.vData.ToArray());
                    break;
                case ProcessToCSharpTag.GET_TOKEN:
                    _doGetToken(data.vData.ToArray());
                    break;
                default:
                    break;
            }
            return;
        }
        /// <summary>
        /// Because this is async void, control returns to DataEventHandle at the first await, so
        /// the HTTP reply is sent later from the continuation.
        /// </summary>
        async void TransmissionDataHandle(PipeProtocol protocol)
        {
            // With no viewer model there is nothing to relay through, so the request is dropped
            // and no reply is sent.
            if (SubLayout.LiveLayout.viwerModel == null)
            {
                return;
            }

            TafReq data = new TafReq();
            try
            {
                Wup.Jce.JceInputStream _jis = new Wup.Jce.JceInputStream(protocol.vData.ToArray());
                data.ReadFrom(_jis);
            }
            catch (Exception e)
            {
                LOG.FATAL("解包异常：{0}", e.Message);
                return;
            }

            LOG.LOGINFO("透传请求。iReqId={0},sFuncName={1}", data.iReqId, data.sFuncName);

            // WS mode only hands the inner bytes to the network layer and sends no reply from
            // here. HTTP mode awaits the response and copies iReqId, iReqMode and sFuncName into
            // the TafRsp, so the receiver can match the reply to its request.
            switch ((ReqModeTag)data.iReqMode) 
            {
                case ReqModeTag.ReqMode_WS:
                    SubLayout.LiveLayout.viwerModel.PresenterNet.ReqDataAsyncWs(data.vData.ToArray());
                    break;
                case ReqModeTag.ReqMode_Http:
                    {
                        TafRsp res = new TafRsp();
                        res.iReqId = data.iReqId;
                        res.iReqMode = data.iReqMode;
                        res.sFuncName = data.sFuncName;
                        var d = await SubLayout.LiveLayout.viwerModel.PresenterNet.ReqDataSyncHttp(data.vData.ToArray());
                        // A null HTTP result is logged and no TafRsp is sent for that request.
                        if (d == null)
                        {
                            LOG.ERROR(" HTTP请求，未返回结果。iReqId={0},sFuncName={1}", data.iReqId, data.sFuncName);
                            break;
                        }
                        res.vData = d.ToList();
                        LOG.LOGINFO(" HTTP 请求，结果返回，转主播端。iReqId={0},sFuncName={1}", data.iReqId, data.sFuncName); 
                        DravaTor.ModuleCommunication.Instance.pipeAndProcess?.sendServerBack<TafRsp>(
                                                                res, PipeProtocolTag.PipeProtocol_TafRsp);
                    }
                    break;
                default:
                    break;
            }
            return;
        }
        /// <summary>
        /// Forwards a window message code tagged WINDOW_MESSAGE; sendProcessToCPlus leaves this tag
        /// out of its info log.
        /// </summary>
        public void WindowMessageHandle(object obj1, int obj2)
        {
            WindowMessage n = new WindowMessage();
            n.msg = obj2;
            DravaTor.ModuleCommunication.Instance.pipeAndProcess?.sendProcessToCPlus<WindowMessage>(
                    n, ProcessToCPlusTag.WINDOW_MESSAGE);
        }

        private void _doGetViwerWinHandle()
        {
            windownHandle n = new windownHandle();
            // The handle comes from the pipe's start parameters, not from this class's HWnd
            // property, and is narrowed to int for the reply.
            n.hWnd = (int)DravaTor.ModuleCommunication.Instance.pipeAndProcess.ModuleParam.hWnd;
            DravaTor.ModuleCommunication.Instance.pipeAndProcess?.sendProcessToCPlus<windownHandle>(
                    n, ProcessToCPlusTag.VIWER_WIN_HANDLE);
        }

        /// <summary>
        /// Awaits the one-time login code from the view model before replying, so the reply is sent
        /// after this method has already returned to its caller.
        /// </summary>
        private async void _doGetLoginToken()
        {
            string strToken = await AnchorViewModel.GetLoginOtp();
            ModuleInterface.loginToken n = new ModuleInterface.loginToken();
            n.token = strToken;
            DravaTor.ModuleCommunication.Instance.pipeAndProcess?.sendProcessToCPlus<loginToken>(
                    n, ProcessToCPlusTag.LOGIN_TOKEN);
        }

        /// <summary>
        /// Public entry point that lets other code push the current user info without a request
        /// from the other process.
        /// </summary>
        public void sendUserInfo()
        {
            _doGetUserInfo();
        }

        private void _doGetUserInfo()
        {
            // When the viewer model is absent nothing is sent, so the requester gets no reply.
            if (SubLayout.LiveLayout.viwerModel != null)
            {
                userInfo n = new ModuleInterface.userInfo();
                n.uid = SubLayout.LiveLayout.viwerModel.UserId.lUid;
                n.sNick = SubLayout.LiveLayout.viwerModel.sNick;
                LOG.LOGINFO("获取用户信息 uid={0},sNick={1}", n.uid, n.sNick);
                DravaTor.ModuleCommunication.Instance.pipeAndProcess?.sendProcessToCPlus<ModuleInterface.userInfo>(
                        n, ProcessToCPlusTag.USER_INFO);
            }
        }

        /// <summary>
        /// Decodes a LiveState and copies its flag into the viewer model's bLiving and preview
        /// state, then logs the flag whether or not a viewer model exists.
        /// </summary>
        private void _doLiveState(byte[] data)
        {
            ModuleInterface.LiveState state = new ModuleInterface.LiveState();
            try
            {
                Wup.Jce.JceInputStream _jis = new Wup.Jce.JceInputStream(data);
                state.ReadFrom(_jis);
            }
            catch (Exception e)
            {
                LOG.FATAL("解包异常：{0}", e.Message);
            }

            if (SubLayout.LiveLayout.viwerModel != null)
            {
                SubLayout.LiveLayout.viwerModel.bLiving = state.state;
                SubLayout.LiveLayout.viwerModel.ChangePreviewState(state.state);
            }
            LOG.LOGINFO("开播状态： {0}", state.state);
        }

        /// <summary>
        /// Registration is chosen from the decoded message. iRegState 0 deregisters. A non-zero
        /// iRegState with a non-zero lTid registers with lTid, lSid and the current uid. For
        /// example, iRegState=1 with lTid=0 matches neither branch and nothing happens.
        /// </summary>
        private void _doRegChannelMsg(byte[] data)
        {
            if (SubLayout.LiveLayout.viwerModel == null)
            {
                LOG.ERROR(" viwerModel is null");
                return;
            }

            ModuleInterface.RegChannelMsg msg = new ModuleInterface.RegChannelMsg();
            try
            {
                Wup.Jce.JceInputStream _jis = new Wup.Jce.JceInputStream(data);
                msg.ReadFrom(_jis);
            }
            catch (Exception e)
            {
                LOG.FATAL("解包异常：{0}", e.Message);
            }

            LOG.LOGINFO("注册频道消息：lTid={0},lSid={1},iRegState={2}", msg.lTid, msg.lSid, msg.iRegState);

            if (msg.iRegState == 0)
            {
                // The network call runs on the thread pool, off the pipe callback. lTid and lSid
                // are stored on the model before it, and the task is not awaited here.
                Task.Run(async () =>
                {
                    SubLayout.LiveLayout.viwerModel.lTid = msg.lTid;
                    SubLayout.LiveLayout.viwerModel.lSid = msg.lSid;
                    await SubLayout.LiveLayout.viwerModel.PresenterNet.Deregister();
                });
            }
            else if (msg.lTid != 0)
            {
                Task.Run(async () =>
                {
                    SubLayout.LiveLayout.viwerModel.lTid = msg.lTid;
                    SubLayout.LiveLayout.viwerModel.lSid = msg.lSid;
                    await SubLayout.LiveLayout.viwerModel.PresenterNet.Register(msg.lTid, msg.lSid, SubLayout.LiveLayout.viwerModel.UserId.lUid);
                });
            }
        }
        /// <summary>
        /// tokenType 0 fetches the login one-time code and 1 fetches the web token. Any other type
        /// still gets a reply, with an empty token. For example, tokenType=2 sends
        /// Token{tokenType=2, token=""}. Decode and fetch errors are logged as fatal and no reply
        /// is sent.
        /// </summary>
        async void _doGetToken(byte[] data)
        {
            GetToken getToken = new GetToken();
            try
            {
                Wup.Jce.JceInputStream _jis = new Wup.Jce.JceInputStream(data);
                getToken.ReadFrom(_jis);
                string token = "";
                switch (getToken.tokenType)
                {
                    case 0:
                        token = await AnchorViewModel.GetLoginOtp();
                        break;
                    case 1:
                        token = await AnchorViewModel.GetLoginWebToken();
                        break;
                    default:
                        break;
                }
                Token token1 = new Token();
                token1.tokenType = getToken.tokenType;
                token1.token = token;
                DravaTor.ModuleCommunication.Instance.pipeAndProcess?.sendProcessToCPlus<Token>(
                token1, ProcessToCPlusTag.TOKEN);
            }
            catch (Exception e)
            {
                LOG.FATAL("解包异常：{0}", e.Message);
            }
        }
    }
    #endregion
}
