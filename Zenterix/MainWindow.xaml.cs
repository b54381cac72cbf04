/*
 * Keeps one home page and one play page and switches the frame between them when a
 * PlayVideoMessage arrives from the MVVM Light messenger. It also ties login to the WebSocket
 * service: the token is verified by whichever comes second, login success or socket connection,
 * and the socket's copy is cleared on logout. When the window initializes, it restores or creates
 * a launch GUID, then starts reporting, loads prop data and checks for updates. Closing waits for
 * the presenter's live-broadcast check.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using VelraNor;
using System;
using Zenterix.ViewModel;

using WpfNetService;
using ElvoNia;
using PresenterModel;
using Zenterix.Properties;

namespace Zenterix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Both pages are created once in _init and reused, so switching between them keeps their
        /// state.
        /// </summary>
        HomePage nav_homePage;
        PlayPage nav_playPage;
 
        public MainWindow()
        {
            InitializeComponent();

            // 当单击右上角关闭按钮时，执行此操作：
            this.Closing += (s, e) => ViewModelLocator.Cleanup();

            _init();
        }

        private void _init()
        {
            nav_homePage = new HomePage();
            rootFrame.Content = nav_homePage;
            // The play page is given this window, and Window_LocationChanged calls its ArrangeCtrl
            // whenever it is loaded.
            nav_playPage = new PlayPage(this);

            Messenger.Default.Register<PlayVideoMessage>(this, OnPalyViewMessage);
            LoginServer.Server.EventLoginSuccess += LoginServer_EventLoginSuccess;
            LoginServer.Server.EventLoginOut += MainWindow_EventLoginOut;
            WebSocketService.Instance().EventWSConnect += MainWindow_EventWSConnect;
        }

        private void MainWindow_EventWSConnect(object sender, EventArgs e)
        {
            // Verifies only if login has already supplied a user id and token.
            // LoginServer_EventLoginSuccess covers the reverse order, where login finishes after
            // the socket is up.
            if (LoginServer.Server.lUid != 0 && LoginServer.Server.sToken != null)
            {
                string uid = LoginServer.Server.lUid.ToString();
                string token = LoginServer.Server.sToken;
                if (uid.Length > 0 && token.Length > 0)
                {
                    WebSocketService.Instance().VerifyZenterixToken(uid, token);
                }
            }
        }

        private void LoginServer_EventLoginSuccess(object sender, object e)
        {
            if (WebSocketService.Instance().bWsConnect)
            {
                string uid = LoginServer.Server.lUid.ToString();
                string token = LoginServer.Server.sToken;
                WebSocketService.Instance().VerifyZenterixToken(uid, token);
            }
        }

        private void MainWindow_EventLoginOut(object sender, object e)
        {
            try
            {
                // Clears the socket's copy of the credentials; any exception here is ignored, so
                // logout continues regardless.
                WebSocketService.Instance().UserId.lUid = 0;
                WebSocketService.Instance().UserId.sToken = "";
            }
            catch
            {
            }
        }

        private async void OnPalyViewMessage(PlayVideoMessage obj)
        {
            // Both ids zero means leave playback and show the home page; any other pair is a
            // channel to play.
            if (obj.SubSid == 0 && obj.TopSid == 0)
            {
                rootFrame.Content = nav_homePage;
            }
            else
            {
                nav_playPage.PlayInfo = obj;
                // If the play page is already showing, the new PlayInfo is entered directly
                // through EntryLiveChannelAsync(true) instead of setting Content again.
                if (rootFrame.Content == nav_playPage)
                {
                    await nav_playPage.EntryLiveChannelAsync(true);
                }
                else
                {
                    rootFrame.Content = nav_playPage;
                }
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (nav_playPage.IsLoaded)
            {
                nav_playPage.ArrangeCtrl();
            }
        }

        private async void Window_Initialized(object sender, EventArgs e)
        {
            ///初始化
            var set = SettingViewModel.Instance();
            LocalSaveViewModel.Instance();

            // DoLaunchAsync creates the launch GUID once and it is saved in settings; later starts
            // reuse the saved value. Any exception silently skips the remaining steps.
            try
            {
                //产生
                if (Settings.Default.DoLaunch.Length > 0)
                {
                    WebSocketService.Instance().UserId.sGuid = Settings.Default.DoLaunch;
                }
                else
                {
                    await WebSocketService.Instance().DoLaunchAsync();
                    Settings.Default.DoLaunch = WebSocketService.Instance().UserId.sGuid;
                    Settings.Default.Save();
                }
                // Reporting starts with that GUID, and then prop data and the update check are
                // awaited in turn.
                ReportModel.ReportService.Instance().Startup(WebSocketService.Instance().UserId.sGuid);

                
                //道具数据
                await PropDataViewModel.Instance().ReqData();

                //更新
                await UpdateViewModel.Instance().CheckUpdateAsync();

            }
            catch
            {
            }
        }

        /// <summary>
        /// Set only after the check allows closing, so the Close re-issued below passes straight
        /// through OnClosing.
        /// </summary>
        private bool bCanClose = false;

        /// <summary>
        /// Closing is cancelled unless the presenter check allows stopping the live broadcast.
        /// WPF reads Cancel when this returns, before the check answers: the close is held here
        /// and made again once it allows it (a broadcast stopped, or none running).
        /// </summary>
        protected async override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (bCanClose || e.Cancel)
            {
                return;
            }
            e.Cancel = true;
            // The live state is read before awaiting the notice, so a close with no broadcast
            // running goes ahead whatever the notice returns.
            bool bLiving = PresenterViewModel.Instance().livingState;
            var res =  await PresenterViewModel.Instance().NoticeIsLivingToStop();
            if (res || !bLiving)
            {
                bCanClose = true;
                Dispatcher.BeginInvoke(new Action(Close));
            }
        }
    }
}
