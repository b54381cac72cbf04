/*
 * Main window of the presenter client: it shows the QR sign-in page, lets the host pick a capture
 * mode (monitor, window or mobile projection), and, after a sign-in, runs the start-broadcast
 * sequence. That sequence starts a capture process and talks to it over a named pipe through
 * ipcService. Every message in either direction is a Jce-encoded IPCCommand with a 4-byte length
 * prefix. Websocket notices are re-encoded and pushed to the process, and its requests are
 * answered from worker tasks. The flags bIsLiving, LiveSuccess and NotifyStopLive, plus the two
 * semaphores, are shared between the login flow, the pipe receive handler and _endliveDelegate.
 * Ending a session is always routed through Endlive onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;
using VelraNor;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using Wup.Jce;
using PresenterModel.ViewModel;
using System.Reflection;
using PresenterModel.Model;
using System.Collections.ObjectModel;
using TelriTia.moduleCom;
using PresenterModel.PopupWnd;
using System.Web.Script.Serialization;
using PresenterModel.ZenterixIPC;
using HUYAIPCProtocol;
using System.Diagnostics;
using ElvoNia;
using WpfNetService;
using MelleNo;

namespace PresenterModel
{
    /// <summary>
    /// PresenterWindow.xaml 的交互逻辑
    /// </summary>

    public partial class PresenterWindow : Window
    {
        /// <summary>
        /// Named-pipe channel to the capture process; Init is called with a fresh pipe name for
        /// each broadcast attempt before the process is started.
        /// </summary>
        ZenterixIPC.IPCService ipcService = new IPCService();
        /// <summary>
        /// Released when the capture process reports kSecPackTypeConnectSuccess; the login flow
        /// waits on it up to 10 seconds after starting the process. Max count 1, so a second
        /// Release before a wait throws, which OnIPCEventRecv swallows.
        /// </summary>
        Semaphore ipcConnectedSemaphore = new Semaphore(0, 1);
        /// <summary>
        /// Released when the capture process reports kSecPackTypeLaunchResult; the login flow waits
        /// on it up to 10 seconds after sending BeginLive.
        /// </summary>
        Semaphore ipcLaunchSemaphore = new Semaphore(0, 1);
        DispatcherTimer beatTimer = new DispatcherTimer();
        DispatcherTimer webRefreshTimer = new DispatcherTimer();
        DispatcherTimer getVipBarTimer = new DispatcherTimer();
        /// <summary>
        /// In practice it fires once per success: OnLoadSuccess_Tick stops it on its first tick,
        /// after closing the loading control and hiding the window.
        /// </summary>
        DispatcherTimer loadingSuccessTimer = new DispatcherTimer();
        /// <summary>
        /// Bound as the DataContext. It holds the chosen live mode and the selections for monitor,
        /// window and sound option. The mode buttons set 1 for monitors, 2 for windows and 3 for
        /// mobile projection.
        /// </summary>
        private ViewModel.PresenterViewModel vm = new ViewModel.PresenterViewModel();
        /// <summary>
        /// Created once and reused. _endliveDelegate shows it after a session ends, the final block
        /// of the login flow hides it, and ExitBtn_Click closes it.
        /// </summary>
        private LiveOverWindow OverWindow = new LiveOverWindow();
        private AboutWindow AboutWindow = new AboutWindow();
        /// <summary>
        /// Supplies the hover delay for the login animation. It is started only when idle, so
        /// repeated enter events do not restart the count.
        /// </summary>
        private DispatcherTimer loginAnimaTimer = new DispatcherTimer();
        /// <summary>
        /// Set on enter and cleared on leave, then checked when the delay expires. A pointer that
        /// has already left therefore opens no animation.
        /// </summary>
        private bool loginMouseEnter;
        /// <summary>
        /// True from a confirmed launch until _endliveDelegate runs. It decides whether end-live
        /// notices are honoured, whether a pipe drop ends the session, and whether ending shows the
        /// summary window.
        /// </summary>
        private bool bIsLiving = false;
        /// <summary>
        /// Cleared after the first visibility change, so that only later shows reload the QR page.
        /// </summary>
        private bool bFirstStart = true;
        /// <summary>
        /// Written from the IPC receive thread and read on the login flow after the launch wait,
        /// hence volatile. Reset to true at the start of each login attempt.
        /// </summary>
        private volatile bool LiveSuccess = true;
        /// <summary>
        /// Set equal to LiveSuccess when the launch result arrives. When not living and this is
        /// false, _endliveDelegate still sends an end-live request, so a failed launch closes the
        /// session started on the server.
        /// </summary>
        private volatile bool NotifyStopLive = true;
        /// <summary>
        /// Non-null only while the hover animation window is open. Mouse-leave closes it and sets
        /// it back to null.
        /// </summary>
        private VelraNor.Views.QRLoginAnimaWnd LoginAnimaWindow = null;
        /// <summary>
        /// Cached after the first successful fetch; later broadcasts resend the cached list instead
        /// of requesting it again.
        /// </summary>
        private ZENTERIX.GetPropsListRsp propRsp;

        /// <summary>
        /// Shortcut to the shared LoginServer.Server instance. Its login events drive the whole
        /// broadcast flow.
        /// </summary>
        private LoginServer loginSever
        {
            get { return LoginServer.Server; }
        }

        public PresenterWindow()
        {
            // Must run before anything else, so that qrWeb, the combo boxes and LoadingCtrl exist
            // before the handlers below use them.
            InitializeComponent();
            this.DataContext = vm;
            // A successful sign-in runs the full start sequence. A failed one only shows the
            // failure text in a message box.
            loginSever.EventLoginSuccess += PresenterWindow_EventLoginSuccess;
            loginSever.EventLoginFailed += PresenterWindow_EventLoginFailed;
            //IPC 
            ipcService.EventConnected += OnIPCEventConnected;
            // A dropped pipe is handled as a possible end of the broadcast. Incoming packets go
            // through OnIPCEventRecv.
            ipcService.EventDisconnected += OnIPCEventDisconnected;
            ipcService.EventRecv += OnIPCEventRecv;
            // Each websocket notice below is re-encoded and forwarded to the capture process over
            // the pipe. Only the end-live notice also changes local state.
            WebSocketService.Instance().EventTalk += PresenterWindow_EventTalk;
            WebSocketService.Instance().EventPropNotice += PresenterWindow_EventPropNotice;
            WebSocketService.Instance().EventVipBar += PresenterWindow_EventVipBar;
            WebSocketService.Instance().EventNobleNotice += PresenterWindow_EventNobleNotice;
            WebSocketService.Instance().EventLiveEnd += PresenterWindow_EventEndLive;
            // The heartbeat and VIP-bar timers are started only after a launch succeeds and are
            // stopped in _endliveDelegate.
            beatTimer.Interval = TimeSpan.FromSeconds(20);
            beatTimer.Tick += OnHeartBeat;
            // Refreshes the QR code every 60 seconds for the whole life of the window, including
            // while live.
            webRefreshTimer.Interval = TimeSpan.FromSeconds(60);
            webRefreshTimer.Tick += OnWebRefresh;
            webRefreshTimer.Start();
            // The pointer must stay 800 ms over the QR page before the login animation opens.
            loginAnimaTimer.Interval = TimeSpan.FromMilliseconds(800);
            loginAnimaTimer.Tick += OnLoginAnimTimeOut;
            // Ten-second poll of the VIP bar list. It runs only between a confirmed launch and the
            // end of the session.
            getVipBarTimer.Interval = TimeSpan.FromSeconds(10);
            getVipBarTimer.Tick += OnGetVipBar;
            loadingSuccessTimer.Interval = TimeSpan.FromSeconds(1);
            loadingSuccessTimer.Tick += OnLoadSuccess_Tick;
            // Fills the monitor list up front because full-screen mode is the one whose handler is
            // not clicked first; the other lists are built on demand.
            GetMonitorInfoListAsync();

            // QR page hover events drive the delayed login animation. The page raises them with a
            // plain object argument.
            qrWeb.EventMouseEnter += PresenterWindow_EventMouseEnter;
            qrWeb.EventMouseLeave += PresenterWindow_EventMouseLeave;
        }

        /// <summary>
        /// Requests the gift list once (first call only), then forwards the cached response to the
        /// capture process. If the request returns null nothing is sent and the next call retries.
        /// </summary>
        private async Task GetPropListAsync()
        {
            // The request runs on a worker thread and writes propRsp there. The await below makes
            // that write visible before propRsp is read again.
            if (propRsp == null)
            {
                await Task.Run(async () =>
                {
                    ZENTERIX.GetPropsListReq req = new ZENTERIX.GetPropsListReq();
                    req.tUserId = WebSocketService.Instance().UserId;
                    // The request is built from the shared UserId. The method name, flag and
                    // server name are passed to ReqDataAsync as they stand.
                    var rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetPropsListReq, ZENTERIX.GetPropsListRsp>(req, "getPropsList", true, "PropsUIServer");
                    if (rsp != null)
                    {
                        this.propRsp = rsp;
                    }
                });
            }

            // Checked again because the fetch above may have left propRsp null.
            if (propRsp!=null)
            {
                await _SendData(propRsp, IPCSecPackType.kSecPackTypeGetPropsList);
            }
        }

        //龙珠礼物列表滚动
        private void OnGetVipBar(object sender, EventArgs e)
        {
            // Runs off the UI thread every 10 seconds while live. Requests the first 50 entries
            // (iStart 0, iCount 50) for the host's channel and forwards them over IPC; a null
            // response sends nothing.
            Task.Run(async () =>
            {
                //龙珠礼物
                ZENTERIX.VipListReq reqVip = new ZENTERIX.VipListReq();
                reqVip.iCount = 50;
                reqVip.iStart = 0;
                // The channel ids come from the presenter auth response filled during the login
                // flow. The timer that calls this starts only after that flow has succeeded.
                reqVip.lSid = NetFunc.Instance().PersenterAuthRsp.lSid;
                reqVip.lTid = NetFunc.Instance().PersenterAuthRsp.lTid;
                reqVip.tUserId = WebSocketService.Instance().UserId;
                // Each tick fetches afresh and nothing is cached, unlike the gift list in
                // GetPropListAsync.
                var rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.VipListReq, ZENTERIX.VipBarListRsp>(reqVip, "getVipBarList", false, "liveui");
                if (rsp != null)
                {
                    await _SendData(rsp, IPCSecPackType.kSecPackTypeVipBarList);
                }
            });
        }
        private void PresenterWindow_EventMouseEnter(object sender, object e)
        {
            loginMouseEnter = true;
            // IsEnabled is checked so that moving in and out quickly does not stack timer starts.
            if (!loginAnimaTimer.IsEnabled)
            {
                loginAnimaTimer.Start();
            }
        }

        private void PresenterWindow_EventMouseLeave(object sender, object e)
        {
            // A pending delay is cancelled and any open animation is closed at once, so the
            // animation never outlives the hover.
            loginMouseEnter = false;
            if (loginAnimaTimer.IsEnabled)
            {
                loginAnimaTimer.Stop();
            }
            if (LoginAnimaWindow != null)
            {
                LoginAnimaWindow.Close();
                LoginAnimaWindow = null;
            }
        }

        private void OnLoginAnimTimeOut(object sender, EventArgs e)
        {
            // Stopped on the first tick, so each hover gives at most one attempt to open the
            // animation.
            loginAnimaTimer.Stop();
            // Shows the animation only if the pointer is still over the QR area after the 800 ms
            // delay, and never opens a second one.
            if (loginMouseEnter && LoginAnimaWindow == null)
            {
                LoginAnimaWindow = new VelraNor.Views.QRLoginAnimaWnd();
                LoginAnimaWindow.Owner = this;
                // Manual placement so that the Top value set next takes effect. StartMovie
                // receives this window's left edge and width.
                LoginAnimaWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                LoginAnimaWindow.Top = this.Top;
                LoginAnimaWindow.StartMovie(this.Left, this.Width);
            }
        }

        private async void PresenterWindow_EventEndLive(object sender, object e)
        {
            var rsp = e as ZENTERIX.EndLiveNotice;
            // Only the notice for this host's own uid ends the broadcast, and only while bIsLiving
            // is true. A notice that is not an EndLiveNotice leaves rsp null and throws here.
            if (rsp.lPresenterUid == LoginServer.Server.lUid && bIsLiving)
            {
                // The first Endlive call clears bIsLiving, so the second Endlive below takes the
                // not-living branch and only restarts the window state.
                Application.Current.Dispatcher.Invoke(new EndLiveDelegate(Endlive), DispatcherPriority.Normal);
                // The same notice is also passed to the capture process as kSecPackTypeEndLive,
                // between the two Endlive calls.
                await _SendData(rsp, IPCSecPackType.kSecPackTypeEndLive);
                Endlive();
            }
        }

        private void PresenterWindow_EventNobleNotice(object sender, object e)
        {
            var ntc = e as ZENTERIX.NobleNotice;
            // Forwards only notices whose channel (lTid) and sub-channel (lSid) match the host's
            // own room.
            if (ntc != null && ntc.tNobleInfo != null && ntc.tNobleInfo.lTid == NetFunc.Instance().PersenterAuthRsp.lTid && ntc.tNobleInfo.lSid == NetFunc.Instance().PersenterAuthRsp.lSid)
            {
                // Framing: the notice is Jce-encoded into IPCCommand.vData, the command itself is
                // encoded, and a 4-byte length goes in front. OnIPCEventRecv strips the same
                // prefix on the way in.
                JceOutputStream OutputStream = new JceOutputStream();
                ntc.WriteTo(OutputStream);
                HUYAIPCProtocol.IPCCommand data = new HUYAIPCProtocol.IPCCommand();
                data.iCmdType = (int)IPCCommandType.IPCCmd_ToLaunch;
                data.iSecPackType = (int)IPCSecPackType.kSecPackTypeNobleNotice;
                data.vData = new System.Collections.Generic.List<byte>(OutputStream.toByteArray());
                JceOutputStream OutputStreamCommand = new JceOutputStream();
                data.WriteTo(OutputStreamCommand);
                //数据发送
                int iSize = 4 + OutputStreamCommand.toByteArray().Length;
                byte[] send = new byte[iSize];
                BitConverter.GetBytes(iSize).CopyTo(send, 0);
                OutputStreamCommand.toByteArray().CopyTo(send, 4);
                // The send result is not checked here, unlike in _SendData, which returns it.
                ipcService?.SendData(send);
            }
        }


        private void PresenterWindow_EventVipBar(object sender, object e)
        {
            // Pushed VIP bar lists use the same pack type as the OnGetVipBar poll, so the capture
            // process receives both in the same form.
            var rsp = e as ZENTERIX.VipBarListRsp;
            // Any other object passed as e is dropped without a send.
            if (rsp != null)
            {
                JceOutputStream OutputStream = new JceOutputStream();
                rsp.WriteTo(OutputStream);
                HUYAIPCProtocol.IPCCommand data = new HUYAIPCProtocol.IPCCommand();
                data.iCmdType = (int)IPCCommandType.IPCCmd_ToLaunch;
                data.iSecPackType = (int)IPCSecPackType.kSecPackTypeVipBarList;
                data.vData = new System.Collections.Generic.List<byte>(OutputStream.toByteArray());
                JceOutputStream OutputStreamCommand = new JceOutputStream();
                data.WriteTo(OutputStreamCommand);
                //数据发送
                int iSize = 4 + OutputStreamCommand.toByteArray().Length;
                byte[] send = new byte[iSize];
                BitConverter.GetBytes(iSize).CopyTo(send, 0);
                OutputStreamCommand.toByteArray().CopyTo(send, 4);
                ipcService?.SendData(send);
            }
        }


        private void PresenterWindow_EventPropNotice(object sender, object e)
        {
            // Gift broadcast packets are forwarded as kSecPackTypePropNotice with the same
            // length-prefixed framing. Unlike noble notices, they get no room check here.
            var rsp = e as ZENTERIX.SendItemSubBroadcastPacket;
            if (rsp != null)
            {
                JceOutputStream OutputStream = new JceOutputStream();
                rsp.WriteTo(OutputStream);
                HUYAIPCProtocol.IPCCommand data = new HUYAIPCProtocol.IPCCommand();
                data.iCmdType = (int)IPCCommandType.IPCCmd_ToLaunch;
                data.iSecPackType = (int)IPCSecPackType.kSecPackTypePropNotice;
                data.vData = new System.Collections.Generic.List<byte>(OutputStream.toByteArray());
                JceOutputStream OutputStreamCommand = new JceOutputStream();
                data.WriteTo(OutputStreamCommand);
                //数据发送
                int iSize = 4 + OutputStreamCommand.toByteArray().Length;
                byte[] send = new byte[iSize];
                BitConverter.GetBytes(iSize).CopyTo(send, 0);
                OutputStreamCommand.toByteArray().CopyTo(send, 4);
                ipcService?.SendData(send);
            }
        }

        private void PresenterWindow_EventTalk(object sender, object e)
        {
            // Chat messages are forwarded as kSecPackTypeTalk. Any argument that is not a
            // MessageNotice is ignored.
            var rsp = e as ZENTERIX.MessageNotice;
            if (rsp != null)
            {
                JceOutputStream OutputStream = new JceOutputStream();
                rsp.WriteTo(OutputStream);
                HUYAIPCProtocol.IPCCommand data = new HUYAIPCProtocol.IPCCommand();
                data.iCmdType = (int)IPCCommandType.IPCCmd_ToLaunch;
                data.iSecPackType = (int)IPCSecPackType.kSecPackTypeTalk;
                data.vData = new System.Collections.Generic.List<byte>(OutputStream.toByteArray());
                JceOutputStream OutputStreamCommand = new JceOutputStream();
                data.WriteTo(OutputStreamCommand);
                //数据发送
                int iSize = 4 + OutputStreamCommand.toByteArray().Length;
                byte[] send = new byte[iSize];
                BitConverter.GetBytes(iSize).CopyTo(send, 0);
                OutputStreamCommand.toByteArray().CopyTo(send, 4);
                ipcService?.SendData(send);
            }
        }

        private void OnWebRefresh(object sender, EventArgs e)
        {
            // A failure while reloading the QR page is swallowed, so the timer keeps firing every
            // 60 seconds.
            try
            {
                qrWeb.QcRefresh();
            }
            catch
            {

            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws unless the left button is held, so the button state is checked
            // first.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void PresenterWindow_EventLoginFailed(object sender, object e)
        {
            // The handler may run off the UI thread, so the box is raised through the dispatcher
            // with e's string form as its text.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
            {
                ZalroVik.LibMessageBox.Show(e.ToString(), false, "我知道了");
            }));
        }

        /// <summary>
        /// Full start-broadcast sequence after sign-in. The steps run in order, and any failure
        /// sets LiveSuccess false and a message: rights, mode compatibility, profile and freeze
        /// state, ticket, begin-live, push code, process start, launch result. The final block on
        /// the UI thread reports the outcome; an empty message hides the window instead of showing
        /// a box.
        /// </summary>
        private async void PresenterWindow_EventLoginSuccess(object sender, object e)
        {
            // CheckBeginInvokeOnUI runs at once on the UI thread and queues the action otherwise.
            // It is not awaited, so the network steps below may start before the loading animation
            // appears.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
            {
                // Boxes left from an earlier attempt are closed, so results of successive attempts
                // do not stack.
                foreach (ZalroVik.LibMessageBox box in Application.Current.Windows.OfType<ZalroVik.LibMessageBox>().ToList()) box.Close();

                if (LoadingCtrl != null)
                {
                    LoadingCtrl.StarLoadingAnimation();
                    try
                    {
                        // Only the z-order of the loading popup's own window changes, since
                        // SWP_NOSIZE and SWP_NOMOVE keep its size and place. If the popup has no
                        // presentation source yet, the cast or call throws and is ignored.
                        User32Function.SetWindowPos(((HwndSource)PresentationSource.FromVisual(LoadingCtrl)).Handle, -2, 0, 0, 0, 0, User32Function.SWP_NOSIZE | User32Function.SWP_NOMOVE);
                    }
                    catch (Exception)
                    {
                    }
                }
            }));

            // Stays empty on success and when the capture process itself reports a failed launch.
            // The final block hides the window for an empty text instead of showing a box.
            string sMsgText = "";

            // Both flags start each attempt as true. The checks below only ever clear them, and
            // the launch result handler may clear them as well.
            LiveSuccess = true;
            NotifyStopLive = true;
            // Semaphores are replaced for each attempt so a release left over from a previous
            // session cannot satisfy this attempt's waits.
            if (ipcConnectedSemaphore != null)
            {
                ipcConnectedSemaphore.Close();
                ipcConnectedSemaphore.Dispose();
            }
            ipcConnectedSemaphore = new Semaphore(0, 1);
            if (ipcLaunchSemaphore != null)
            {
                ipcLaunchSemaphore.Close();
                ipcLaunchSemaphore.Dispose();
            }
            ipcLaunchSemaphore = new Semaphore(0, 1);
            //1 结束上个
            Endlive();

            // Only the interactive-host sign-in, a code scanned on this window's QR page, goes on
            // to start a broadcast; other sign-ins stop here with no result shown.
            if (qrWeb.ClientType.Length == 0)
            {
                return;
            }
            //2.检查主播权限
            bool bRetQC = await NetFunc.Instance().reqQcAuthAsync();
            // Every failure below only records LiveSuccess and a message. The nested else branches
            // skip all later steps, and the final UI block reports the outcome.
            if (!bRetQC)
            {
                LiveSuccess = false;
                sMsgText = "没有主播权限!";
            }
            //3 判断配置是否兼容 目前只有助手不支持投屏模式
            else if (vm.iUiLiveMode == 3 && (qrWeb.ClientType.Equals("adr_zs") || qrWeb.ClientType.Equals("ios_zs")))
            {
                LiveSuccess = false;
                sMsgText = "虎牙助手不支持投屏，请使用虎牙手游!";
                // In this failure case the selected mode is still sent to the server.
                await NetFunc.Instance().setLiveModeToServerAsync(vm.iUiLiveMode);
            }
            else
            {
                //5 请求主播信息
                await NetFunc.Instance().reqPresenterProfileAsync();
                // A null profile is treated the same as a frozen account.
                if (NetFunc.Instance().UserProfileRsp == null || NetFunc.Instance().UserProfileRsp.tUserProfile.tPresenterBase.iFreeze != 0)
                {
                    // No server session exists yet here, so no end-live request is made for this
                    // failure.
                    LiveSuccess = false;
                    sMsgText = "你的账号已被冻结!";

                }
                //6 请求票据
                else
                {
                    string ticket = await NetFunc.Instance().reqLiveTicket();
                    // An empty ticket stops the sequence. The ticket is needed again below to
                    // build the push code.
                    if (ticket.Length <= 0)
                    {
                        LiveSuccess = false;
                        sMsgText = "请求票据失败，请重试！";

                    }
                    else
                    {
                        // iResolutionY comes from the selected monitor. Otherwise it comes from
                        // the first screen, and 768 is used when no screen is reported.
                        if (vm != null && vm.SelectMonitor != null)
                        {
                            // The chosen monitor's height in pixels, cast to int.
                            NetFunc.Instance().iResolutionY = (int)vm.SelectMonitor.height;
                        }
                        else
                        {
                            int count = System.Windows.Forms.Screen.AllScreens.Length;
                            // Fallback used when there is no selected monitor. For a single
                            // 1920x1080 screen the value becomes 1080, and 768 stays only when no
                            // screen is listed.
                            NetFunc.Instance().iResolutionY = 768;
                            if (count > 0)
                            {
                                NetFunc.Instance().iResolutionY = System.Windows.Forms.Screen.AllScreens[0].Bounds.Height;
                            }
                        }

                        //7.请求开始直播
                        bool bRetBeginLive = await NetFunc.Instance().reqBeginLiveAsync();
                        if (!bRetBeginLive)
                        {
                            LiveSuccess = false;
                            // The text comes from the server request as it is. If it is empty, the
                            // final block hides the window and shows no message.
                            sMsgText = NetFunc.Instance().sLiveErrorMessage;
                        }
                        else
                        {
                            // Ids gathered for the push code: the live id and stream flags from
                            // BeginLive, the uid from the login server, and the channel and
                            // sub-channel from the auth response.
                            long lid = NetFunc.Instance().BeginLiveRsp.lLiveId;
                            long lUid = LoginServer.Server.lUid;
                            long lTid = NetFunc.Instance().PersenterAuthRsp.lTid;
                            long ltSid = NetFunc.Instance().PersenterAuthRsp.lSid;
                            int iRate = NetFunc.Instance().BeginLiveRsp.iIsMultiStream;
                            int iStreamType = NetFunc.Instance().BeginLiveRsp.iStreamType;
                            //8 计算推流地址
                            //直播启动成功，调整本地的启动产品
                            DoLaunchByUid(lUid);

                            // makeupFullVerifyCode combines the ticket and the ids. The trailing
                            // literal arguments are passed to it as they stand.
                            string sStreamPushCode = LiveStreamCode.makeupFullVerifyCode(ticket, lid, lUid, lTid, ltSid, iRate, iStreamType, 1, true, 10057);
                            if (sStreamPushCode.Length <= 0)
                            {
                                LiveSuccess = false;
                                sMsgText = "请求推流地址失败，请重试！";
                                // A server session now exists while bIsLiving is still false.
                                // Clearing NotifyStopLive makes _endliveDelegate send the end-live
                                // request anyway.
                                NotifyStopLive = false;
                                Endlive();
                            }
                            else
                            {
                                //清理直播进程
                                string pipeName = string.Format("zenterix_{0}_{1}", LoginServer.Server.lUid, DateTime.Now.Ticks.ToString());
                                // Init must precede starting the process, which receives the same
                                // name as its first command-line argument. Because the name holds
                                // the current tick count, every attempt gets a new pipe.
                                ipcService.Init(pipeName);

                                bool bStartLiveProcess = await Task.Run(() =>
                                {
                                    // The folder of this assembly is taken by cutting the location
                                    // path at its last backslash.
                                    string pathPresenter = Assembly.GetExecutingAssembly().Location;
                                    int last = pathPresenter.LastIndexOf('\\');
                                    // The capture executable is expected in a "presenter" folder
                                    // beside this assembly.
                                    Process.Start(pathPresenter.Substring(0, last) + "/presenter/presenterModule.exe", pipeName + " " + DateTime.Now.Ticks.ToString());
                                    // true means the 10-second wait for ConnectSuccess timed out,
                                    // i.e. the start failed.
                                    return !ipcConnectedSemaphore.WaitOne(TimeSpan.FromSeconds(10));
                                });
                                if (bStartLiveProcess)
                                {
                                    LiveSuccess = false;
                                    sMsgText = "启动直播进程有问题，请退出程序重试!";
                                    NotifyStopLive = false;
                                    Endlive();
                                }
                                else
                                {
                                    //设置直播模式
                                    HUYAIPCProtocol.LiveMode kMode = new HUYAIPCProtocol.LiveMode();
                                    // Mode 1, 2 or 3 as set by the mode buttons. Each mode reports
                                    // its own statistics event below.
                                    kMode.iType = vm.iUiLiveMode;
                                    if (vm.iUiLiveMode == 1)
                                    {
                                        MelreTiaService.Instance().ReportEventById("huyalive/anchor/fullscreencapture", "");
                                    }
                                    else if (vm.iUiLiveMode == 2)
                                    {
                                        MelreTiaService.Instance().ReportEventById("huyalive/anchor/windowcapture", "");
                                    }
                                    else if (vm.iUiLiveMode == 3)
                                    {
                                        MelreTiaService.Instance().ReportEventById("huyalive/anchor/mobilescreenprojection", "");
                                    }


                                    // Each selection that exists is copied into the command
                                    // whatever the mode, so a stale window handle can travel
                                    // alongside a monitor capture.
                                    if (vm.SelectMonitor != null)
                                    {
                                        kMode.iMonitor = (int)vm.SelectMonitor.index;
                                    }

                                    if (vm.SelectWindow != null)
                                    {
                                        // The window handle was stored as a long when the window
                                        // list was built.
                                        kMode.hWnd = vm.SelectWindow.HWnd;
                                    }

                                    if (vm.SelectVoice != null)
                                    {
                                        kMode.iMobileVice = vm.SelectVoice.Index;
                                    }

                                    //设置直播参数
                                    LiveParam kParam = new LiveParam();

                                    //设置推流地址
                                    LivePushStream kStream = new LivePushStream();
                                    // The push code built above goes with the upstream address and
                                    // the multi-stream flag from the BeginLive response.
                                    kStream.sStreamCode = sStreamPushCode;
                                    kStream.sStreamUrl = NetFunc.Instance().BeginLiveRsp.sUpStreamAddress;
                                    kStream.lMultiStreamFlag = NetFunc.Instance().BeginLiveRsp.lMultiStreamFlag;
                                    kStream.lPresenterUid = lUid;
                                    // YYID is read from the QR page and parsed as a long.
                                    kStream.lPresenterYYid = long.Parse(qrWeb.YYID);
                                    kStream.sPresenterNick = NetFunc.Instance().UserProfileRsp.tUserProfile.tPresenterBase.sPresenterName;


                                    //拼结构 发送给直播进程
                                    CmdBeginlive cmd = new CmdBeginlive();
                                    // Mode, an empty LiveParam and the stream info travel together
                                    // in one BeginLive command.
                                    cmd.liveMode = kMode;
                                    cmd.liveParam = kParam;
                                    cmd.StreamInfo = kStream;

                                    // BeginLive must be sent only after the connect handshake,
                                    // since the pipe has no peer before then.
                                    await _SendData(cmd, IPCSecPackType.kSecPackTypeBeginLive);

                                    // The wait blocks a worker thread, not the UI thread.
                                    // OnIPCEventRecv releases the semaphore when the launch result
                                    // arrives.
                                    bool bdoLiveTimeOut = await Task.Run(() =>
                                    {
                                        return !ipcLaunchSemaphore.WaitOne(TimeSpan.FromSeconds(10));
                                    });
                                    // LiveSuccess is read again here because the launch result
                                    // handler sets it from the capture process's iCode (0 =
                                    // success).
                                    if (bdoLiveTimeOut || !LiveSuccess)
                                    {
                                        // Covers both a timeout and a reported failure. The text
                                        // is cleared, so the window hides without a message box.
                                        LiveSuccess = false;
                                        sMsgText = "";
                                        NotifyStopLive = false;
                                        Endlive();
                                    }
                                    else
                                    {
                                        //监听的定时器 开始
                                        beatTimer.Start();
                                        //龙珠礼物列表滚动
                                        getVipBarTimer.Start();

                                        //设置为开始直播的状态
                                        bIsLiving = true;

                                        //9 WebSocket信息向直播进程广播
                                        //9.1 验证身份
                                        string sNewZenterixToken = await LoginServer.Server.GetOTP();
                                        // A fresh one-time token from the login server
                                        // authenticates the websocket before the channel
                                        // registration that follows.
                                        WebSocketService.Instance().VerifyZenterixToken(LoginServer.Server.lUid.ToString(), sNewZenterixToken);

                                        //9.2 注册频道
                                        await WpfNetService.WebSocketService.Instance().RegisterChannelAsync(NetFunc.Instance().PersenterAuthRsp.lTid, NetFunc.Instance().PersenterAuthRsp.lSid, lUid);
                                        //9.3 获取礼物列表
                                        await GetPropListAsync();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs on the UI thread after every path, including the early failures, so the loading
            // control and QR code are always reset.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(new Action(async () =>
            {
                // A summary window still open from an earlier session is hidden in both outcomes.
                if (OverWindow != null)
                {
                    OverWindow.Hide();
                }
                //直播没成功
                if (!LiveSuccess)
                {
                    if (LoadingCtrl != null)
                    {
                        // The loading control is closed before the QR page reloads, so the host
                        // can scan again.
                        LoadingCtrl.CloseCtrl();
                    }
                    qrWeb.QcRefresh();
                    MelreTiaService.Instance().ReportEventById("huyalive/anchor/livefail", "");
                    if (sMsgText.Length > 0)
                    {
                        ZalroVik.LibMessageBox.Show(sMsgText, false, "我知道了");
                    }
                    else
                    {
                        this.Hide();
                    }
                }
                else
                {
                    if (LoadingCtrl != null)
                    {
                        // The success view stays up until loadingSuccessTimer fires, then
                        // OnLoadSuccess_Tick closes it and hides the window.
                        LoadingCtrl.ShowSuccessView();
                    }
                    if (loadingSuccessTimer.IsEnabled)
                    {
                        loadingSuccessTimer.Stop();
                    }
                    // Restarted so that the success view stays for one second before the window
                    // hides.
                    loadingSuccessTimer.Start();
                    MelreTiaService.Instance().ReportEventById("huyalive/anchor/livesuccess", "");
                    //发送开启直播邮件
                    await PresenterModel.ViewModel.LiveOverViewModel.Instance().LiveOverViewModel_EventBeginLive(null, null);
                }
            }));
        }

        /// <summary>
        /// Looks up the guid stored for this uid in the base64 Jce settings blob. When none is
        /// found it asks the server for one and saves it, then launches with that guid. The try
        /// only covers starting the task; failures inside the task are not caught here.
        /// </summary>
        public void DoLaunchByUid(long lUid)
        {
            // Fire and forget: the login flow does not wait for this launch report and goes on
            // straight to the push code.
            try
            {
                Task.Run(async () =>
                {
                    string sGuid = "";
                    LocalProtocol.DoLaunch doLaunch = new LocalProtocol.DoLaunch();
                    // vDoLaunch holds a base64-encoded Jce DoLaunch list that pairs uids with
                    // guids. An empty setting means there are no pairs yet.
                    if (Properties.Settings.Default.vDoLaunch.Length > 0)
                    {
                        JceInputStream inputStream = new JceInputStream(Convert.FromBase64String(Properties.Settings.Default.vDoLaunch));
                        doLaunch.ReadFrom(inputStream);
                        // The first entry with a matching uid wins. Later duplicates are never
                        // read.
                        foreach (var item in doLaunch.vLaunch)
                        {
                            if (item.lUid == lUid)
                            {
                                sGuid = item.sGuid;
                                break;
                            }
                        }
                    }
                    // Only a missing guid triggers the extra launch call. The guid it yields is
                    // appended and the whole list is saved again.
                    if (sGuid.Length <= 0)
                    {
                        //如果某个UID的sGUID为空，请求一次guid
                        WebSocketService.Instance().UserId.sGuid = "";
                        await WebSocketService.Instance().DoLaunchAsync();
                        // Reads back the guid that DoLaunchAsync left on the shared UserId. It was
                        // blanked just before the call, so an unchanged value stays empty.
                        sGuid = WebSocketService.Instance().UserId.sGuid;
                        LocalProtocol.LaunchItem item = new LocalProtocol.LaunchItem();
                        item.sGuid = sGuid;
                        item.lUid = lUid;
                        // A setting with no entries can leave vLaunch null after decoding, so the
                        // list is created before the append.
                        if (doLaunch.vLaunch == null)
                        {
                            doLaunch.vLaunch = new System.Collections.Generic.List<LocalProtocol.LaunchItem>();
                        }
                        doLaunch.vLaunch.Add(item);
                        var outputStream = new JceOutputStream();
                        doLaunch.WriteTo(outputStream);
                        Properties.Settings.Default.vDoLaunch = Convert.ToBase64String(outputStream.toByteArray());
                        Properties.Settings.Default.Save();
                    }
                    // Every path ends with a launch report made under this uid's guid. That guid
                    // stays on the shared UserId for later requests.
                    WebSocketService.Instance().UserId.sGuid = sGuid;
                    await WebSocketService.Instance().DoLaunchAsync();

                });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Readiness is signalled by the kSecPackTypeConnectSuccess packet instead, so the
        /// pipe-level connect needs no action.
        /// </summary>
        private void OnIPCEventConnected(object sender, object e)
        {
        }

        /// <summary>
        /// A dropped pipe is the only signal when the capture process stops on its own, so the
        /// channel is deregistered and the window shown here.
        /// </summary>
        private async void OnIPCEventDisconnected(object sender, object e)
        {
            try
            {
                //直播正常停播接收不到ipc结束信号
                await WpfNetService.WebSocketService.Instance().DeregisterChannelAsync();
                // Only an active session is ended here. The channel is deregistered and the window
                // shown either way.
                if (bIsLiving)
                {
                    Endlive();
                }
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    this.Show();
                }));
            }
            catch
            {

            }
        }

        //刷新直播码
        private async Task<bool> _RefreshStreamCode(byte[] data)
        {
            // The new code is requested from the server each time the capture process asks to
            // reconnect.
            try
            {
                //读取参数
                string sStreamPushCode = await NetFunc.Instance().reqRefreshStreamCodeAsync();
                HUYAIPCProtocol.LivePushStream liveStreamCode = new LivePushStream();
                // The URL is left empty and only the code is replaced; the capture process keeps
                // its existing push address.
                liveStreamCode.lMultiStreamFlag = 1;
                liveStreamCode.sStreamUrl = "";
                liveStreamCode.sStreamCode = sStreamPushCode;
                // The code is sent back with kSecPackTypeRefreshStreamCode through the usual
                // framing.
                await _SendData(liveStreamCode, IPCSecPackType.kSecPackTypeRefreshStreamCode);
            }
            catch
            {

            }
            // Always reports true. Errors from the request or the send are swallowed.
            return true;

        }

        /// <summary>
        /// Serializes any Jce message through its WriteTo method, found by reflection, and wraps it
        /// in an IPCCommand with the 4-byte length-prefixed framing. Returns false for a null
        /// message, a type with no WriteTo, or any exception.
        /// </summary>
        private async Task<bool> _SendData<T>(T msg, IPCSecPackType secType, IPCCommandType firthType = IPCCommandType.IPCCmd_ToLaunch)
        {
            try
            {
                // Generic sender used by every request-style exchange. Only the event forwarders
                // above build their frames inline.
                var outputStream = new JceOutputStream();
                Type inType = typeof(T);
                // Throws (caught below) for a T without a public parameterless constructor.
                object transfer = Activator.CreateInstance<T>();
                if (transfer == null || msg == null)
                {
                    return false;
                }
                transfer = msg;
                // The method is looked up on the static type T, and more than one public WriteTo
                // makes GetMethod throw into the catch below.
                var method = inType.GetMethod("WriteTo");
                if (method == null)
                {
                    return false;
                }
                method.Invoke(transfer, new object[] { outputStream });
                HUYAIPCProtocol.IPCCommand data = new HUYAIPCProtocol.IPCCommand();
                // firthType defaults to IPCCmd_ToLaunch, the command type for outgoing data.
                // Packets this window acts on arrive as IPCCmd_ToPresenter.
                data.iCmdType = (int)firthType;
                data.iSecPackType = (int)secType;
                data.vData = new List<byte>(outputStream.toByteArray());
                JceOutputStream OutputStreamCommand = new JceOutputStream();
                data.WriteTo(OutputStreamCommand);
                //数据发送
                int iSize = 4 + OutputStreamCommand.toByteArray().Length;
                byte[] send = new byte[iSize];
                BitConverter.GetBytes(iSize).CopyTo(send, 0);
                OutputStreamCommand.toByteArray().CopyTo(send, 4);
                if (ipcService != null)
                {
                    // The pipe's own send result becomes this method's result.
                    return ipcService.SendData(send);
                }
                else
                {
                    return false;
                }

            }
            catch
            {

            }
            return false;
        }

        //获取游戏列表
        private async Task<bool> _GetGameNameInfo(byte[] data)
        {
            try
            {
                // The capture process's payload carries an sMd5 value, which is copied into the
                // server request.
                JceInputStream jceInput = new JceInputStream(data);
                HUYAIPCProtocol.CmdGetGameNameInfo reqData = new HUYAIPCProtocol.CmdGetGameNameInfo();
                reqData.ReadFrom(jceInput);
                //发送请求
                ZENTERIX.GetGameNameInfoReq RegisterReq = new ZENTERIX.GetGameNameInfoReq();
                //填充统一数据
                WebSocketService.FillReqData(RegisterReq);
                RegisterReq.sMd5 = reqData.sMd5;
                var rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.GetGameNameInfoReq, ZENTERIX.GetGameNameInfoRsp>(RegisterReq, "getLiveGameInfo", true, "liveui");
                // A null response makes _SendData return false, and that value is returned as is.
                // An exception instead yields true below.
                return await _SendData(rsp, IPCSecPackType.kSecPackTypeGetGameNameInfo);
            }
            catch
            {

            }
            return true;
        }

        //开播完成之后修改游戏名字
        private async Task<bool> _ChangeLiveInfo(byte[] data)
        {
            try
            {
                // The payload is decoded into the command the capture process sent. Its game ids
                // and description fill the server request.
                JceInputStream jceInput = new JceInputStream(data);
                HUYAIPCProtocol.CmdChangeLiveInfo reqData = new HUYAIPCProtocol.CmdChangeLiveInfo();
                reqData.ReadFrom(jceInput);
                //发送请求
                ZENTERIX.ChangeLiveInfoReq req = new ZENTERIX.ChangeLiveInfoReq();
                //填充统一数据
                WebSocketService.FillReqData(req);
                var id = req.tId;
                // Every change request fetches a new live ticket before sending.
                id.sToken = await NetFunc.Instance().reqLiveTicket();
                req.iGameId = reqData.iGameID;
                req.iNewGameId = reqData.iNewGameID;
                req.sLiveDesc = reqData.sLiveDesc;
                var rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.ChangeLiveInfoReq, ZENTERIX.ChangeLiveInfoRsp>(req, "changeLiveInfo", false, "liveui");
                // The server response is passed back under kSecPackTypeChangeLiveInfo. A null
                // response sends nothing and returns false.
                return await _SendData(rsp, IPCSecPackType.kSecPackTypeChangeLiveInfo);
            }
            catch
            {

            }
            return true;
        }


        /// <summary>
        /// Must run on the UI thread (see Endlive). While living it ends the session on the server,
        /// then shows the summary window. When not living and NotifyStopLive is false, it only
        /// sends end-live. It always stops the timers and shows this window. Topmost is set only
        /// for the duration.
        /// </summary>
        private async void _endliveDelegate()
        {
            Topmost = true;
            if (bIsLiving)
            {
                // Cleared before the first await, so a second call arriving during the awaits does
                // not end the session twice.
                bIsLiving = false;
                // The server request runs on a worker thread. The await resumes on the UI thread,
                // so the summary window below is touched there.
                await Task.Run(async () =>
                {
                    await NetFunc.Instance().reqEndLiveAsync(0);
                });
                // The summary data is prepared before the summary window is shown.
                await PresenterModel.ViewModel.LiveOverViewModel.Instance().LiveOverViewModel_EventEndLive(null, null);
                // Shown only when not already visible, so a second end reuses the open window.
                if (!OverWindow.IsVisible)
                {
                    OverWindow.Owner = this;
                    OverWindow.ShowActivated = true;
                    OverWindow.Show();
                }
            }
            else if (!NotifyStopLive)
            {
                await Task.Run(async () =>
                {
                    await NetFunc.Instance().reqEndLiveAsync(0);
                });
            }
            // Cleared again for the non-living paths, so bIsLiving is false after every call.
            bIsLiving = false;
            if (beatTimer.IsEnabled)
            {
                beatTimer.Stop();
            }
            if (getVipBarTimer.IsEnabled)
            {
                getVipBarTimer.Stop();
            }
            // The main window comes back in every case so the host can start again.
            this.Show();
            Topmost = false;
        }
        private delegate void EndLiveDelegate();
        /// <summary>
        /// Every end of a session goes through here, from the login flow, the pipe handlers and the
        /// end-live notice.
        /// </summary>
        private void Endlive()
        {
            // Synchronous Invoke, so callers on worker threads block until the handler reaches its
            // first await.
            System.Windows.Application.Current.Dispatcher.Invoke(new EndLiveDelegate(_endliveDelegate), DispatcherPriority.Normal);
        }

        //收到直播进程的数据
        private void OnIPCEventRecv(object sender, object e)
        {
            // Each packet is handled on its own, and any decoding error drops just that packet.
            try
            {
                // Drops the 4-byte length prefix added by the sender framing.
                var listdata = (e as byte[]).ToList();
                // e must be a byte array of at least 4 bytes. Anything else throws into the catch,
                // and the packet is ignored.
                listdata.RemoveRange(0, 4);

                JceInputStream jceInput = new JceInputStream(listdata.ToArray());
                HUYAIPCProtocol.IPCCommand cmd = new HUYAIPCProtocol.IPCCommand();
                cmd.ReadFrom(jceInput);
                // Only commands addressed to this side, IPCCmd_ToPresenter, are acted on. All
                // other command types are dropped.
                switch ((IPCCommandType)cmd.iCmdType)
                {
                    case IPCCommandType.IPCCmd_ToPresenter:
                        {
                            IPCSecPackType eSecPackType = (IPCSecPackType)cmd.iSecPackType;
                            switch (eSecPackType)
                            {
                                case IPCSecPackType.kSecPackTypeConnectSuccess:
                                    {
                                        // Releasing twice without a wait exceeds the maximum of 1
                                        // and throws into the outer catch.
                                        ipcConnectedSemaphore?.Release();
                                        break;
                                    }
                                case IPCSecPackType.kSecPackTypeLaunchResult:
                                    {
                                        // PresenterLaunch carries iCode, and any non-zero code
                                        // counts as a failed launch.
                                        JceInputStream inputData = new JceInputStream(cmd.vData.ToArray());
                                        HUYAIPCProtocol.PresenterLaunch rsp = new HUYAIPCProtocol.PresenterLaunch();
                                        rsp.ReadFrom(inputData);
                                        // Both flags are written before the release, so the login
                                        // flow, woken by the semaphore, reads the new values.
                                        this.LiveSuccess = rsp.iCode == 0 ? true : false;
                                        this.NotifyStopLive = this.LiveSuccess;
                                        ipcLaunchSemaphore?.Release();
                                        break;
                                    }
                                case IPCSecPackType.kSecPackTypeLaunchError:
                                    {
                                        //程序丧失意外崩溃
                                        Application.Current.Dispatcher.Invoke(new EndLiveDelegate(Endlive), DispatcherPriority.Normal);
                                        break;
                                    }
                                case IPCSecPackType.kSecPackTypeReconnect:
                                    {
                                        // Request-style packets are answered from worker tasks, so
                                        // this handler returns at once. Each answer goes back with
                                        // the same pack type.
                                        Task.Run(async () =>
                                        {
                                            await _RefreshStreamCode(cmd.vData.ToArray());
                                        });
                                    }
                                    break;
                                case IPCSecPackType.kSecPackTypeGetGameNameInfo:
                                    {
                                        Task.Run(async () =>
                                        {
                                            await _GetGameNameInfo(cmd.vData.ToArray());
                                        });
                                    }
                                    break;
                                case IPCSecPackType.kSecPackTypeChangeLiveInfo:
                                    {
                                        Task.Run(async () =>
                                        {
                                            await _ChangeLiveInfo(cmd.vData.ToArray());
                                        });
                                    }
                                    break;
                                case IPCSecPackType.kSecPackTypeLiveAttendeeByChannel:
                                    {
                                        Task.Run(async () =>
                                        {
                                            await _LiveAttendeeByChannel(cmd.vData.ToArray());
                                        });
                                    }
                                    break;
                                case IPCSecPackType.kSecPackTypeSettingInfo_v5:
                                    {
                                        JceInputStream jceInputSetting = new JceInputStream(cmd.vData.ToArray());
                                        HUYAIPCProtocol.SettingInfo pack = new HUYAIPCProtocol.SettingInfo();
                                        // The settings are decoded on the receiving thread. Only
                                        // the save to the server runs in the task.
                                        pack.ReadFrom(jceInputSetting);
                                        Task.Run(async () =>
                                        {
                                            await NetFunc.Instance().setUserSettingAsync(pack);
                                        });
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            catch
            {

            }
        }

        private async Task _LiveAttendeeByChannel(byte[] v)
        {
            try
            {
                ZENTERIX.LiveAttendeeByChannelReq req = new ZENTERIX.LiveAttendeeByChannelReq();
                WebSocketService.FillReqData(req);
                // Channel and sub-channel of the host's own room, taken from the auth response.
                req.lChannelId = NetFunc.Instance().PersenterAuthRsp.lTid;
                req.lSubChannelId = NetFunc.Instance().PersenterAuthRsp.lSid;
                var rsp = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.LiveAttendeeByChannelReq, ZENTERIX.LiveAttendeeByChannelRsp>(req, "getLiveAttendeeByChannelId", false, "liveui");
                // The attendee list is returned to the capture process. A null response sends
                // nothing.
                await _SendData(rsp, IPCSecPackType.kSecPackTypeLiveAttendeeByChannel);
            }
            catch { }
        }

        private async void OnHeartBeat(object sender, EventArgs e)
        {
            try
            {
                // Any failure is swallowed, so one failed heartbeat does not stop the 20-second
                // timer.
                await NetFunc.Instance().reqPresenterHeartBeatAsync();
            }
            catch
            {

            }
        }

        private void AboutBtn_Click(object sender, RoutedEventArgs e)
        {
            if (AboutWindow != null)
            {
                // Owned by this window so that it stays above it.
                AboutWindow.Owner = this;
                AboutWindow.ShowActivated = true;
                AboutWindow.Show();
            }
        }

        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// The auxiliary windows are closed before this one, so none remains open after exit.
        /// </summary>
        private void ExitBtn_Click(object sender, RoutedEventArgs e)
        {
            if (AboutWindow != null)
            {
                AboutWindow.Close();
            }

            if (OverWindow != null)
            {
                OverWindow.Close();
            }

            if (LoginAnimaWindow != null)
            {
                LoginAnimaWindow.Close();
            }

            this.Close();
        }

        private void FullLive_Clicked(object sender, RoutedEventArgs e)
        {
            // Clicking the active mode does nothing. Otherwise the mode changes and the monitor
            // list is rebuilt, which keeps the previous selection where it still matches.
            if (vm.iUiLiveMode == 1)
            {
                return;
            }

            vm.iUiLiveMode = 1;
            GetMonitorInfoListAsync();
        }

        private void WinLive_Clicked(object sender, RoutedEventArgs e)
        {
            if (vm.iUiLiveMode == 2)
            {
                return;
            }
            // Top-level windows are enumerated again on every switch into window mode.
            vm.iUiLiveMode = 2;
            GetWindowInfoListAsync();
        }

        private void Mobile_Clicked(object sender, RoutedEventArgs e)
        {
            if (vm.iUiLiveMode == 3)
            {
                return;
            }
            vm.iUiLiveMode = 3;
            // The two sound options are built only the first time and reused afterwards.
            if (vm.MobileInfoList == null || vm.MobileInfoList.Count == 0)
            {
                GetMobileVoiceOptionList();
            }
        }

        private async void GetMonitorInfoListAsync()
        {
            // Screens are enumerated on a worker thread, then the combo box is updated through the
            // dispatcher.
            if (vm == null) { return; }
            try
            {
                await Task.Run(() =>
                {
                    ObservableCollection<MoniterInfo> monitorlist = new ObservableCollection<MoniterInfo>();
                    var allmonitor = System.Windows.Forms.Screen.AllScreens.Length;
                    for (int i = 0; i < allmonitor; ++i)
                    {
                        monitorlist.Add(new MoniterInfo
                        {
                            index = i,
                            width = System.Windows.Forms.Screen.AllScreens[i].Bounds.Width,
                            height = System.Windows.Forms.Screen.AllScreens[i].Bounds.Height
                        });
                    }
                    // MonitorInfoList is replaced from the worker thread before the dispatcher
                    // update below.
                    vm.MonitorInfoList = monitorlist;
                });
                if (vm != null && vm.MonitorInfoList != null && vm.MonitorInfoList.Count != 0)
                {
                    // The values travel in an array because the delegate takes ref parameters. The
                    // new selection is read back from objs[2] after the Invoke.
                    object[] objs = { monitorCombox, vm.MonitorInfoList, vm.SelectMonitor };
                    Application.Current.Dispatcher.Invoke(new UpdateComboxListDataDelegate<MoniterInfo>(UpdateComboxListData), DispatcherPriority.Normal, objs);
                    vm.SelectMonitor = (MoniterInfo)objs[2];
                }
            }
            catch (Exception)
            {

            }
        }

        private async void GetWindowInfoListAsync()
        {
            if (vm == null) { return; }
            try
            {
                // Handles are taken on the UI thread so that the enumeration can skip this app's
                // own windows.
                IntPtr huyeHwnd = new WindowInteropHelper(this).Handle;
                IntPtr OverWindowHwnd = new WindowInteropHelper(OverWindow).Handle;
                await Task.Run(() =>
                {
                    ObservableCollection<WindowInfoModel> windowlist = new ObservableCollection<WindowInfoModel>();

                    // The callback returns true in every case, so all top-level windows are
                    // visited. It only filters out some of them.
                    User32Function.EnumWindows((hWnd, lParam) =>
                    {
                        //虎牙自己的窗口
                        if (hWnd == huyeHwnd || hWnd == OverWindowHwnd)
                        {
                            return true;
                        }
                        //未显示的窗口
                        if (User32Function.IsWindowVisible(hWnd) == 0)
                        {
                            return true;
                        }
                        StringBuilder builder = new StringBuilder(256);
                        // The 256-character buffer truncates longer titles to their first 255
                        // characters.
                        User32Function.GetWindowTextW(hWnd, builder, builder.Capacity);
                        String strTitle = builder.ToString();
                        //没有标题的窗口
                        if (strTitle.Length == 0)
                        {
                            return true;
                        }
                        // The handle becomes a long through its decimal string form.
                        windowlist.Add(
                                new WindowInfoModel
                                {
                                    HWnd = long.Parse(hWnd.ToString()),
                                    DisplayString = strTitle
                                });
                        return true;
                    }, 0);

                    // A list with no visible titled windows leaves the combo box unchanged,
                    // because of the Count check below.
                    vm.WindowInfoList = windowlist;
                });
                if (vm != null && vm.WindowInfoList != null && vm.WindowInfoList.Count != 0)
                {
                    object[] objs = { windowCombox, vm.WindowInfoList, vm.SelectWindow };
                    Application.Current.Dispatcher.Invoke(new UpdateComboxListDataDelegate<WindowInfoModel>(UpdateComboxListData), DispatcherPriority.Normal, objs);
                    vm.SelectWindow = (WindowInfoModel)objs[2];
                }
            }
            catch (Exception)
            {

            }
        }

        private void GetMobileVoiceOptionList()
        {
            // Index 0 and 1 become LiveMode.iMobileVice in the login flow.
            ObservableCollection<MobileInfoModel> mobilelist = new ObservableCollection<MobileInfoModel>();
            mobilelist.Add(
                  new MobileInfoModel
                  {
                      Index = 0,
                      DisplayString = "仅使用电脑声音"
                  });
            mobilelist.Add(
                  new MobileInfoModel
                  {
                      Index = 1,
                      DisplayString = "仅使用手机声音"
                  });
            vm.MobileInfoList = mobilelist;
            mobileCombox.ItemsSource = vm.MobileInfoList;
            if (vm.MobileInfoList != null && vm.MobileInfoList.Count > 0)
            {
                // Setting SelectedIndex to 0 raises mobileCombox_SelectionChanged, which stores
                // the first option in vm.SelectVoice.
                mobileCombox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Both parameters are ref so that Dispatcher.Invoke can return the new selection through
        /// its argument array.
        /// </summary>
        private delegate void UpdateComboxListDataDelegate<T>(ref ComboBox combox, ObservableCollection<T> data, ref T select);
        /// <summary>
        /// Keeps the previous selection when the list is rebuilt: an item is matched when all its
        /// public property values stringify equal to the old selection's. Index 0 is used when
        /// nothing matches, and default(T) when the list is empty. A property that is null on
        /// either item throws.
        /// </summary>
        private void UpdateComboxListData<T>(ref ComboBox combox, ObservableCollection<T> data, ref T select)
        {
            // Stays 0 when there is no previous selection, so the first item is chosen.
            int selectindex = 0;
            if (combox.SelectedItem != null && data != null && data.Count > 0)
            {
                Type t = typeof(T);
                T selectvalue = Activator.CreateInstance<T>();
                for (int i = 0; i < data.Count; ++i)
                {
                    bool bflag = true;
                    // Every public property takes part in the match, not only the one shown in the
                    // list.
                    var listNames = t.GetProperties();
                    for (int j = 0; j < listNames.Length; ++j)
                    {
                        // For example, an old selection {index 1, width 1920, height 1080} matches
                        // a rebuilt item with the same three values, even though that item is a
                        // new object.
                        string strv = listNames[j].GetValue(data[i]).ToString();
                        string strvalue = listNames[j].GetValue(combox.SelectedItem).ToString();
                        if (strv != strvalue)
                        {
                            bflag = false;
                            break;
                        }
                    }
                    if (bflag)
                    {
                        selectindex = i;
                        break;
                    }
                }
            }
            // Replacing ItemsSource can raise SelectionChanged, which also writes the view model's
            // selection before select is set below.
            combox.ItemsSource = data;
            if (data != null && data.Count > 0)
            {
                combox.SelectedIndex = selectindex;
                select = data[selectindex];
            }
            else
            {
                select = default(T);
            }
        }


        private void monitorCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection stores null, which the login flow treats as no monitor chosen.
            vm.SelectMonitor = (MoniterInfo)monitorCombox.SelectedItem;
        }

        private void windowCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null window selection means no handle is put into LiveMode.
            vm.SelectWindow = (WindowInfoModel)windowCombox.SelectedItem;
        }

        private void mobileCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            vm.SelectVoice = (MobileInfoModel)mobileCombox.SelectedItem;
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Skips the first show, because the QR page loads on its own then.
            if (bool.Parse(e.NewValue.ToString()) && !bFirstStart)
            {
                try
                {
                    // Any error while reloading is ignored, so showing the window never fails on
                    // it.
                    qrWeb.QcRefresh();
                }
                catch
                {

                }
            }
            bFirstStart = false;
        }

        private async void Window_Initialized(object sender, EventArgs e)
        {
            try
            {

                // The update check runs before any launch report.
                await UpdateViewModel.Instance().CheckUpdateAsync();
                // DoLaunch holds a single guid for the installation, apart from the per-uid list
                // in vDoLaunch. The first run asks the server for one and saves it.
                if (Properties.Settings.Default.DoLaunch.Length > 0)
                {
                    WpfNetService.WebSocketService.Instance().UserId.sGuid = Properties.Settings.Default.DoLaunch;
                }
                else
                {
                    // 拉起
                    await WebSocketService.Instance().DoLaunchAsync();
                    Properties.Settings.Default.DoLaunch = WpfNetService.WebSocketService.Instance().UserId.sGuid;
                    Properties.Settings.Default.Save();
                }
                //每次都要重新拉起
                await WebSocketService.Instance().DoLaunchAsync();
                // Called only so the statistics service instance is created here.
                MelreTiaService.Instance();
            }
            catch (Exception)
            {

            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's URI is opened with the shell's default handler. Marking the event handled
            // stops the hyperlink's own navigation.
            ProcessStartInfo psi = new ProcessStartInfo(e.Uri.AbsoluteUri);
            Process.Start(psi);
            e.Handled = true;
        }

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the display box toggles the drop-down of whichever combo box matches the
            // current mode.
            if (vm.iUiLiveMode == 1)
            {
                monitorCombox.IsDropDownOpen = !monitorCombox.IsDropDownOpen;
            }
            else if (vm.iUiLiveMode == 2)
            {
                windowCombox.IsDropDownOpen = !windowCombox.IsDropDownOpen;
            }
            else if (vm.iUiLiveMode == 3)
            {
                mobileCombox.IsDropDownOpen = !mobileCombox.IsDropDownOpen;
            }
        }

        private void MainWin_LocationChanged(object sender, EventArgs e)
        {
            // Only an open loading popup is repositioned while the window moves.
            if (LoadingCtrl != null && LoadingCtrl.IsOpen)
            {
                // Popup does not move with its owner window; the non-public UpdatePosition forces
                // it to follow.
                MethodInfo dynMethod = typeof(Popup).GetMethod("UpdatePosition",
                                                        BindingFlags.NonPublic |
                                                        BindingFlags.Instance);
                // Reflection is used because UpdatePosition is non-public. The lookup is repeated
                // on every move.
                dynMethod.Invoke(LoadingCtrl, null);
            }
        }

        private void OnLoadSuccess_Tick(object sender, EventArgs e)
        {
            if (LoadingCtrl != null)
            {
                LoadingCtrl.CloseCtrl();
            }
            // Hiding after success leaves the capture process working alone until the pipe drops
            // or the session ends.
            this.Hide();
            loadingSuccessTimer.Stop();
        }

        private void MainWin_Closed(object sender, EventArgs e)
        {
            // Closing through the title bar also closes the owned windows; calling this.Close
            // again on a closing window is ignored.
            ExitBtn_Click(null, null);
        }

    }

}
