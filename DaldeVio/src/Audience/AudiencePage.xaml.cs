/*
 * Hosts the audience area and keeps the client registered with whatever live room is open. The
 * constructor subscribes to messenger messages that move an inner frame between sub-pages or to a
 * category page, start playback in the live room frame, and react to room enter and leave events.
 * It also hooks the login and logout events. Opening a room registers the client for the room's
 * channel and subchannel under the logged-in uid, or 0 for a guest, and login or logout
 * re-registers under the new identity while the main view model's live room flag is set.
 * Heartbeats carrying presenter uid, tid and sid go out every 60 seconds, once 3 seconds after
 * login, and on room enter, room leave and logout.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using ZenterixModuleBase;
using MiriTix;

namespace DaldeVio.Audience
{
    /// <summary>
    /// AudiencePage.xaml 的交互逻辑
    /// </summary>
    public partial class AudiencePage : Page
    {
        #region Property

        /// <summary>
        /// Same singleton that becomes the DataContext; every handler reads the live room's
        /// presenter uid, tid and sid through its LiveRoomVM at the moment it runs.
        /// </summary>
        private AudienceViewModel vm;
        private DispatcherTimer userheartTimer = new DispatcherTimer(DispatcherPriority.Background);      // 用户心跳 Timer
        /// <summary>
        /// One-shot timer: it is started on each login and stops itself in its first Tick, so it
        /// sends a single heartbeat 3 seconds after login.
        /// </summary>
        private DispatcherTimer FirstHBTimer = new DispatcherTimer(DispatcherPriority.Background);          // 第一次发送心跳计时器
        /// <summary>
        /// Uid of the last registration in a room, reported in the leave-channel event on logout
        /// because the login server's uid may already be cleared by then.
        /// </summary>
        private  long lLastUid = 0;
        #endregion

        #region Init

        public AudiencePage()
        {
            InitializeComponent();
            this.vm = AudienceViewModel.Instance();
            this.DataContext = AudienceViewModel.Instance();
            // Calling Instance() here creates the history and subscribe view model singletons
            // while this page is being built.
            DaldeVio.Audience.SubHistory.HistoryViewModel his = DaldeVio.Audience.SubHistory.HistoryViewModel.Instance();
            DaldeVio.Audience.SubSubscribe.SubscribeViewModel subs = DaldeVio.Audience.SubSubscribe.SubscribeViewModel.Instance();

            //User heart every 60s
            userheartTimer.Interval = TimeSpan.FromSeconds(60);
            userheartTimer.Tick += UserheartTimer_Tick;
            // Starts at once and is not tied to being in a room; each tick sends whatever
            // presenter uid, tid and sid the live room view model holds at that moment.
            userheartTimer.Start();

            FirstHBTimer.Interval = TimeSpan.FromSeconds(3);
            FirstHBTimer.Tick += FirstHBTimer_Tick;

            //Nav Page
            Messenger.Default.Register<Type>(this, "NavPage", (Type args) =>
                    {
                        try
                        {
                            // Each known page type navigates audienceFrame by relative URI and
                            // sets LiveRoomPath to that section's label; a type not listed here
                            // navigates nowhere.
                            if (args == null) { return; }

                            if (args == typeof(DaldeVio.Audience.SubHome.HomePage))
                            {
                                this.audienceFrame.Navigate(new Uri("Audience/Subhome/HomePage.xaml", UriKind.Relative));
                                ViewModel.MainViewModel.Instance().LiveRoomPath = "首页";
                            }
                            if (args == typeof(DaldeVio.Audience.SubLive.LivePage))
                            {
                                this.audienceFrame.Navigate(new Uri("Audience/SubLive/LivePage.xaml", UriKind.Relative));
                                ViewModel.MainViewModel.Instance().LiveRoomPath = "直播";
                            }
                            if (args == typeof(DaldeVio.Audience.SubClass.ClassPage))
                            {
                                this.audienceFrame.Navigate(new Uri("Audience/SubClass/ClassPage.xaml", UriKind.Relative));
                                ViewModel.MainViewModel.Instance().LiveRoomPath = "分类";
                            }
                            if (args == typeof(DaldeVio.Audience.SubSubscribe.SubscribePage))
                            {
                                this.audienceFrame.Navigate(new Uri("Audience/SubSubscribe/SubscribePage.xaml", UriKind.Relative));
                                ViewModel.MainViewModel.Instance().LiveRoomPath = "订阅";
                            }
                            if (args == typeof(DaldeVio.Audience.SubHistory.HistoryPage))
                            {
                                this.audienceFrame.Navigate(new Uri("Audience/SubHistory/HistoryPage.xaml", UriKind.Relative));
                                ViewModel.MainViewModel.Instance().LiveRoomPath = "历史";
                            }
                            if (args == typeof(DaldeVio.Audience.SubSearch.SearchPage))
                            {
                                this.audienceFrame.Navigate(new Uri("Audience/SubSearch/SearchPage.xaml", UriKind.Relative));
                                ViewModel.MainViewModel.Instance().LiveRoomPath = "搜索";
                            }
                        }
                        catch { }
                        // Runs after the try for any non-null type, unknown ones included,
                        // clearing the live room flag that login and logout check before
                        // re-registering; a null type returns early and leaves the flag unchanged.
                        ViewModel.MainViewModel.Instance().bLiveRoom = false;
                    });

            //Nav LiveRoom
            Messenger.Default.Register<String>(this, typeof(DaldeVio.Audience.SubGame.GamePage), async(String args) =>
            {
                try
                {
                    if (args == null) { return; }
                    DaldeVio.Properties.Settings.Default.ClassIdUp = args.ToString();

                    // args has the form "<classId>#..." and the text before the first '#' is
                    // parsed as the class id; without a '#', IndexOf gives -1, Substring throws
                    // and the catch drops the message.
                    int iSpitIndex = args.IndexOf("#");
                    DaldeVio.Audience.SubGame.GamePage page = this.audienceFrame.Content as DaldeVio.Audience.SubGame.GamePage;

                    // Navigation happens only when the frame is not already showing a GamePage for
                    // this class id; for example, "12#x" while a GamePage with iClassId 12 is
                    // shown only clears the live room flag.
                    if (page == null || page.vm.iClassId != int.Parse(args.Substring(0, iSpitIndex)))
                    {
                        // The frame goes to BlankPage and waits 10 ms before loading GamePage, so
                        // a GamePage already on display is left before the new one loads.
                        this.audienceFrame.Navigate(new Uri("Audience/BlankPage.xaml", UriKind.Relative));
                        await Task.Delay(10);
                        DaldeVio.Properties.Settings.Default.ClassIdUp = args;
                        DaldeVio.ViewModel.MainViewModel.Instance().LiveRoomPath = "分类";
                        this.audienceFrame.Navigate(new Uri("Audience/SubGame/GamePage.xaml", UriKind.Relative));
                    }
                    ViewModel.MainViewModel.Instance().bLiveRoom = false;

                }
                catch { }
            });

            // Registered without a token; a null payload skips playback and registration and only
            // sets the live room flag to false.
            Messenger.Default.Register<ZENTERIX.GameLiveInfo>(this, async (ZENTERIX.GameLiveInfo args) =>
            {
                try
                {
                    DaldeVio.Audience.SubLiveRoom.LiveRoomPage page = this.liveFrame.Content as DaldeVio.Audience.SubLiveRoom.LiveRoomPage;
                    if (args != null )
                    {
                        // page is null when liveFrame holds no LiveRoomPage; playback is then
                        // skipped, but registration still goes ahead.
                        page?.PlayAsync(args);              //播放流
                            long lUid = 0;
                            // A logged-in user's token is verified before registering so the
                            // register call carries their uid; a guest registers with uid 0.
                            if (CenterUtility.LoginServer.bLoginSucceed)
                            {
                                string sToken = CenterUtility.LoginServer.sToken;
                                lUid = CenterUtility.LoginServer.lUid;
                                await CenterUtility.ClientNet.VerifyZenterixToken(lUid, sToken, true);
                            }
                            await CenterUtility.ClientNet.Register(args.lChannelId, args.lSubchannel, lUid);       //Register Audience
                            lLastUid = lUid;
                    }
                    
                    ViewModel.MainViewModel.Instance().bLiveRoom = args != null ? true : false;
                }
                catch { }
            });

            // Refresh Register Info If Leave LiveRoom
            Messenger.Default.Register<ZenterixModuleBase.ZenterixLiveEventType>(this, typeof(ZenterixModuleBase.ZenterixLiveEventType), async(ZenterixModuleBase.ZenterixLiveEventType obj) => 
            {
                try
                {
                    // On entering a room a heartbeat goes out at once with the room's IDs, and an
                    // enter-channel user event is sent only for a logged-in user, under
                    // CenterUtility.lUid.
                    if (obj == ZenterixModuleBase.ZenterixLiveEventType.ENTER_ROOM_SUCCEED)
                    {
                        long lAnchor = vm.LiveRoomVM.lPresenterUid ;
                        long lTid = vm.LiveRoomVM.lTid;
                        long lSid = vm.LiveRoomVM.lSid;
                        CenterUtility.ReqUserHeartBeat(lAnchor, lTid, lSid);

                        if (CenterUtility.LoginServer.bLoginSucceed)
                        {
                            vm.reqOnlineUIUserEvent(ZENTERIX.eUserOperation.EOpEnterChannel, CenterUtility.lUid, lTid, lSid);
                        }
                    }
                    else if (obj == ZenterixModuleBase.ZenterixLiveEventType.LEAVE_ROOM_SUCCEED)
                    {
                        // On leaving, a heartbeat with all zeros is sent and the client
                        // deregisters from the channel.
                        CenterUtility.ReqUserHeartBeat(0, 0, 0);
                        await CenterUtility.ClientNet.Deregister();
                    }
                }
                catch { }
                });

            //User Login State
            CenterUtility.EventLoginSucceed += OnEventLoginSucceed;
            CenterUtility.EventLoginOut += OnEventLoginOut;

        }

        private void FirstHBTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopped first so the timer fires only once per Start.
                FirstHBTimer.Stop();
                long lAnchor = vm.LiveRoomVM.lPresenterUid;
                long lTid = vm.LiveRoomVM.lTid;
                long lSid = vm.LiveRoomVM.lSid;
                CenterUtility.ReqUserHeartBeat(lAnchor, lTid, lSid);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Always sends a heartbeat first; only while in a live room does it deregister, register
        /// the same tid and sid again as uid 0, and report leave-channel under lLastUid.
        /// </summary>
        private async void OnEventLoginOut(object sender, object e)
        {
            try
            {
                long lAnchor = vm.LiveRoomVM.lPresenterUid;
                long lTid = vm.LiveRoomVM.lTid;
                long lSid = vm.LiveRoomVM.lSid;
                CenterUtility.ReqUserHeartBeat(lAnchor, lTid, lSid);

                if (vm.MainVM.bLiveRoom == false) { return; }
                long lOldTid = lTid;
                long lOldSid = lSid;

                await CenterUtility.ClientNet.Deregister();
                await CenterUtility.ClientNet.Register(lOldTid, lOldSid, 0);
                // The leave event is skipped when both IDs are 0, for example when no room is set
                // in the live room view model.
                if (lOldTid != 0 || lOldSid != 0)
                {
                    vm.reqOnlineUIUserEvent(ZENTERIX.eUserOperation.EOpLeaveChannel, lLastUid, lOldTid, lOldSid);
                }
            }
            catch { }
        }
        /// <summary>
        /// Verifies the new token, restarts the one-shot heartbeat timer, and, only while in a live
        /// room, registers the current tid and sid under the new uid and records it in lLastUid.
        /// </summary>
        private async void OnEventLoginSucceed(object sender, object e)
        {
            try
            {
                // verify audience
                string sToken = CenterUtility.LoginServer.sToken;
                long lUid = CenterUtility.LoginServer.lUid;
                await CenterUtility.ClientNet.VerifyZenterixToken(lUid, sToken, true);
                // Stopping before Start resets the 3 second countdown when a login arrives while
                // an earlier one is still pending.
                if (FirstHBTimer.IsEnabled) { FirstHBTimer.Stop(); }
                FirstHBTimer.Start();
                GarteNo.LogUtility.MainLog.Info("AudiencePage Login Succeed!");

                if (vm.MainVM.bLiveRoom == false) { return;}
                //register audience
                long lTid = vm.LiveRoomVM.lTid;
                long lSid = vm.LiveRoomVM.lSid;
                await CenterUtility.ClientNet.Register(lTid, lSid, lUid);
                lLastUid = lUid;
            }
            catch { }
        }

        // user heart beat
        private void UserheartTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                long lAnchor = vm.LiveRoomVM.lPresenterUid;
                long lTid = vm.LiveRoomVM.lTid;
                long lSid = vm.LiveRoomVM.lSid;
                CenterUtility.ReqUserHeartBeat(lAnchor, lTid, lSid);
            }
            catch { }
        }
        #endregion
    }

    /// <summary>
    /// Lazily created singleton; MainVM and LiveRoomVM fetch the other singletons on each access
    /// rather than storing references.
    /// </summary>
    public class AudienceViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Property
        private static AudienceViewModel _vm;

        public static AudienceViewModel Instance()
        {
            if (_vm == null)
            {
                _vm = new AudienceViewModel();
            }
            return _vm;
        }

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
        #endregion

        #region Method

        /// <summary>
        /// Req User Login OR LogOut State
        /// </summary>
        /// <param name="op"></param>
        /// <param name="lUid"></param>
        /// <param name="lTid"></param>
        /// <param name="lSid"></param>
        public void reqOnlineUIUserEvent(ZENTERIX.eUserOperation op, long lUid, long lTid, long lSid)
        {
            try
            {
                // The request is sent on a thread-pool task that is not awaited, so the caller
                // returns at once, and the response is not used.
                Task.Run(async () =>
                {
                    ZENTERIX.UserEventReq req = new ZENTERIX.UserEventReq();
                    req.tId = new ZENTERIX.UserId();
                    req.tId.lUid = lUid;
                    // Agent, token and guid come from the network client's current UserId, while
                    // the uid is the one passed in, for example lLastUid on logout.
                    req.tId.sZenteRixUA = CenterUtility.ClientNet.UserId.sZenteRixUA;
                    req.tId.sToken = CenterUtility.ClientNet.UserId.sToken;
                    req.tId.sGuid = CenterUtility.ClientNet.UserId.sGuid;
                    req.eSource = (int)ZENTERIX.eSourceType.ESourceWeb;
                    req.lTid = lTid;
                    req.lSid = lSid;
                    // lShortTid is given the same value as lTid.
                    req.lShortTid = lTid;
                    req.eOp = (int)op;
                    ZENTERIX.UserEventReq rsp = await CenterUtility.ClientNet.WSSendAsync<ZENTERIX.UserEventReq, ZENTERIX.UserEventReq>(req, "OnUserEvent", "onlineui");
                });
            }
            catch { }
        }
        #endregion
    }
}
