/*
 * Collects per-broadcast statistics and the presenter announcement for the end-of-live popup. One
 * shared instance is built on the first Instance() call, and its constructor wires a 30-second
 * attendee poll and a share-notify subscription. EventBeginLive resets the counters, starts
 * polling and records a subscriber baseline. EventEndLive fixes the duration, stops polling,
 * fetches gift and subscriber totals and reports the duration. Every request goes through
 * WebSocketService.ReqDataAsync and swallows failures, so a failed fetch leaves its property
 * unchanged.
 */
using GalaSoft.MvvmLight;
using MelleNo;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using VelraNor;
using WpfNetService;

namespace PresenterModel.ViewModel
{
    class LiveOverViewModel : ViewModelBase
    {
        /// <summary>
        /// Created lazily by Instance(), so every caller of Instance(), including the popup window,
        /// shares this one object's state.
        /// </summary>
        private static LiveOverViewModel _instance;

        // 直播时长
        private DateTime _startTime = DateTime.Now;
        /// <summary>
        /// Zero means the current broadcast has not ended yet; EventEndLive relies on this to run
        /// its end-of-live work once per broadcast.
        /// </summary>
        private TimeSpan _durationTime = TimeSpan.Zero;

        // 当前最高人气
        private int _maxOnline = 0;
        /// <summary>
        /// Polls the attendee count while live; ticks arrive on the dispatcher of the thread that
        /// first calls Instance(), so handlers can set bound properties directly.
        /// </summary>
        private DispatcherTimer _attendeeTimer = new DispatcherTimer();

        // 当前收获礼物数目
        private long _giftCount = 0;

        // 当前新增粉丝数目
        private int _addSubscribeCount = 0;

        // 当前分享数
        private int _addSharedCount = 0;

        // 当前新通知 
        private string _announcement = "";
        private string _annoErrMsg = "";
        /// <summary>
        /// True once the announcement text box holds non-empty edited text; cleared on fetch, on a
        /// successful save and at live start.
        /// </summary>
        private bool _isChanged = false;
        private LiveOverViewModel()
        {
            // Only the interval is set here; the timer is started in EventBeginLive.
            _attendeeTimer.Interval = TimeSpan.FromSeconds(30);
            _attendeeTimer.Tick += new EventHandler(AttendeeTimer_Tick);
            // Subscribed once for the singleton's lifetime, so shares are counted whether or not a
            // broadcast is running; EventBeginLive zeroes the total.
            WebSocketService.Instance().EventSharedNotify += new EventHandler<object>(LiveOverViewModel_EventSharedNotify);
        }


