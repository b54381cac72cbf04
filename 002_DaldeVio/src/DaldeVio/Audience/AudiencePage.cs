/*
 * Hosts the audience section: audienceFrame shows the section pages and liveFrame holds a live
 * room. The page listens on the MvvmLight messenger for page-type navigation requests, "id#name"
 * game requests, live-room play requests and player success or failure events, and it also listens
 * to the login and logout events. When playback succeeds for a logged-in user, it sends an entry
 * event and a heartbeat, then starts a 50-second timer that repeats the heartbeat.
 * MainViewModel.bLiveRoom is the shared flag: navigation clears it, a live-room message sets it,
 * and the login handlers act only while it is set. AudienceViewModel is a lazily created singleton
 * that fires its requests on background tasks without awaiting them.
 */
using DaldeVio.Audience.SubClass;
using DaldeVio.Audience.SubGame;
using DaldeVio.Audience.SubHistory;
using DaldeVio.Audience.SubHome;
using DaldeVio.Audience.SubLive;
using DaldeVio.Audience.SubLiveRoom;
using DaldeVio.Audience.SubSearch;
using DaldeVio.Audience.SubSubscribe;
using ZenterixModuleBase;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace DaldeVio.Audience
{
    public partial class AudiencePage : Page, IComponentConnector
    {
        /// <summary>
        /// The same singleton that becomes the DataContext; the handlers read room ids through its
        /// LiveRoomVM.
        /// </summary>
        private AudienceViewModel vm;
        /// <summary>
        /// Uid recorded by the last entry report or by the last login made while a live room was
        /// open. Logout reports the exit under this id. It stays 0 until either happens.
        /// </summary>
        private Int64 lLastUid;

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread. Its interval and Tick handler are set in the
        /// constructor, and it runs only between a start and a stop in the handlers below.
        /// </summary>
        private DispatcherTimer userheartTimer = new DispatcherTimer(DispatcherPriority.Background);

        public AudiencePage()
        {
            InitializeComponent();

            vm = AudienceViewModel.Instance();
            this.DataContext = AudienceViewModel.Instance();

            // 历史记录
            HistoryViewModel.Instance();

            // Both Instance calls run only for their effect; the results are discarded.
            SubscribeViewModel.Instance();

            // 用户心跳。
            userheartTimer.Interval = TimeSpan.FromSeconds(50);
            userheartTimer.Tick += UserheartTimer_Tick;

            // The "NavPage" token means only messages sent with that token arrive here. A type
            // other than the six listed leaves the frame as it is but still clears bLiveRoom.
            Messenger.Default.Register<Type>(this, "NavPage", (args) =>
            {
                try
                {
                    if (args == null)
                    {
                        return;
                    }
                    if (args == typeof(HomePage))
                    {
                        audienceFrame.Navigate(new Uri("Audience/Subhome/HomePage.xaml", UriKind.Relative));
                    }
                    else if (args == typeof(LivePage))
                    {
                        audienceFrame.Navigate(new Uri("Audience/SubLive/LivePage.xaml", UriKind.Relative));
                    }
                    else if (args == typeof(ClassPage))
                    {
                        audienceFrame.Navigate(new Uri("Audience/SubClass/ClassPage.xaml", UriKind.Relative));
                    }
                    else if (args == typeof(SubscribePage))
                    {
                        // 订阅页面
                        audienceFrame.Navigate(new Uri("Audience/SubSubscribe/SubscribePage.xaml", UriKind.Relative));
                    }
                    else if (args == typeof(HistoryPage))
                    {
                        audienceFrame.Navigate(new Uri("Audience/SubHistory/HistoryPage.xaml", UriKind.Relative));
                    }
                    else if(args == typeof(SearchPage))
                    {
                        audienceFrame.Navigate(new Uri("Audience/SubSearch/SearchPage.xaml", UriKind.Relative));
                    }
                }
                catch { }
                // This runs after the try for any non-null type, even if navigation threw, because
                // the catch is empty. A null argument returns before reaching it.
                ViewModel.MainViewModel.Instance().bLiveRoom = false;
            });

            // Game
            Messenger.Default.Register<String>(this, typeof(GamePage), async (args) =>
            {
                try
                {
                    if (args == null)
                    {
                        return;
                    }
                    Properties.Settings.Default.ClassIdUp = args.ToString();
                    // For "12#Chess" right is 2, so the id parsed below is "12". A string without
                    // '#' gives -1, Substring throws, and the empty catch drops the request.
                    Int32 right = args.IndexOf("#");

                    GamePage gp = (audienceFrame.Content as GamePage);
                    // Navigation happens only when the frame is not already showing a GamePage for
                    // the same id. A repeat request for that id reloads nothing.
                    if (gp == null || gp.vm.iClassId != Int32.Parse(args.Substring(0, right)))
                    {
                        // 跳转空页面后再跳游戏页面。
                        audienceFrame.Navigate(new Uri("Audience/BlankPage.xaml", UriKind.Relative));
                        // BlankPage is shown first, so GamePage is always navigated to from a
                        // different page, even when the frame already holds a GamePage for another
                        // id.
                        await System.Threading.Tasks.Task.Delay(10);
                        Properties.Settings.Default.ClassIdUp = args;
                        audienceFrame.Navigate(new Uri("Audience/SubGame/GamePage.xaml", UriKind.Relative));
                    }

                    // This is cleared even when no navigation happened.
                    ViewModel.MainViewModel.Instance().bLiveRoom = false;
                }
                catch { }
            });

            // LiveRoom
            Messenger.Default.Register<ZENTERIX.GameLiveInfo>(this, async (args) =>
            {
                try
                {
                    // lrp is null when liveFrame does not hold a LiveRoomPage. Playback is then
                    // skipped, but the channel registration below still runs.
                    LiveRoomPage lrp = (liveFrame.Content as LiveRoomPage);
                    if (args != null)
                    {
                        lrp?.PlayAsync(args);

                        // The uid stays 0 for viewers who are not logged in, so the channel is
                        // registered anonymously.
                        Int64 lUid = 0;
                        if (CenterUtility.LoginServer.bLoginSucceed)
                        {
                            String sToken = CenterUtility.LoginServer.sToken;
                            lUid = CenterUtility.LoginServer.lUid;
                            // The token is verified before Register, so the registration happens
                            // under this uid.
                            await CenterUtility.ClientNet.VerifyZenterixToken(lUid, sToken);
                        }

                        await CenterUtility.ClientNet.Register(args.lChannelId, args.lSubchannel, lUid);
                    }
                    ViewModel.MainViewModel.Instance().bLiveRoom = args != null;
                }
                catch { }
            });

            // 播放器事件：播放成功，播放失败。
            Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), async (obj) =>
            {
                try
                {
                    if (obj == ZenterixLiveEventType.HLET_PLAYSUC)
                    {
                        // 用户心跳。
                        if (this.userheartTimer != null && this.userheartTimer.IsEnabled)
                        {
                            // Stopping first makes the later Start count a fresh 50 seconds from
                            // this event.
                            userheartTimer.Stop();
                        }
                        // The room ids are read from LiveRoomViewModel when the event arrives.
                        Int64 lPresenterUid = vm.LiveRoomVM.lPresenterUid;
                        Int64 lTid = vm.LiveRoomVM.lTid;
                        Int64 lSid = vm.LiveRoomVM.lSid;

                        // Anonymous viewers get no heartbeat and no entry event, and the timer
                        // stays stopped.
                        if (CenterUtility.LoginServer.bLoginSucceed)
                        {
                            vm.reqUserHeartBeat(lPresenterUid, lTid, lSid);
                            vm.reqOnlineUIUserEvent(ZENTERIX.eUserOperation.USER_OP_INTO, CenterUtility.lUid, lTid, lSid);
                            // Logout later reports the exit under this uid.
                            this.lLastUid = CenterUtility.lUid;

                            userheartTimer.Start();
                        }
                    }
                    else if (obj == ZenterixLiveEventType.HLET_PLAYFAIL)
                    {
                        // 用户心跳。
                        if (this.userheartTimer != null && this.userheartTimer.IsEnabled)
                        {
                            userheartTimer.Stop();
                        }

                        // On a failed play the channel is deregistered and the heartbeat stays
                        // stopped.
                        await CenterUtility.ClientNet.Deregister();
                    }
                }
                catch { }
            });

            CenterUtility.EventLoginSucceed += OnEventLoginSucceed;
            CenterUtility.EventLoginOut += OnEventLoginOut;
        }

        /// <summary>
        /// Outside a live room it only stops the heartbeat. The channel is re-registered anonymously
        /// with uid 0 so viewing continues after logout.
        /// </summary>
        private async void OnEventLoginOut(object sender, object e)
        {
            try
            {
                if (!vm.MainVM.bLiveRoom)
                {
                    userheartTimer.Stop();
                    return;
                }

                Int64 lTid = vm.LiveRoomVM.lTid;
                Int64 lSid = vm.LiveRoomVM.lSid;

                // Deregister is awaited before the anonymous Register, so the logged-in
                // registration is removed before its replacement is made.
                await CenterUtility.ClientNet.Deregister();
                await CenterUtility.ClientNet.Register(lTid, lSid, 0);

                if (lTid != 0 || lSid != 0)
                {
                    // The exit is reported under the uid last recorded, and the heartbeat
                    // stops because it is only sent for logged-in viewers.
                    vm.reqOnlineUIUserEvent(ZENTERIX.eUserOperation.USER_OP_OUTO, this.lLastUid, lTid, lSid);

                    if (userheartTimer != null && userheartTimer.IsEnabled)
                    {
                        userheartTimer.Stop();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Logging in outside a live room does nothing. Inside one, it verifies the token,
        /// re-registers the channel under the new uid, records it in lLastUid and restarts the
        /// heartbeat. Unlike a successful play, it sends no USER_OP_INTO event.
        /// </summary>
        private async void OnEventLoginSucceed(object sender, object e)
        {
            try
            {
                if (!vm.MainVM.bLiveRoom)
                {
                    return;
                }

                // 检查登录状态。
                String sToken = CenterUtility.LoginServer.sToken;
                Int64 lUid = CenterUtility.LoginServer.lUid;
                Int64 lTid = vm.LiveRoomVM.lTid;
                Int64 lSid = vm.LiveRoomVM.lSid;

                await CenterUtility.ClientNet.VerifyZenterixToken(lUid, sToken);
                await CenterUtility.ClientNet.Register(lTid, lSid, lUid);
                this.lLastUid = lUid;

                // 用户心跳。
                if (this.userheartTimer != null && this.userheartTimer.IsEnabled)
                {
                    userheartTimer.Stop();
                }
                Int64 lPresenterUid = vm.LiveRoomVM.lPresenterUid;
                // Both ids must be non-zero here, while logout needs only one. With lTid 5 and
                // lSid 0, no heartbeat starts, but logout would still report the exit.
                if (lTid != 0 && lSid != 0)
                {
                    vm.reqUserHeartBeat(lPresenterUid, lTid, lSid);
                    userheartTimer.Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// The ids are read again on every tick, so a room change takes effect at the next tick.
        /// Login is not checked here, because the timer is only started on paths where login
        /// succeeded.
        /// </summary>
        private void UserheartTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Int64 lPresenterUid = vm.LiveRoomVM.lPresenterUid;
                Int64 lTid = vm.LiveRoomVM.lTid;
                Int64 lSid = vm.LiveRoomVM.lSid;
                vm.reqUserHeartBeat(lPresenterUid, lTid, lSid);
            }
            catch { }
        }
    }

    public class AudienceViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        // Singleton
        private static AudienceViewModel _vm;

        /// <summary>
        /// The first call creates the instance; later calls return the same one.
        /// </summary>
        public static AudienceViewModel Instance()
        {
            if (_vm == null)
            {
                _vm = new AudienceViewModel();
            }
            return _vm;
        }

        /// <summary>
        /// Each get returns the other singleton directly; nothing is cached here.
        /// </summary>
        public ViewModel.MainViewModel MainVM
        {
            get
            {
                return ViewModel.MainViewModel.Instance();
            }
        }

        public DaldeVio.Audience.SubLiveRoom.LiveRoomViewModel LiveRoomVM
        {
            get
            {
                return DaldeVio.Audience.SubLiveRoom.LiveRoomViewModel.Instance();
            }
        }

        /// <summary>
        /// The uid parameter is the presenter's uid and goes into lPid. Task.Run returns at once,
        /// so this catch covers only starting the task, not failures inside it.
        /// </summary>
        public void reqUserHeartBeat(Int64 uid, Int64 lTid, Int64 lSub)
        {
            try
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    ZENTERIX.UserHeartBeatReq ru = new ZENTERIX.UserHeartBeatReq();
                    // The sender identity is the ClientNet's current UserId.
                    ru.tId = CenterUtility.ClientNet.UserId;
                    ru.lTid = lTid;
                    ru.lSid = lSub;
                    // lShortTid is filled with the same value as lTid.
                    ru.lShortTid = lTid;
                    ru.lPid = uid;

                    // The response is awaited but not used.
                    ZENTERIX.UserHeartBeatRsp rp = await CenterUtility.ClientNet.WSSendAsync<ZENTERIX.UserHeartBeatReq, ZENTERIX.UserHeartBeatRsp>(ru, "OnUserHeartBeat", "onlineui");
                });
            }
            catch { }
        }

        public void reqOnlineUIUserEvent(ZENTERIX.eUserOperation op, Int64 lUid, Int64 lTid, Int64 lSid)
        {
            try
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    ZENTERIX.UserEventReq ru = new ZENTERIX.UserEventReq();
                    // A new UserId carries the given uid but copies UA, token and guid from the
                    // client's current UserId. An exit sent after logout therefore pairs lLastUid
                    // with whatever token the client holds at that moment.
                    ru.tId = new ZENTERIX.UserId();
                    ru.tId.lUid = lUid;
                    ru.tId.sZenteRixUA = CenterUtility.ClientNet.UserId.sZenteRixUA;
                    ru.tId.sToken = CenterUtility.ClientNet.UserId.sToken;
                    ru.tId.sGuid = CenterUtility.ClientNet.UserId.sGuid;
                    ru.eSource = 1;
                    ru.lTid = lTid;
                    ru.lSid = lSid;
                    ru.lShortTid = lTid;
                    ru.eOp = (Int32)op;
                    // The response is typed as UserEventReq and is discarded.
                    ZENTERIX.UserEventReq rp = await CenterUtility.ClientNet.WSSendAsync<ZENTERIX.UserEventReq, ZENTERIX.UserEventReq>(ru, "OnUserEvent", "onlineui");
                });
            }
            catch { }
        }
    }
}
