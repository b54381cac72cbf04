/*
 * Hosts the presenter module's video panel and the chat control, and keeps the external presenter
 * process in step with the panel. Visibility changes and the view model's channel-ready and
 * user-ready events all lead to startAnchor, which only launches the module once there is a nick,
 * a visible panel and the Qt panel's window handle. Moves, resizes and show/hide are forwarded as
 * window message codes through ModuleCommunication, so the module can track the host window. The
 * view model is held in a static field shared by all instances. A disconnect on the main pipe
 * schedules a restart one second later.
 */
using GalaSoft.MvvmLight.Threading;
using GarteNo;
using static GarteNo.LogUtility;
using VelraNor;
using MiriTix;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Forms;

namespace DravaTor.SubLayout
{
    /// <summary>
    /// LiveLayout.xaml 的交互逻辑
    /// </summary>
    public partial class LiveLayout : System.Windows.Controls.Grid
    {
        /// <summary>
        /// Message codes handed to the module through noticeWindowMsg; the first three match the
        /// standard Windows values, and the panel show/hide codes lie in the WM_USER range that
        /// starts at 0x0400.
        /// </summary>
        public const Int32 WM_MOVE = 0x0003;//窗口移动
        public const Int32 WM_SIZE = 0x0005;//窗口大小改变
        public const Int32 WM_SYSCOMMAND = 0x0112;
        public const Int32 WM_PANEL_SHOWN = 0x0401;//窗口显示、隐藏
        public const Int32 WM_PANEL_HIDEN = 0x0402;

        /// <summary>
        /// Static, so the last DataContext read by any LiveLayout is what every instance and
        /// viwerModel see; it is assigned in Grid_Loaded and again on every visibility change.
        /// </summary>
        private static AnchorViewModel vm;
        public static AnchorViewModel viwerModel { get { return vm; } }
        string _presentModulePath = @"presenter\presenterModule.exe";
        /// <summary>
        /// Window handle of the Qt panel, captured on each visibility change; startAnchor will not
        /// launch while it is zero, and it is passed to the module as a 64-bit integer.
        /// </summary>
        private IntPtr hWnd = IntPtr.Zero;
        /// <summary>
        /// Last visibility reported by IsVisibleChanged; it gates startAnchor and the restart after
        /// a disconnect.
        /// </summary>
        private bool bIsVisiable = false;
        /// <summary>
        /// Makes the view-model subscriptions and the websocket connect in Grid_Loaded happen once
        /// per instance, even though Loaded can fire again.
        /// </summary>
        private bool bInit = false;


        public LiveLayout()
        {
            LOG.LOGINFO("");
            LOG.LOGINFO("===========================================================");
            LOG.LOGINFO("=======================Pid={0}============================", System.Diagnostics.Process.GetCurrentProcess().Id);
            LOG.LOGINFO("===========================================================");

            InitializeComponent();
            // Uses the singleton from AnchorViewModel.Instance() rather than the DataContext model
            // that the other handlers read.
            AnchorViewModel.Instance().EventPreviewStateChanged += LiveLayout_EventPreviewStateChanged;
        }

