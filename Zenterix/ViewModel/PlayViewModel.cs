/*
 * Singleton view model behind a live-stream play page. reqData loads the living info for a top and
 * sub channel pair and stores the channel ids and presenter uid. The other request methods then
 * reuse those values, and reqData also rebuilds the two multi-stream lists that the stream
 * commands bind to. A stream command asks reqPlayFvlUrl for a playback URL, built either directly
 * by GetYYUrl or through a CDN token request, and passes it to PlayAction. Login, attendee-count
 * and auditor notices from WebSocketService, plus changes in Settings, update bindable properties,
 * and Cleanup resets the per-room state between rooms. Request failures are swallowed, so callers
 * see only default results such as -1, an empty string or unchanged properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using ZENTERIX;
using System.Windows;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ZenterixLib;
using Zenterix.Properties;
using VelraNor;
using WpfNetService;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace Zenterix.ViewModel
{
    /// <summary>
    /// Most properties raise change notifications through Set with their own name. lTopSid,
    /// lSubSid, lPresenterUid, ParentWindow, PlayPage, vRecommendLives, PlayAction and
    /// AuditorNotice are plain and notify nothing.
    /// </summary>
    public class PlayViewModel : ViewModelBase
    {
        /// <summary>
        /// A public delegate field rather than an event. reqData invokes it after a live room
        /// loads, passing the singleton as sender and the boxed value true.
        /// </summary>
        public EventHandler<object> EventLivingStart;

        /// <summary>
        /// Top channel id, set by reqData and copied into the message, prop, VIP, week-rank and
        /// auditor requests and into the GetYYUrl path. Cleanup does not reset it.
        /// </summary>
        public long lTopSid
        {
            get { return _lTopSid; }
            set { _lTopSid = value; }
        }

        public long lSubSid
        {
            get { return _lSubSid; }
            set { _lSubSid = value; }
        }

        /// <summary>
        /// Presenter uid from the living info's tNotice. Zero means no room is loaded:
        /// GetLiveAnnouncementAsync checks for it, and Cleanup sets it back to zero.
        /// </summary>
        public long lPresenterUid { get; set; }

        /// <summary>
        /// Must be assigned before SetFullScreen runs, because that method uses it outside any try
        /// block.
        /// </summary>
        public Window ParentWindow { set; get; }

        public PlayPage PlayPage { get; set; }

        private long _lTopSid;
        private long _lSubSid;
        private static PlayViewModel _instance;
        /// <summary>
        /// Captured when entering full screen so that leaving full screen can restore the earlier
        /// state, such as Normal rather than Maximized.
        /// </summary>
        private WindowState _lastWindowState;

        /// <summary>
        /// Sends chat text to the current channel pair. The response is awaited but not read, and
        /// every exception is swallowed, so the returned task completes the same way whether or not
        /// the send worked.
        /// </summary>
        public async Task SendMessageAsysnc(string sContent)
        {
            try
            {
                SendMessageReq tMessageRequest = new SendMessageReq();
                tMessageRequest.tUserId = WebSocketService.Instance().UserId;
                tMessageRequest.lTid = lTopSid;
                tMessageRequest.lSid = lSubSid;
                tMessageRequest.sContent = sContent;

                var task = await WebSocketService.Instance().ReqData<SendMessageReq, SendMessageRsp>(tMessageRequest, "sendMessage", 1001, false, "liveui");
            }
            catch { }
        }

        /// <summary>
        /// Sends a package item to the current presenter and returns the response's iPayRespCode.
        /// It returns -1 when the request throws or the response is null.
        /// </summary>
        public async Task<int> SendPropAsync(int propid, int propnumber, string otpToken)
        {
            try
            {
                SendCardPackageItemReq tItemReq = new SendCardPackageItemReq();

                WebSocketService.FillReqData(tItemReq);
                // Pay id layout: a 14-digit local timestamp, a fixed four-character suffix, then
                // the 32 hex digits of a new GUID with its dashes removed, for 50 characters in
                // all. The GUID part keeps two sends within the same second from sharing an id.
                string payId = DateTime.Now.ToString("yyyyMMddHHmmss") + "0005";
                payId += Guid.NewGuid().ToString().Replace("-", "");

                tItemReq.iItemCount = propnumber;
                tItemReq.iItemCountByGroup = propnumber;
                tItemReq.iItemType = propid;
                tItemReq.iFromType = 1;
                tItemReq.iTemplateType = 4;
                tItemReq.lPresenterUid = lPresenterUid;
                tItemReq.lSid = lTopSid;
                tItemReq.lSubSid = lSubSid;
                tItemReq.iPayPloy = 31;
                tItemReq.iPayByFreeItem = 0;
                // Uppercasing changes only the GUID's hex letters; the timestamp and suffix are
                // already digits.
                tItemReq.sPayId = payId.ToUpper();
                tItemReq.sToken = otpToken;

                var task = await WebSocketService.Instance().ReqDataAsync<SendCardPackageItemReq, SendCardPackageItemRsp>(tItemReq, "sendCardPackageItem", false, "liveui");
                SendCardPackageItemRsp tPacket = task;
                if (tPacket != null)
                    return tPacket.iPayRespCode;
            }
            catch { }

            return -1;
        }

        public async Task GetLiveAnnouncementAsync()
        {
            // lPresenterUid stays zero until reqData stores a presenter and returns to zero after
            // Cleanup, so calling this before a room loads does nothing.
            if (lPresenterUid == 0)
            {
                return;
            }
            try
            {
                LiveAnnouncementFetchReq tNotifyReq = new LiveAnnouncementFetchReq();
                WebSocketService.FillReqData(tNotifyReq);
                tNotifyReq.lUId = lPresenterUid;

                var task = await WebSocketService.Instance().ReqDataAsync<LiveAnnouncementFetchReq, LiveAnnouncementFetchRsp>(tNotifyReq, "getPresenterLiveAnnouncement", true, "liveui");
                LiveAnnouncementFetchRsp tPacket = task;
                // A null response leaves the previous announcement in place rather than clearing
                // it.
                if (tPacket != null)
                {
                    sLiveAnnouncement = tPacket.sLiveAnnouncement;
                }
            }
            catch { }
        }


        /// <summary>
        /// Fetches the first page of live rooms, eight entries, with section id 0, into
        /// vRecommendLives.
        /// </summary>
        public async Task reqRecommendLivesAsync()
        {
            try
            {
                MGetLiveListReq tliveListReq = new MGetLiveListReq();
                WebSocketService.FillReqData(tliveListReq);
                tliveListReq.iPage = 0;
                tliveListReq.iPageSize = 8;
                tliveListReq.iSectionId = 0;

                var task = await WebSocketService.Instance().ReqDataAsync<MGetLiveListReq, MGetLiveListRsp>(tliveListReq, "getMLiveList", true, "liveui");
                MGetLiveListRsp tPacket = task;
                // The list is cleared only after a non-null list arrives, so a failed request
                // keeps the old entries. Clearing and refilling the same collection raises
                // collection-change events; replacing it would not notify, because the setter does
                // not call Set.
                if (tPacket != null && tPacket.vLives != null)
                {
                    vRecommendLives.Clear();
                    foreach (var live in tPacket.vLives)
                    {
                        vRecommendLives.Add(live);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Requests VIP entries with iStart 1 and iCount 60 for the current channel pair.
        /// VipBarList is replaced only when a response arrives, so a failure leaves the old list
        /// visible.
        /// </summary>
        public async Task GetVipBarListAsysnc()
        {
            try
            {
                VipListReq tListReq = new VipListReq();
                tListReq.tUserId = WebSocketService.Instance().UserId;
                tListReq.lTid = lTopSid;
                tListReq.lSid = lSubSid;
                tListReq.iStart = 1;
                tListReq.iCount = 60;

                var task = await WebSocketService.Instance().ReqDataAsync<VipListReq, VipBarListRsp>(tListReq, "getVipBarList", true, "liveui");
                VipBarListRsp packet = task;
                if (packet != null)
                {
                    VipBarList = packet;
                }
            }
            catch { }
        }

        /// <summary>
        /// Same pattern as the VIP list: WeekRankList changes only on a non-null response.
        /// </summary>
        public async Task GetWeekRankListAsync()
        {
            try
            {
                WeekRankListReq tListReq = new WeekRankListReq();
                tListReq.tUserId = WebSocketService.Instance().UserId;
                tListReq.lTid = lTopSid;
                tListReq.lSid = lSubSid;
                var task = await WebSocketService.Instance().ReqDataAsync<WeekRankListReq, WeekRankListRsp>(tListReq, "getWeekRankList", true, "liveui");
                WeekRankListRsp packet = task;
                if (packet != null)
                {
                    WeekRankList = packet;
                }
            }
            catch { }
        }

        /// <summary>
        /// The response has the same type as the pushed auditor notice. Unlike the push handler, it
        /// is stored without comparing lSubcid to lSubSid. AuditorNotice raises no change
        /// notification, so bindings do not refresh from this assignment.
        /// </summary>
        public async Task GetAuditorRoleAsync()
        {
            try
            {
                GetAuditorRoleReq tAuditorRoleReq = new GetAuditorRoleReq();

                WebSocketService.FillReqData(tAuditorRoleReq);
                tAuditorRoleReq.lPresenterUid = lPresenterUid;
                tAuditorRoleReq.lTid = lTopSid;
                tAuditorRoleReq.lSubcid = lSubSid;

                var task = await WebSocketService.Instance().ReqDataAsync<GetAuditorRoleReq, AuditorEnterLiveNotice>(tAuditorRoleReq, "getAuditorRole", true, "liveui");
                AuditorEnterLiveNotice packet = task;
                if (packet != null)
                {
                    AuditorNotice = packet;
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates the instance lazily. The first call runs the private constructor, which
        /// subscribes to login, logout and notice events, and every later call returns that same
        /// object.
        /// </summary>
        public static PlayViewModel Instance()
        {
            return _instance ?? (_instance = new PlayViewModel());
        }

        /// <summary>
        /// Streams with codec type 0 and any bitrate except 100, rebuilt by reqData and
        /// setMultiStream. Its entries are the parameters StreamCmd expects.
        /// </summary>
        private ObservableCollection<MultiStreamInfo> _vMultiStream = new ObservableCollection<MultiStreamInfo>();
        public ObservableCollection<MultiStreamInfo> vMultiStream
        {
            get { return _vMultiStream; }
            set { Set("vMultiStream", ref _vMultiStream, value); }
        }

        /// <summary>
        /// The same filtered entries, added only when the CDN list has more than one entry,
        /// otherwise left empty. CdnStreamCmd consumes these.
        /// </summary>
        private ObservableCollection<MultiStreamInfo> _vCndMultiStream = new ObservableCollection<MultiStreamInfo>();
        public ObservableCollection<MultiStreamInfo> vCndMultiStream
        {
            get { return _vCndMultiStream; }
            set { Set("vCndMultiStream", ref _vCndMultiStream, value); }
        }


        /// <summary>
        /// These handlers are never unsubscribed in this class, so the singleton keeps receiving
        /// login and notice events after Cleanup.
        /// </summary>
        private PlayViewModel()
        {
            LoginServer.Server.EventLoginSuccess += PlayViewModel_EventLoginSuccess;
            LoginServer.Server.EventLoginOut += PlayViewModel_EventLoginOut;
            WebSocketService.Instance().EventAuditorEnterLiveNotice += PlayViewModel_EventAuditorEnterLiveNotice;
            WebSocketService.Instance().EventAttendeeCountNotice += PlayViewModel_EventAttendeeCountNotice;
            _init();
        }

        private void _init()
        {
            Settings.Default.PropertyChanged += Setting_PropertyChanged;
            // Settings keep visibility as strings. Exactly "0" collapses the panel, and any other
            // value, including an empty string, shows it.
            RightColumnVisible = Settings.Default.RightColumnVisible.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
            BarrageVisible = Settings.Default.BarrageVisible.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
            PropToolVisible = Settings.Default.PropToolVisible.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Keeps the three panels in sync when those Settings values change elsewhere. Other
        /// property names are ignored.
        /// </summary>
        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e == null) return;
            if (e.PropertyName == "RightColumnVisible")
            {
                RightColumnVisible = Settings.Default.RightColumnVisible.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (e.PropertyName == "BarrageVisible")
            {
                BarrageVisible = Settings.Default.BarrageVisible.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (e.PropertyName == "PropToolVisible")
            {
                PropToolVisible = Settings.Default.PropToolVisible.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void PlayViewModel_EventLoginSuccess(object sender, object e)
        {
            IsLogin = true;
        }

        private void PlayViewModel_EventLoginOut(object sender, object e)
        {
            IsLogin = false;
        }

        /// <summary>
        /// A count of zero is ignored, so the last nonzero attendee count stays displayed until
        /// Cleanup or reqData sets another.
        /// </summary>
        void PlayViewModel_EventAttendeeCountNotice(object sender, object e)
        {
            try
            {
                var packet = e as AttendeeCountNotice;
                if (packet != null && packet.iAttendeeCount != 0)
                {
                    lAttendeeCount = packet.iAttendeeCount;
                }
            }
            catch { }
        }


        void PlayViewModel_EventAuditorEnterLiveNotice(object sender, object e)
        {
            try
            {
                var packet = e as AuditorEnterLiveNotice;
                // Notices for other sub channels are dropped. Before reqData runs, lSubSid is 0,
                // so only notices whose lSubcid is 0 are accepted.
                if (packet != null && packet.lSubcid == lSubSid)
                {
                    AuditorNotice = packet;
                }
            }
            catch { }
        }

        /// <summary>
        /// Resets per-room state so the next room starts empty. Channel ids, IsLogin, PlayAction,
        /// vRecommendLives and AuditorNotice are kept. Because one try block wraps everything, an
        /// exception stops the remaining resets, including the treasure-box cleanup.
        /// </summary>
        public override void Cleanup()
        {
            try
            {
                LivingInfoRsp = null;
                WeekRankList = null;
                VipBarList = null;
                TalkAndGiftList.Clear();
                vMultiStream.Clear();
                vCndMultiStream.Clear();
                RecommendLiveVisible = Visibility.Collapsed;
                sLiveAnnouncement = "";
                lPresenterUid = 0;
                lAttendeeCount = 0;
                TreasureBoxViewModel.Instance().Cleanup();
            }
            catch { }
        }

        private ZENTERIX.GetLivingInfoRsp _LivingInfoRsp;
        public ZENTERIX.GetLivingInfoRsp LivingInfoRsp
        {
            set
            {
                Set("LivingInfoRsp", ref _LivingInfoRsp, value);
            }
            get
            {
                return _LivingInfoRsp;
            }
        }

        private long _lAttendeeCount;
        public long lAttendeeCount
        {
            set
            {
                Set("lAttendeeCount", ref _lAttendeeCount, value);
            }
            get
            {
                return _lAttendeeCount;
            }
        }

        private string _playingStreamText;
        public string PlayStreamText
        {
            get
            {
                return _playingStreamText;
            }
            set
            {
                Set("PlayStreamText", ref _playingStreamText, value);
            }
        }
        /// <summary>
        /// Starts at 1. reqPlayFvlUrl overwrites it with the requested line, then with 0 if the CDN
        /// attempt falls back.
        /// </summary>
        private int _playingStreamLine = 1;
        public int PlayingStreamLine
        {
            get
            {
                return _playingStreamLine;
            }
            set
            {
                Set("PlayingStreamLine", ref _playingStreamLine, value);
            }
        }

        private int _playingStreamRate;
        public int PlayingStreamRate
        {
            set
            {
                Set("PlayingStreamRate", ref _playingStreamRate, value);
            }
            get
            {
                return _playingStreamRate;
            }
        }

        private WeekRankListRsp _weekRankList;
        public WeekRankListRsp WeekRankList
        {
            set
            {
                Set("WeekRankList", ref _weekRankList, value);
            }
            get
            {
                return _weekRankList;
            }
        }

        private ObservableCollection<Define_TalkAndGiftInfo> _talkAndGiftList = new ObservableCollection<Define_TalkAndGiftInfo>();
        public ObservableCollection<Define_TalkAndGiftInfo> TalkAndGiftList
        {
            get { return _talkAndGiftList; }
            set { Set("TalkAndGiftList", ref _talkAndGiftList, value); }
        }

        private VipBarListRsp _vipBarList;
        public VipBarListRsp VipBarList
        {
            set
            {
                Set("VipBarList", ref _vipBarList, value);
            }
            get
            {
                return _vipBarList;
            }
        }

        private BitmapImage _userHeadImage;
        public BitmapImage UserHeadImage
        {
            set
            {
                Set("UserHeadImage", ref _userHeadImage, value);
            }
            get
            {
                return _userHeadImage;
            }
        }

        /// <summary>
        /// The toggle state for SetFullScreen. The notification name passed to Set matches the
        /// property's spelling, FullScrennVisible, which bindings must use.
        /// </summary>
        private Visibility _fullScreenVisible = Visibility.Collapsed;
        public Visibility FullScrennVisible
        {
            set
            {
                Set("FullScrennVisible", ref _fullScreenVisible, value);
            }
            get
            {
                return _fullScreenVisible;
            }
        }

        private Visibility _rightColumnVisible;
        public Visibility RightColumnVisible
        {
            set
            {
                Set("RightColumnVisible", ref _rightColumnVisible, value);
            }
            get
            {
                return _rightColumnVisible;
            }
        }

        private Visibility _barrageVisible;
        public Visibility BarrageVisible
        {
            set
            {
                Set("BarrageVisible", ref _barrageVisible, value);
            }
            get
            {
                return _barrageVisible;
            }
        }

        private Visibility _RecommendLiveVisible = Visibility.Collapsed;
        public Visibility RecommendLiveVisible
        {
            set
            {
                Set("RecommendLiveVisible", ref _RecommendLiveVisible, value);
            }
            get
            {
                return _RecommendLiveVisible;
            }
        }

        private Visibility _propToolVisible;

        public Visibility PropToolVisible
        {
            set
            {
                Set("PropToolVisible", ref _propToolVisible, value);
            }
            get
            {
                return _propToolVisible;
            }
        }

        /// <summary>
        /// Driven only by the login server's success and logout events.
        /// </summary>
        private bool _isLogin;
        public bool IsLogin
        {
            get
            {
                return _isLogin;
            }
            set
            {
                Set("IsLogin", ref _isLogin, value);
            }
        }

        /// <summary>
        /// Each command is created on first get and reused afterwards, so bindings always see one
        /// instance.
        /// </summary>
        private RelayCommand _fullScreenCmd;
        public RelayCommand FullScreenCmd
        {
            get
            {
                return _fullScreenCmd
                       ?? (_fullScreenCmd = new RelayCommand(
                           () =>
                           {
                               SetFullScreen();
                           }));
            }
        }

        private RelayCommand _rightColumnCmd;
        public RelayCommand RightColumnCmd
        {
            get
            {
                // The panel toggles below change only the view-model property and do not write
                // Settings. A later change to the matching Settings value overrides the toggle
                // through Setting_PropertyChanged.
                return _rightColumnCmd
                       ?? (_rightColumnCmd = new RelayCommand(
                           () =>
                           {
                               RightColumnVisible = RightColumnVisible == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                           }));
            }
        }

        private RelayCommand _barrageCmd;
        public RelayCommand BarrageCmd
        {
            get
            {
                return _barrageCmd
                       ?? (_barrageCmd = new RelayCommand(
                           () =>
                           {
                               BarrageVisible = BarrageVisible == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                           }));
            }
        }

        private RelayCommand _propToolCmd;
        public RelayCommand PropToolCmd
        {
            get
            {
                return _propToolCmd
                       ?? (_propToolCmd = new RelayCommand(
                           () =>
                           {
                               PropToolVisible = PropToolVisible == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;

                           }));
            }
        }

        private Visibility _playToolVisible = Visibility.Collapsed;

        public Visibility PlayToolVisible
        {
            set
            {
                Set("PlayToolVisible", ref _playToolVisible, value);
            }
            get
            {
                return _playToolVisible;
            }
        }


        /// <summary>
        /// Toggles full screen based on FullScrennVisible rather than on the window's own state, so
        /// the two must not be changed independently.
        /// </summary>
        public void SetFullScreen()
        {
            if (FullScrennVisible != Visibility.Visible)
            {
                FullScrennVisible = Visibility.Visible;
                ParentWindow.WindowStyle = WindowStyle.None;
                // Saved before maximizing, so the stored state is the one from before full screen,
                // for example Normal.
                _lastWindowState = ParentWindow.WindowState;
                ParentWindow.WindowState = WindowState.Maximized;
                // Hiding and showing the window redisplays it with the new style and state.
                ParentWindow.Hide();
                ParentWindow.Show();
            }
            else
            {
                FullScrennVisible = Visibility.Collapsed;
                ParentWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                ParentWindow.WindowState = _lastWindowState;
                // Full screen does not set Topmost, but leaving it always clears Topmost.
                ParentWindow.Topmost = false;
                ParentWindow.Hide();
                ParentWindow.Show();
            }
        }


        /// <summary>
        /// Receives the playback URL from the stream commands. It is invoked on a thread-pool
        /// thread, so any UI work inside it needs the dispatcher.
        /// </summary>
        public Action<string> PlayAction { get; set; }
        private RelayCommand<object> _streamCmd;

        public RelayCommand<object> StreamCmd
        {
            get
            {
                return _streamCmd
                       ?? (_streamCmd = new RelayCommand<object>
                           (async obj =>
                           {
                               try
                               {
                                   MultiStreamInfo tInfo = obj as MultiStreamInfo;
                                   // This command takes the presenter uid from
                                   // tStreamSettingNotice, while CdnStreamCmd takes it from
                                   // tNotice.
                                   long lPresenter = _LivingInfoRsp.tStreamSettingNotice.lPresenterUid;
                                   int iGameid = _LivingInfoRsp.tNotice.iGameId;
                                   // Passing the display name makes PlayStreamText show the
                                   // selected stream instead of the first codec-0 stream.
                                   string flv = await reqPlayFvlUrl(0, tInfo.iBitRate, iGameid, lPresenter, tInfo.sDisplayName);
                                   await Task.Run(() =>
                                   {
                                       PlayAction.Invoke(flv);
                                   });
                               }
                               catch { }
                           }));
            }
        }
        private RelayCommand<object> _cdnStreamCmd;
        public RelayCommand<object> CdnStreamCmd
        {
            get
            {
                return _cdnStreamCmd
                       ?? (_cdnStreamCmd = new RelayCommand<object>
                           (async obj =>
                           {
                               try
                               {
                                   MultiStreamInfo tInfo = obj as MultiStreamInfo;
                                   long lPresenter = _LivingInfoRsp.tNotice.lPresenterUid;
                                   int iGameid = _LivingInfoRsp.tNotice.iGameId;
                                   string flv = await reqPlayFvlUrl(1, tInfo.iBitRate, iGameid, lPresenter, tInfo.sDisplayName);
                                   await Task.Run(() =>
                                   {
                                       PlayAction.Invoke(flv);
                                   });
                               }
                               catch { }
                           }));
            }
        }

        /// <summary>
        /// Loads a room's living info and returns false only when the server reports that the room
        /// is not live. A null response or any exception still returns true, and in those cases
        /// EventLivingStart is not raised.
        /// </summary>
        public async Task<bool> reqData(long topsid, long subsid)
        {
            try
            {
                // The ids are stored before the request, so later calls use the new channel pair
                // even if this request fails.
                lTopSid = topsid;
                lSubSid = subsid;
                GetLivingInfoReq tGetLivingInfoReq = new GetLivingInfoReq();

                WebSocketService.FillReqData(tGetLivingInfoReq);
                tGetLivingInfoReq.lTopSid = topsid;
                tGetLivingInfoReq.lSubSid = subsid;

                var task = await WebSocketService.Instance().ReqDataAsync<GetLivingInfoReq, GetLivingInfoRsp>(tGetLivingInfoReq, "getLivingInfo", true, "liveui");
                GetLivingInfoRsp packet = task;

                if (packet != null)
                {
                    if (packet.bIsLiving == 0)
                    {
                        return false;
                    }
                    if (packet.tNotice != null)
                    {
                        lPresenterUid = packet.tNotice.lPresenterUid;
                        lAttendeeCount = packet.tNotice.lAttendeeCount;
                        WebSocketService.Instance().lPresenterUid = packet.tNotice.lPresenterUid;
                    }

                    // This assignment must come before the loop, because the loop reads
                    // _LivingInfoRsp.tNotice.vCdnList from the stored packet.
                    LivingInfoRsp = packet;
                    vCndMultiStream.Clear();
                    vMultiStream.Clear();
                    foreach (var multi in packet.tNotice.vMultiStreamInfo)
                    {
                        // Example: entries (codec 0, rate 100), (codec 0, rate 2000) and (codec 1,
                        // rate 2000) with two CDNs leave only the codec-0, rate-2000 entry, and it
                        // goes into both lists.
                        if (multi.iCodecType == 0)
                        {
                            if (multi.iBitRate != 100)
                            {
                                vMultiStream.Add(multi);
                                if (_LivingInfoRsp.tNotice.vCdnList.Count > 1)
                                {
                                    vCndMultiStream.Add(multi);
                                }
                            }
                        }
                    }

                    // Copying the delegate to a local first means a concurrent unsubscribe cannot
                    // null it between the check and the call.
                    var handler = EventLivingStart;
                    if (handler != null)
                        handler(_instance, true);
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Applies a stream list pushed with a begin-live notice, using the same filter as reqData.
        /// LivingInfoRsp itself is not updated here.
        /// </summary>
        public void setMultiStream(BeginLiveNotice packet)
        {
            if (packet == null || packet.vMultiStreamInfo == null)
                return;

            // Starts true, so the lists are rebuilt when no living info is cached yet.
            bool bRes = true;
            try {
                if(LivingInfoRsp != null && LivingInfoRsp.tNotice != null)
                {
                    // The rebuild is skipped only when Equals reports the cached list and the
                    // pushed list as equal.
                    bRes = LivingInfoRsp.tNotice.vMultiStreamInfo.Equals(packet.vMultiStreamInfo) ? false : true;
                }

                if (bRes)
                {
                    vCndMultiStream.Clear();
                    vMultiStream.Clear();

                    foreach (var multi in packet.vMultiStreamInfo)
                    {
                        if (multi.iCodecType == 0)
                        {
                            if (multi.iBitRate != 100)
                            {
                                vMultiStream.Add(multi);
                                // The null-conditional compare is false when vCdnList is null, so
                                // the CDN list stays empty in that case.
                                if (packet.vCdnList?.Count > 1)
                                {
                                    vCndMultiStream.Add(multi);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// 获取直播地址
        /// </summary>
        /// <param name="iRate">码率</param>
        /// <param name="lGameId">直播id</param>
        /// <param name="lTid">频道号</param>
        /// <param name="lSub">子频道号</param>
        /// <returns></returns>
        private string GetYYUrl(Int32 iRate, Int64 lGameId, Int64 lTid, Int64 lSub, Int32 sourceType)
        {
            // Worked example with lTid 100, lSub 200, source 0 and rate 500: appid 10057, leading
            // "0", rate "500", giving the path ending 100_200_100570500.flv and appid=100570500.
            // Rate 4500 switches appid to 22006 and clears the rate, giving 100_200_22006.flv.
            // Rate 2000 gives 100_200_100572000.
            Int64 lAppid = 10057;
            if (iRate == 4500)
            {
                lAppid = 22006;
                iRate = 0;
            }
            else if (iRate == 6500)
            {
                lAppid = 22007;
                iRate = 0;
            }
            else if (iRate == 8500)
            {
                lAppid = 22008;
                iRate = 0;
            }
            else if (sourceType == 2)
                lAppid = 10507;
            else if (lGameId == 2165)
                lAppid = 10057;

            // The zero pad applies only to rates from 1 to 999. A rate of 0, or one cleared by the
            // branches above, adds neither the pad nor the rate.
            String psz_q = iRate < 1000 && iRate > 0 ? "0" : "";
            String psz_rate = iRate == 0 ? "" : iRate.ToString();
            // The appid, pad and rate appear twice, once in the file name and once in the query,
            // so the two always agree.
            String url = String.Format("http://hls.stream.example/{0}_{1}_{4}{2}{3}.flv?uuid=0&appid={4}{2}{3}",
                                        lTid, lSub, psz_q, psz_rate, lAppid);
            return url;
        }

        /// <summary>
        /// Requests a token for the "WS" CDN and builds the URL from the base flv URL, the returned
        /// stream name, the anti-code query and the uid. Any failure returns an empty string, which
        /// reqPlayFvlUrl treats as the signal to fall back.
        /// </summary>
        private async Task<string> reqCdnToken(int rate, long uid, string streamname, string flvurl, bool bCnd)
        {
            try
            {
                GetCdnTokenReq tCdnTokenReq = new GetCdnTokenReq();
                // For example, stream "abc" with rate 2000 requests "abc_2000", while rate 0
                // requests plain "abc".
                string sRate = rate == 0 ? "" : ("_" + rate.ToString());
                tCdnTokenReq.stream_name =  streamname + sRate;
                tCdnTokenReq.cdn_type = "WS";

                var task = await WebSocketService.Instance().ReqDataAsync<GetCdnTokenReq, GetCdnTokenRsp>(tCdnTokenReq, "getCdnTokenInfo", true, "liveui");
                GetCdnTokenRsp packet = task;

                // A null response throws here and is caught, so it also produces an empty string.
                return string.Format("{0}/{1}.flv?{2}&uuid={3}", flvurl,
                                                                        packet.stream_name, packet.flv_anti_code, uid);
            }
            catch { }

            return "";
        }

        /// <summary>
        /// Builds the playback URL for a stream line and rate and updates the PlayingStreamLine,
        /// PlayingStreamRate and PlayStreamText display properties. It returns an empty string when
        /// no living info is loaded or on any exception.
        /// </summary>
        public async Task<string> reqPlayFvlUrl(int line, int rate, int gameid, long uid, string streamName = "")
        {
            string flvurl = "";
            try
            {
                if (LivingInfoRsp == null || LivingInfoRsp.tNotice == null)
                    return "";

                Task<string> tkLine0 = Task.Run<string>(() =>
                 {
                     return GetYYUrl(rate, gameid, lTopSid, lSubSid, 0);
                 });

                Task<string> tkLine1 = Task.Run<string>(async () =>
                {
                    string sStreamname = "";
                    string sFlvUrl = "";
                    // Uses the first "WS" entry. With none, both strings stay empty and the token
                    // request is built from the rate suffix alone.
                    foreach (var stream in LivingInfoRsp.tNotice.vStreamInfo)
                    {
                        if (stream.sCdnType == "WS")
                        {
                            sStreamname = stream.sStreamName;
                            sFlvUrl = stream.sFlvUrl;
                            break;
                        }
                    }

                    return await reqCdnToken(rate, uid, sStreamname, sFlvUrl, true);
                });

                PlayingStreamLine = line;
                PlayingStreamRate = rate;
                if (line == 1 && LivingInfoRsp.tNotice.vCdnList.Count > 1)
                {
                    flvurl = await tkLine1;
                    // An empty CDN result falls back to the direct URL and marks the stream line
                    // as 0, so the display text matches what actually plays.
                    if (flvurl == "")
                    {
                        flvurl = await tkLine0;
                        PlayingStreamLine = 0;
                    }

                }
                else
                {
                    flvurl = await tkLine0;
                }

                // With no name given, the text falls back to the first codec-0 stream's display
                // name, ignoring the bitrate-100 filter used for the lists.
                if (streamName == "")
                {
                    foreach (var streamInfo in LivingInfoRsp.tNotice.vMultiStreamInfo)
                    {
                        if (streamInfo.iCodecType == 0)
                        {
                            streamName = streamInfo.sDisplayName;
                            break;
                        }
                    }
                }
                PlayStreamText = string.Format("线路{0}（{1}）", PlayingStreamLine, streamName);
                return flvurl;
            }
            catch
            {
                return "";
            }
        }

        #region 推荐直播间
		
        /// <summary>
        /// Filled in place by reqRecommendLivesAsync. Its setter raises no notification, so
        /// swapping in a new collection would not update bindings.
        /// </summary>
        private ObservableCollection<GameLiveInfo> _vRecommendLives = new ObservableCollection<GameLiveInfo>();
        public ObservableCollection<GameLiveInfo> vRecommendLives
        {
            get { return _vRecommendLives; }
            set { _vRecommendLives = value; }
        }

        #endregion

        private string _sLiveAnnouncement = "";
        public string sLiveAnnouncement
        {
            set
            {
                Set("sLiveAnnouncement", ref _sLiveAnnouncement, value);
            }
            get
            {
                return _sLiveAnnouncement;
            }
        }

        /// <summary>
        /// A plain auto-property set by the push handler and by GetAuditorRoleAsync, with no change
        /// notification.
        /// </summary>
        public AuditorEnterLiveNotice AuditorNotice { set; get; }
    }
}