        public static LiveOverViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new LiveOverViewModel();
            }
            return _instance;
        }

        public async Task LiveOverViewModel_EventBeginLive(object sender, object e)
        {
            _startTime = DateTime.Now;
            // Resetting DurationTime to zero re-arms EventEndLive for this broadcast.
            DurationTime = TimeSpan.Zero;
            MaxOnline = 0;
            GiftCount = 0;
            AddSubscribeCount = 0;
            AddSharedCount = 0;
            IsChanged = false;

            if(!_attendeeTimer.IsEnabled)
            {
                _attendeeTimer.Start();
            }

            // AddSubscribeCount was just zeroed, so this first fetch stores the absolute
            // subscriber total as the baseline rather than a difference.
            await ReqCurrentLiveSubscribeCountAsync();
        }
        public async Task LiveOverViewModel_EventEndLive(object sender, object e)
        {

            // Only the first end after a begin does any work; repeated end events see a non-zero
            // duration and return at once.
            if(DurationTime == TimeSpan.Zero)
            {
                // Measured from the start time recorded by EventBeginLive, or from construction
                // time if no begin came first.
                DurationTime = DateTime.Now - _startTime;

                if (_attendeeTimer.IsEnabled)
                {
                    _attendeeTimer.Stop();
                }

                // The fetches run one after another; the subscriber call turns the stored baseline
                // into the gain, e.g. baseline 1000 and now 1025 leaves 25.
                await ReqCurrentLiveGiftCountAsync();
                await ReqCurrentLiveSubscribeCountAsync();
                // The value sent is TotalMilliseconds as text, e.g. a 90-minute broadcast gives
                // 5400000.
                MelreTiaService.Instance().ReportEventById("huyalive/anchor/livetime", DurationTime.TotalMilliseconds.ToString());
            }
           
        }


        #region TIMER ATTEND

        /// <summary>
        /// async void because it is an event handler; the awaited method catches everything inside
        /// its try, so no exception reaches the dispatcher.
        /// </summary>
        private async void AttendeeTimer_Tick(object sender, EventArgs e)
        {
            await ReqLiveAttendeeCountAsync();
        }
        private async Task ReqLiveAttendeeCountAsync()
        {
            try
            {
                var reqAttendeeData = new ZENTERIX.LiveAttendeeByChannelReq();
                WebSocketService.FillReqData(reqAttendeeData);
                // Channel ids come from the presenter auth response held by NetFunc; if it is
                // missing, the exception is swallowed and this tick does nothing.
                reqAttendeeData.lChannelId = NetFunc.Instance().PersenterAuthRsp.lTid;
                reqAttendeeData.lSubChannelId = NetFunc.Instance().PersenterAuthRsp.lSid;

                var rspAttendeeData = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.LiveAttendeeByChannelReq, ZENTERIX.LiveAttendeeByChannelRsp>(reqAttendeeData,
                    "getLiveAttendeeByChannelId", false, "liveui");
                // A zero count is ignored and only a larger value replaces the peak, so MaxOnline
                // keeps the running maximum: samples 120, 90, 150 leave 150.
                if (rspAttendeeData != null && rspAttendeeData.iAttendeeCount != 0)
                {
                    if (MaxOnline < rspAttendeeData.iAttendeeCount)
                    {
                        MaxOnline = rspAttendeeData.iAttendeeCount;
                    }
                }
            }
            catch
            {
                // no hanlder
            }
        }

        #endregion

        #region CURRENT LIVE GIFT


        private async Task ReqCurrentLiveGiftCountAsync()
        {
            try
            {
                var reqCurLiveGiftCount = new ZENTERIX.QueryCurrentGiftReq();
                WebSocketService.FillReqData(reqCurLiveGiftCount);
                reqCurLiveGiftCount.lTid = NetFunc.Instance().PersenterAuthRsp.lTid;
                reqCurLiveGiftCount.lSid = NetFunc.Instance().PersenterAuthRsp.lSid;
                // Also needs the live id from the begin-live response; the total is applied only
                // when iRetCode is 0.
                reqCurLiveGiftCount.lLiveId = NetFunc.Instance().BeginLiveRsp.lLiveId;


                var rspCurLiveGiftCount = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.QueryCurrentGiftReq, ZENTERIX.QueryCurrentGiftRsp>(reqCurLiveGiftCount,
                    "queryCurrentLiveDetails", false, "PropsUIServer");
                if (rspCurLiveGiftCount != null && rspCurLiveGiftCount.iRetCode == 0)
                {
                    GiftCount = rspCurLiveGiftCount.lTotal;
                }
            }
            catch
            {
                // no hanlder
            }
        }

        #endregion

        #region CURRENT LIVE SUBSCRIBER COUNT

        private async Task ReqCurrentLiveSubscribeCountAsync()
        {
            try
            {
                var reqCurLiveSubscribeCount = new ZENTERIX.SubscribedCountReq();
                WebSocketService.FillReqData(reqCurLiveSubscribeCount);
                // Queries the count for the logged-in user, keyed by that user's lUid as text with
                // iType 2.
                reqCurLiveSubscribeCount.tTo = new ZENTERIX.Activity();
                reqCurLiveSubscribeCount.tTo.iType = 2;
                reqCurLiveSubscribeCount.tTo.sKey = LoginServer.Server.lUid.ToString();

                var rspCurLiveSubscibeCount = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.SubscribedCountReq, ZENTERIX.SubscribedCountResp>(
                    reqCurLiveSubscribeCount, "getSubscribedCount", false, "liveui");
                if (rspCurLiveSubscibeCount != null)
                {
                    // A stored value of 0 is taken as no baseline yet and the response is stored
                    // as is; otherwise the baseline is replaced by the difference. If the baseline
                    // is still 0 at the end, as after a failed begin fetch, the absolute total is
                    // shown.
                    if (AddSubscribeCount == 0)
                    {
                        AddSubscribeCount = rspCurLiveSubscibeCount.iCount;
                    }
                    else
                    {
                        AddSubscribeCount = rspCurLiveSubscibeCount.iCount - AddSubscribeCount;
                    }
                }
            }
            catch 
            {
                // no hanlder
            }
        }
        #endregion
        
        private void LiveOverViewModel_EventSharedNotify(object sender, object e)
        {
            try
            {
                // Other payload types are ignored; each notification adds its vInfos entry count,
                // e.g. three entries add 3.
                var rspSharedNotify = e as ZENTERIX.LiveSharedNotify;
                if (rspSharedNotify != null)
                {
                    AddSharedCount += rspSharedNotify.vInfos.Count();
                }
            }
            catch 
            {

            }
        }

        #region PUBLIC 
        // 直播时长
        public TimeSpan DurationTime
        {
            get
            {
                return _durationTime;
            }
            set
            {
                // MvvmLight Set stores the value and raises PropertyChanged only when it differs
                // from the current one; the setters below work the same way.
                Set(() => DurationTime, ref _durationTime, value);
            }
        }

        // 网站公告
        public string Announcement
        {
            get
            {
                return _announcement;
            }
            set
            {
                Set(() => Announcement, ref _announcement, value);
            }
        }

        // 错误信息
        public string AnnoErrMsg
        {
            get { return _annoErrMsg; }
            set {
                Set(() => AnnoErrMsg, ref _annoErrMsg, value);
            }
        }

        // 当前最高人气
        public int MaxOnline
        {
            get
            {
                return _maxOnline;
            }
            set
            {
                Set(() => MaxOnline, ref _maxOnline, value);
            }
        }

        // 当前收获礼物数目
        public long GiftCount
        {
            get
            {
                return _giftCount;
            }
            set
            {
                Set(() => GiftCount, ref _giftCount, value);
            }
        }

        // 当前新增粉丝数目
        public int AddSubscribeCount
        {
            get
            {
                return _addSubscribeCount;
            }
            set
            {
                Set(() => AddSubscribeCount, ref _addSubscribeCount, value);
            }
        }

        // 当前分享数
        public int AddSharedCount
        {
            get
            {
                return _addSharedCount;
            }
            set
            {
                Set(() => AddSharedCount, ref _addSharedCount, value);
            }
        }

        // 公告
        public bool IsChanged
        {
            get
            {
                return _isChanged;
            }
            set
            {
                Set(() => IsChanged, ref _isChanged, value);
            }
        }


        // 请求开播通知

        public async Task ReqAnnouncementAsync()
        {
            try
            {
                var reqAnnoData = new ZENTERIX.LiveAnnouncementFetchReq();
                WebSocketService.FillReqData(reqAnnoData);
                reqAnnoData.lUId = LoginServer.Server.lUid;

                var rspAnnoData = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.LiveAnnouncementFetchReq, ZENTERIX.LiveAnnouncementFetchRsp>(
                    reqAnnoData, "getPresenterLiveAnnouncement", false , "liveui");

                if(rspAnnoData != null)
                {
                    // IsChanged is cleared after the text is set so the freshly fetched
                    // announcement counts as unedited; a null response leaves both as they were.
                    Announcement = rspAnnoData.sLiveAnnouncement;
                    IsChanged = false;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sends the current Announcement; the window reads an empty returned string as success.
        /// </summary>
        public async Task<string> ReqSaveAnnouncementAsync()
        {
            try
            {
                var reqAnnoData = new ZENTERIX.LiveAnnouncementSettingReq();
                WebSocketService.FillReqData(reqAnnoData);
                reqAnnoData.sLiveAnnouncement = Announcement;

                var rspAnnoData = await WebSocketService.Instance().ReqDataAsync<ZENTERIX.LiveAnnouncementSettingReq, ZENTERIX.LiveAnnouncementSettingRsp>(
                   reqAnnoData, "setPresenterLiveAnnouncement", false , "liveui");

                if (rspAnnoData != null)
                {
                   
                    // The server's message is passed back as is, with empty meaning the save
                    // succeeded.
                    return rspAnnoData.sMessage;
                }
            }
            catch
            {

            }
            // Reached on a null response or any exception, so the window always gets a non-empty
            // error to display in those cases.
            return "保存失败，请稍后重试！";
        }
        #endregion
    }
}