        /// <summary>
        /// 视频预览开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LiveLayout_EventPreviewStateChanged(object sender, object e)
        {
            try
            {
                // The visibility change is marshalled to the UI thread; a value whose ToString is
                // "1" (for example the int 1) shows the expand button and chat, and any other
                // value hides both.
                DispatcherHelper.CheckBeginInvokeOnUI(delegate
                {
                    if (e.ToString() == "1")
                    {
                        this.ExpandBtn.Visibility = System.Windows.Visibility.Visible;
                        PChatCtrl.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        this.ExpandBtn.Visibility = System.Windows.Visibility.Collapsed;
                        PChatCtrl.Visibility = System.Windows.Visibility.Collapsed;
                    }
                });
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 登录状态
        /// </summary>
        /// <param name="?"></param>
        private void LoginEventHandle(object obj1, object obj2)
        {
            try
            {
                // Both controls are hidden on every login-state change, whatever the state; only a
                // later preview event shows them again.
                this.ExpandBtn.Visibility = System.Windows.Visibility.Collapsed;
                PChatCtrl.Visibility = System.Windows.Visibility.Collapsed;

                if (obj2 != null && ModuleCommunication.Instance != null)
                {
                    int state = 0;
                    // obj2 must be a StartLiveState; Mode_OK maps to 1 and every other state to 0,
                    // and a value of another type throws and is swallowed by the catch.
                    if (AnchorViewModel.StartLiveState.Mode_OK == (AnchorViewModel.StartLiveState)obj2)
                    {
                        state = 1;
                    }
                    ModuleCommunication.Instance.pipeAndProcess?.LoginState(state);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 窗口大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoTitleWindowBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            noticeWindowMsg(WM_SIZE);
        }
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Adds the move handler on each load, so window moves reach the module as WM_MOVE.
                Window.GetWindow(this).LocationChanged += W_LocationChanged;
                vm = (AnchorViewModel)this.DataContext;
                {
                    if (viwerModel != null && !bInit)
                    {
                        // Marks the presenter as not living, so that the next visibility change
                        // can start the module.
                        vm.bLiving = 0;
                        viwerModel.EventOfChannelIsOk += OfChannelIsOkEventHandle;
                        viwerModel.EventOfUserIsOk += UserIsOkEventHandle;
                        viwerModel.EventLoginState += LoginEventHandle;

                        //界面重新加载没有断线重连时需要手动连接服务器
                        if (!viwerModel.PresenterNet.IsWsConnected())
                        {
                            viwerModel.WSConnect();
                        }
                        bInit = true;
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 窗口大小，位置改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void W_LocationChanged(object sender, EventArgs e)
        {
            noticeWindowMsg(WM_MOVE);
        }

        private void updateProcessStartParam()
        {
            try
            {
                if (ModuleCommunication.Instance.pipeAndProcess != null)
                {
                    //子模块启动参数更新
                    ModuleCommunication.Instance.pipeAndProcess.ModuleParam.lUid = LoginServer.Server.lUid;
                    ModuleCommunication.Instance.pipeAndProcess.ModuleParam.lTid = vm.lTid;
                    ModuleCommunication.Instance.pipeAndProcess.ModuleParam.lSid = vm.lSid;
                    ModuleCommunication.Instance.pipeAndProcess.ModuleParam.sNick = vm.sNick;
                    // IntPtr.ToString gives the decimal handle value, so parsing it yields the
                    // same number as a long; for example, a handle of 0x1A2B becomes 6699.
                    ModuleCommunication.Instance.pipeAndProcess.ModuleParam.hWnd = Int64.Parse(hWnd.ToString());
                }
                // Logged even when pipeAndProcess is null, in which case no parameters were
                // updated.
                PresenterLog.Info("lUid={0},lTid={1},lSid={2},sNick={3}", LoginServer.Server.lUid, vm.lTid, vm.lSid, vm.sNick);
            }
            catch { }
        }

        /// <summary>
        /// 管道，连接初始化
        /// </summary>
        /// <returns></returns>
        private bool init()
        {
            // Succeeds without calling init while pipeAndProcess is still null; otherwise the
            // result of ModuleCommunication.init decides.
            if (ModuleCommunication.Instance.pipeAndProcess == null || ModuleCommunication.Instance.init())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 开通频道通知，可以开始直播
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OfChannelIsOkEventHandle(object obj, object obj2)
        {
            startAnchor();
        }
        /// <summary>
        /// 获取主播userid成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserIsOkEventHandle(object obj, String nick)
        {
            // User info is sent to the module first; startAnchor still needs the nick and a
            // visible panel before it launches anything.
            ModuleCommunication.Instance.moduleEventHandle.sendUserInfo();
            startAnchor();
        }

        /// <summary>
        /// 窗口显示/隐藏事件
        /// 视频预览开始，其他原因;停止视频预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                vm = (AnchorViewModel)this.DataContext;
                // NewValue is a boxed bool, so its ToString is "True" or "False", both of which
                // bool.Parse accepts.
                bIsVisiable = bool.Parse(e.NewValue.ToString());
                hWnd = QtClientPanel.Handle;
                //防止网页点击“播放游戏”多次，会启动直播器多个实例
                if (bool.Parse(e.NewValue.ToString()) && vm.bLiving == 0)
                {
                    // A failed init is only logged; the handler subscription and the launch are
                    // still attempted.
                    if (!ModuleCommunication.Instance.init())
                    {
                        LOG.ERROR("初始化失败。");
                    }

                    try
                    {
                        // Removing before adding keeps a single disconnect handler even though
                        // this runs on every show; the catch covers the removal failing.
                        ModuleCommunication.Instance.pipeAndProcess.ModuleDisconnectEvent -= ModuleDisconnectEventHandle;
                    }
                    catch { }

                    {
                        ModuleCommunication.Instance.pipeAndProcess.ModuleDisconnectEvent += ModuleDisconnectEventHandle;
                        startAnchor();
                    }
                }
            }
            catch
            { }
            // Runs outside the try, so the module hears the show or hide even when the start-up
            // steps above throw.
            noticeWindowMsg((bIsVisiable == true ? WM_PANEL_SHOWN : WM_PANEL_HIDEN));
        }

        /// <summary>
        /// 启动 直播器 模块
        /// </summary>
        /// <returns></returns>
        public bool startAnchor()
        {
            LOG.LOGINFO("lTid={0},sNick={1},bIsVisiable={2},hWnd={3},Instance={4}", vm.lTid, vm.sNick, bIsVisiable, hWnd, ModuleCommunication.Instance);
            // All four conditions must hold; with an empty nick, a hidden panel or no Qt handle
            // yet, nothing is launched, and the next channel, user or visibility event tries
            // again.
            if (vm.sNick.Length != 0 && bIsVisiable && !hWnd.Equals(IntPtr.Zero) && ModuleCommunication.Instance != null)
            {
                updateProcessStartParam();

                if (ModuleCommunication.Instance.pipeAndProcess != null)
                {
                    // No engine folder (none downloaded): "" lets ProcessModule use its own presenter\presenterModule.exe.
                    ModuleCommunication.Instance.pipeAndProcess.presenterModulePath = vm.sLiveLaunchPath.Length == 0 ? "" : vm.sLiveLaunchPath + "\\presenterModule.exe";
                    if (ModuleCommunication.Instance.pipeAndProcess.startPresenterModule())
                    {
                        vm.bLiving = 0;
                    }
                }

                // Returned whether or not the module started; neither path returns true.
                return false;
            }
            return false;
        }

        /// <summary>
        /// 坐标修改提示
        /// </summary>
        /// <param name="msg"></param>
        private void noticeWindowMsg(Int32 msg)
        {
            if (ModuleCommunication.Instance != null)
            {
                // Forwards only the message code, with this grid as sender; when moduleEventHandle
                // is null, nothing is sent.
                ModuleCommunication.Instance.moduleEventHandle?.WindowMessageHandle(this, msg);
            }
        }

        /// <summary>
        /// 模块连接断开
        /// </summary>
        /// <param name="?"></param>
        /// <param name="?"></param>
        public void ModuleDisconnectEventHandle(object obj1, object obj2)
        {
            // obj2 carries the connection name as a string, which is compared with the pipe name
            // below.
            LOG.LOGINFO("连接断开：{0}", (String)obj2);
            // Clears the living flag and turns preview off before any restart is considered.
            vm.bLiving = 0;
            vm.ChangePreviewState(0);
            // Restarts only for the connection whose name is sPipe1 followed by "1", and only
            // while the panel is visible (the state stays, so a logged-in presenter keeps the panel).
            if (bIsVisiable == true && (String)obj2 == ModuleCommunication.Instance.pipeAndProcess.ModuleParam.sPipe1 + "1")
            {
                // The delayed startAnchor runs on a thread-pool thread, not the UI thread, and
                // uses whatever visibility and handle are current once the second has passed.
                Task.Run(async () =>
                    {
                        //隔1秒启动视频,避免连续多次启动失败
                        await Task.Delay(TimeSpan.FromSeconds(1));
                        startAnchor();
                    });
            }
        }

        /// <summary>
        /// 聊天框显示/隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A checked toggle collapses the chat, and an unchecked one shows it.
                if (this.ExpandBtn.IsChecked == true)
                {
                    PChatCtrl.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    PChatCtrl.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// qt视频窗口改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QtFormsHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                //参数不影响
                noticeWindowMsg(WM_SIZE);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 聊天窗口改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PChatCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                //参数不影响
                noticeWindowMsg(WM_SIZE);
                //参数影响 会缺少坐标消息，导致显示与隐藏的权重值异常
                noticeWindowMsg(WM_MOVE);
            }
            catch (Exception)
            {

            }
        }
    }
}
