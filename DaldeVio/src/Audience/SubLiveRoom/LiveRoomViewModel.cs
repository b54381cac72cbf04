/*
 * Holds the state of the live room being watched: presenter details, the list of stream lines and
 * bit rates, playback flags, link-mic guests and recommended rooms. reqLivingInfoAsync fetches a
 * room's living info, builds lines and rates with GetCdnStream, starts playback through PlayStream
 * and the host's PlayAtion callback, and broadcasts start and bullet-subscription events. If the
 * room has no stream, it loads the presenter profile and recommendations instead. Websocket pushes
 * for start, end, attendee count, link-mic and stream settings update the same fields, mostly on
 * the UI dispatcher. Messenger live events switch the VideoStop, ShowFresh and ShowStream display
 * flags.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using DaldeVio.Audience.SubLiveRoom.RoomBullet;
using DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP;
using DaldeVio.LocalProtocol;
using DaldeVio.ViewModel;
using GarteNo;
using ZenterixModuleBase;
using MelreTia;
using System;
using System.Linq;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Wup.Jce;
using GalaSoft.MvvmLight.Threading;
using System.Collections.Generic;

namespace DaldeVio.Audience.SubLiveRoom
{
    public class LiveRoomViewModel : ViewModelBase
    {
        private static LiveRoomViewModel _instance;
        /// <summary>
        /// Creates the shared instance on the first call and returns that same object afterwards.
        /// The constructor hooks the timer, the Messenger handler and the push handlers, so that
        /// wiring happens when this first call is made.
        /// </summary>
        public static LiveRoomViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new LiveRoomViewModel();
            }
            return _instance;
        }

        /// <summary>
        /// Assigned only by ResetChatVipViewModel. InsertRoomMgrNotice forwards room-manager
        /// notices to it and drops them while it is still null.
        /// </summary>
        private ChatAndVipViewModel  ChatVipVM;

        /// <summary>
        /// Starts as an empty collection. It is set to null whenever playback starts or a
        /// recommendation request begins, and is replaced by ReqRecommendLiveItemsAsync with at
        /// most three entries.
        /// </summary>
        private ObservableCollection<ZENTERIX.GameLiveInfo> _vRecommendLive = new ObservableCollection<ZENTERIX.GameLiveInfo>();
        public MainViewModel MainVM { get { return MainViewModel.Instance(); } }

        public BulletViewModel BulletVM { get { return BulletViewModel.Instance(); } }

        /// <summary>
        /// Tracks the size of vRecommendLive; every place that nulls the collection also resets
        /// this to 0.
        /// </summary>
        private int _recommendLiveCount = 0;

        public ObservableCollection<ZENTERIX.GameLiveInfo> vRecommendLive
        {
            set { Set(ref _vRecommendLive, value); }
            get
            {
                return _vRecommendLive;
            }
        }
        public int RecommendLiveCount
        {
            set { Set(ref _recommendLiveCount, value); }
            get
            {
                return _recommendLiveCount;
            }
        }
        private string _liveRoomPath = "首页";
        public string LiveRoomPath
        {
            set { Set(ref _liveRoomPath, value); }
            get
            {
                return _liveRoomPath;
            }
        }

        /// <summary>
        /// Assigned only when a getLivingInfo response carries at least one stream. GetYYUri and
        /// GetWSURI read its tNotice, so they keep using the last room that loaded successfully.
        /// </summary>
        private ZENTERIX.GetLivingInfoRsp _LivingInfoRsp;
        public ZENTERIX.GetLivingInfoRsp LivingInfoRsp
        {
            set { Set(ref _LivingInfoRsp, value); }
            get
            {
                return _LivingInfoRsp;
            }
        }
        
        /// <summary>
        /// Set from the arguments of reqLivingInfoAsync and zeroed on PlayLeave. Used for the YY
        /// address, the broadcast live events and the re-request after a stream-setting push.
        /// </summary>
        public long lTid { get; set; }
        public long lSid { get; set; }

        private string _sAvatarUrl = "pack://application:,,,/../Resources/Images/default_photo.png";
        public string sAvatarUrl
        {
            set { Set(ref _sAvatarUrl, value); }
            get
            {
                return _sAvatarUrl;
            }
        }

        /// <summary>
        /// Push notices for start and end are matched against this uid; a notice for any other
        /// presenter is ignored.
        /// </summary>
        public long lPresenterUid { get; set; }
        /// <summary>
        /// Used only to build VideoMarkText; filled from the living info or from a start notice.
        /// </summary>
        private long lPresenterYYid
        {
            get;
            set;
        }

        private string _sLiveNick = "";
        public string sLiveNick
        {
            set { Set(ref _sLiveNick, value); }
            get
            {
                return _sLiveNick;
            }
        }
        private string _sLiveDesc = "";
        public string sLiveDesc
        {
            set { Set(ref _sLiveDesc, value); }
            get
            {
                return _sLiveDesc;
            }
        }
        private int _iGameId = 0;
        public int iGameId
        {
            set { Set(ref _iGameId, value); }
            get
            {
                return _iGameId;
            }
        }
        private string _sGameName = "";
        public string sGameName
        {
            set { Set(ref _sGameName, value); }
            get
            {
                return _sGameName;
            }
        }
        private long _lPopularity = 0;
        public long lPopularity
        {
            set { Set(ref _lPopularity, value); }
            get
            {
                return _lPopularity;
            }
        }
        /// <summary>
        /// Filled only on the no-stream path, from the presenter's most recent live.
        /// </summary>
        private int _lastStartTime = 0;
        public int LastStartTime
        {
            set { Set(ref _lastStartTime, value); }
            get
            {
                return _lastStartTime;
            }
        }

        /// <summary>
        /// Chosen by GetCdnStream and cleared at the start of each rebuild. When nothing matches it
        /// stays null, and PlayStream then plays the YY address with rate 0.
        /// </summary>
        private StreamRateInfo _PlayingStreamInfo;
        public StreamRateInfo PlayingStreamInfo
        {
            set { Set(ref _PlayingStreamInfo, value); }
            get
            {
                return _PlayingStreamInfo;
            }
        }

        private string _sPlayingRateName = "原画";
        public string sPlayingRateName
        {
            set { Set(ref _sPlayingRateName, value); }
            get
            {
                return _sPlayingRateName;
            }
        }
        /// <summary>
        /// Receives the sCheckTag of the entry last played with a valid address, in the form cdn
        /// type, underscore, bit rate (for example "WS_2000"). A view can compare it with each
        /// entry's tag.
        /// </summary>
        private string _sPlayingCheckTag = "";
        public string sPlayingCheckTag
        {
            set { Set(ref _sPlayingCheckTag, value); }
            get
            {
                return _sPlayingCheckTag;
            }
        }

        public LiveRoomViewModel()
        {
            try
            {
                //清晰度切换定时器
                changeLineTimer.Interval = new TimeSpan(0, 0, 3);
                // The timer fires 3 seconds after reqLivingInfoAsync starts it. The tick stops it
                // again, so each start gives at most one tick.
                changeLineTimer.Tick += new EventHandler(ChangeLineTimer_Tick);

                //直播生命周期消息事件，0:开播，1:下播
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), obj =>
                {
                    try
                    {
                        // Reached only by sends that pass typeof(ZenterixLiveEventType) as the
                        // token. Each event sets VideoStop, ShowFresh and ShowStream to a fixed
                        // combination.
                        if (obj == ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart)//启动播放
                        {
                            // A new play clears the recommendations and replaces the link-mic info
                            // with an empty response, so guests from a previous room are not
                            // shown.
                            IsLiving = true;
                            VideoStop = false;
                            ShowFresh = true;
                            ShowStream = true;
                            vRecommendLive = null;
                            RecommendLiveCount = 0;
                            VideoMarkText = string.Format("星光直播：{0}", lPresenterYYid);
                            LinkMicPresenterInfo = new ZENTERIX.GetLinkMicPresenterInfoRsp();
                        }
                        else if (obj == ZenterixLiveEventType.ZenterixLiveEvent_PlayLeave)//播放退出
                        {
                            // Leaving the room resets every room field to its initial value and
                            // clears the line, encode and rate values kept by Reporter. The next
                            // room therefore starts blank.
                            lTid = 0;
                            lSid = 0;
                            lPresenterUid = 0;
                            lPresenterYYid = 0;
                            lPopularity = 0;
                            sLiveNick = "";
                            sLiveDesc = "";
                            sAvatarUrl = "pack://application:,,,/../Resources/Images/default_photo.png";
                            vLineStreamInfo.Clear();
                            PlayingStreamInfo = null;
                            sPlayingRateName = "原画";
                            VideoMarkText = "";
                            sPlayingCheckTag = "";
                            VideoStop = false;
                            ShowFresh = true;
                            ShowStream = true;
                            vRecommendLive = null;
                            RecommendLiveCount = 0;
                            Reporter.Instance().SetVideoLineInfo("");
                            Reporter.Instance().SetVideoEncode("");
                            Reporter.Instance().SetVideoRate("");
                        }
                        else if (obj == ZenterixLiveEventType.ZenterixLiveEvent_VideoPlayError)//g播放错误
                        {
                            // A play error is the only event that sets VideoStop to true.
                            VideoStop = true;
                            ShowFresh = false;
                            ShowStream = false;
                        }
                        else if (obj == ZenterixLiveEventType.ZenterixLiveEvent_RestartChangeEncodeType)//重启之前hls，YY线路转码
                        {
                            VideoStop = false;
                            ShowFresh = true;
                            ShowStream = true;
                        }
                        else if (obj == ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayEnd)//主播断流
                        {
                            // A presenter ending the stream clears the mark text. Unlike
                            // PlayLeave, it keeps the room ids and presenter details, so the end
                            // view can still show them.
                            VideoStop = false;
                            IsLiving = false;
                            ShowFresh = false;
                            ShowStream = false;
                            VideoMarkText = "";
                            Reporter.Instance().SetVideoLineInfo("");
                            Reporter.Instance().SetVideoEncode("");
                            Reporter.Instance().SetVideoRate("");
                        }
                        else if (obj == ZenterixLiveEventType.ZenterixLiveEvent_AvFrameDie)//录制主播端文件，上层工具提前下播
                        {
                            // Sent by reqLivingInfoAsync when the room has no stream but the
                            // profile loaded. It shows the room as not live but keeps a mark text
                            // with the YY id.
                            VideoStop = false;
                            IsLiving = false;
                            ShowFresh = false;
                            ShowStream = false;
                            VideoMarkText = string.Format("星光直播：{0}", lPresenterYYid);
                            LinkMicPresenterInfo = new ZENTERIX.GetLinkMicPresenterInfoRsp();
                        }
                    }
                    catch
                    {
                    }
                }
                );

                // Websocket pushes arrive through ClientNet_EventWSMsgPush.
                CenterUtility.ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;
                // Room-manager notices from the chat view are routed into the current chat and VIP
                // view model.
                DravaTor.SubLayout.ChatView.RoomManager.RoomMgrViewModel.Instance().EventRoomMgrNotice += (s, tip) => InsertRoomMgrNotice(tip);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the chat view model on each call, so later room-manager notices go to the
        /// newest one. Returns null if construction throws.
        /// </summary>
        public ChatAndVipViewModel ResetChatVipViewModel()
        {
            try
            {
                ChatVipVM = new ChatAndVipViewModel();
                return ChatVipVM;
            }
            catch (Exception e)
            {
            }
            return null;
        }

        /// <summary>
        /// VideoStop, ShowFresh and ShowStream are changed only by the live-event handler in the
        /// constructor. They start as false, true and true.
        /// </summary>
        private bool _videoStop = false;
        public bool VideoStop
        {
            set { Set(ref _videoStop, value); }
            get
            {
                return _videoStop;
            }
        }
        private bool _isLiving = false;
        public bool IsLiving
        {
            set { Set(ref _isLiving, value); }
            get
            {
                return _isLiving;
            }
        }
        private bool _showFresh = true;
        public bool ShowFresh
        {
            set { Set(ref _showFresh, value); }
            get
            {
                return _showFresh;
            }
        }

        private bool _showStream = true;
        public bool ShowStream
        {
            set { Set(ref _showStream, value); }
            get
            {
                return _showStream;
            }
        }

        /// <summary>
        /// Callbacks supplied by the host view. PlayAtion receives the address to play. Both are
        /// invoked null-conditionally, so nothing happens until they are set.
        /// </summary>
        public Action<String> PlayAtion { get; set; }
        public Action StopAtion { get; set; }

        //直播音量控制
        private int _liveVolume = 100;
        public int LiveVolume
        {
            set { Set(ref _liveVolume, value); }
            get
            {
                return _liveVolume;
            }
        }
        public int OldLiveVolume { get; set; } = 100;
        /// <summary>
        /// Together with lLastLiveId, this remembers the last start notice, so a repeated notice
        /// for the same live and stream does not restart playback.
        /// </summary>
        private String sLastStreamName = "";
        /// <summary>
        /// Incremented by every reqLivingInfoAsync call. A response is used only if no newer call
        /// has started while it was awaited.
        /// </summary>
        private int iLivingInfoReqSeq = 0;
        /// <summary>
        /// Routes each push by its iUri and decodes sMsg into the matching Jce notice type. Work
        /// that touches bound collections or starts playback is marshalled to the UI thread.
        /// </summary>
        private void ClientNet_EventWSMsgPush(object sender, ZENTERIX.WSPushMessage e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }
                // Start notice. It is applied only when it is for the presenter already loaded in
                // this room.
                if (e.iUri == 8000)//开播通知
                {
                    JceInputStream jis = new JceInputStream(e.sMsg.ToArray());
                    ZENTERIX.BeginLiveNotice beginLiveNotice = new ZENTERIX.BeginLiveNotice();
                    beginLiveNotice.ReadFrom(jis);
                    bool bPlaying = true;
                    if (beginLiveNotice.lPresenterUid != lPresenterUid)
                    {
                        return;
                    }
                    // Example: the previous notice had live id 5 and first stream "a". Another
                    // notice with 5 and "a" rebuilds the lines but does not replay. A notice with
                    // live id 6 replays.
                    if (lLastLiveId == beginLiveNotice.lLiveId && beginLiveNotice.vStreamInfo != null &&
                               beginLiveNotice.vStreamInfo.Count > 0 &&
                               sLastStreamName == beginLiveNotice.vStreamInfo[0].sStreamName)
                    {
                        bPlaying = false;
                    }
                    lLastLiveId = beginLiveNotice.lLiveId;
                    if (beginLiveNotice.vStreamInfo != null && beginLiveNotice.vStreamInfo.Count > 0)
                    {
                        sLastStreamName = beginLiveNotice.vStreamInfo[0].sStreamName;
                    }
                    lPresenterUid = beginLiveNotice.lPresenterUid;
                    lPresenterYYid = beginLiveNotice.lYYId;
                    sAvatarUrl = beginLiveNotice.sAvatarUrl;
                    sLiveDesc = beginLiveNotice.sLiveDesc;
                    sLiveNick = beginLiveNotice.sNick;
                    sGameName = beginLiveNotice.sGameName;
                    iGameId = beginLiveNotice.iGameId;
                    lPopularity = beginLiveNotice.lAttendeeCount;

                    // Rebuilds the lines, plays the chosen stream unless this is a repeat, and
                    // then broadcasts the same two events that reqLivingInfoAsync sends.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        vRecommendLive = null;
                        RecommendLiveCount = 0;
                        GetCdnStream(beginLiveNotice.iPCDefaultBitRate, beginLiveNotice.vMultiStreamInfo, beginLiveNotice.vStreamInfo, beginLiveNotice.vCdnList);
                        if (bPlaying)
                        {
                            PlayStream(PlayingStreamInfo);
                        }
                        //开始通知订阅侧流程
                        CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart, lPresenterUid, lTid, lSid, iGameId);
                        //开启视频的弹幕订阅
                        CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_VideoBulletMsgSub, lPresenterUid, lTid, lSid, iGameId);
                    });
                }
                else if (e.iUri == 8001)//停播通知
                {
                    JceInputStream jis = new JceInputStream(e.sMsg.ToArray());
                    ZENTERIX.EndLiveNotice endLiveNotice = new ZENTERIX.EndLiveNotice();
                    endLiveNotice.ReadFrom(jis);
                    // End notice. It is handled only for the current presenter.
                    if (endLiveNotice.lPresenterUid == lPresenterUid)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                        {
                            // Playback is stopped before the end event is broadcast, and
                            // recommended rooms are then loaded for the end view.
                            StopAtion?.Invoke();

                            CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayEnd, 0, 0, 0, 0);
                            await ReqRecommendLiveItemsAsync();
                        });
                    }
                }
                else if (e.iUri == 8006)//在线人数通知
                {
                    JceInputStream jis = new JceInputStream(e.sMsg.ToArray());
                    ZENTERIX.AttendeeCountNotice attendanceCountNotice = new ZENTERIX.AttendeeCountNotice();
                    attendanceCountNotice.ReadFrom(jis);
                    // Only the viewer count changes. This runs on the push thread, not through the
                    // dispatcher.
                    lPopularity = attendanceCountNotice.iAttendeeCount;
                }
                else if (e.iUri == 42008) //主播连麦状态改变通知
                {
                    JceInputStream jis = new JceInputStream(e.sMsg.ToArray());
                    ZENTERIX.LinkMicStatusChangeNotice ChangeNotice = new ZENTERIX.LinkMicStatusChangeNotice();
                    ChangeNotice.ReadFrom(jis);
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Link-mic changes rebuild LinkMicPresenterInfo with the same filtering
                        // used by ReqGetLinkMicPresenterInfoAsync.
                        HandleLMStatusChangeNotice(ChangeNotice);

                    });
                }
                else if (e.iUri == 8002)//码率通知
                {
                    JceInputStream jis = new JceInputStream(e.sMsg.ToArray());
                    ZENTERIX.StreamSettingNotice StreamSettingNotice = new ZENTERIX.StreamSettingNotice();
                    StreamSettingNotice.ReadFrom(jis);
                    DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                    {
                        CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_StreamSettingChanged, lPresenterUid, 0, 0, 0);
                        // A stream-setting change reloads the current room with its stored ids.
                        // This rebuilds the lines and restarts playback.
                        await reqLivingInfoAsync(lTid, lSid, lPresenterUid); //重新请求直播信息
                    });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Loads one room and returns true only when it has a stream that was set up for play. It
        /// returns false for a superseded call, for a room without a stream, and on any exception.
        /// </summary>
        public async Task<bool> reqLivingInfoAsync(long tid, long sid, long PresenterUid)
        {
            try
            {
                // Hides the line-change prompt; the timer started below turns it to 1 three
                // seconds after a successful load.
                ShowChangeLine = -1;
                string s = string.Format("LiveRoomViewModel.reqLivingInfoAsync,tid={0},sid={1},presenterUid={2}",
                    tid, sid, PresenterUid);
                LogUtility.MainLog.Info(s);
                sAvatarUrl = "pack://application:,,,/../Resources/Images/default_photo.png";
                ZENTERIX.GetLivingInfoReq tReq = new ZENTERIX.GetLivingInfoReq();
                tReq.tId = new ZENTERIX.UserId();
                tReq.lTopSid = tid;
                tReq.lSubSid = sid;
                tReq.lPresenterUid = PresenterUid;
                // The ids are stored before the await, so pushes that arrive while the request is
                // pending are already matched against the new presenter.
                lTid = tid;
                lSid = sid;
                lPresenterUid = PresenterUid;
                int iReqSeq = ++iLivingInfoReqSeq;
                ZENTERIX.GetLivingInfoRsp livinginfo = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetLivingInfoReq, ZENTERIX.GetLivingInfoRsp>(
                    tReq, "getLivingInfo", true, "liveui");
                // Example: call A takes sequence 1 and call B takes 2. If A's response comes back
                // after B started, 1 is not 2 and A returns false without touching the room.
                if (iReqSeq != iLivingInfoReqSeq)
                {
                    return false;
                }
                if (livinginfo != null && livinginfo.tNotice != null && livinginfo.tNotice.vStreamInfo != null &&
                        livinginfo.tNotice.vStreamInfo.Count > 0)
                {
                    LivingInfoRsp = livinginfo;
                    // Line or rate switching is offered only when there is more than one rate or
                    // more than one stream line.
                    if (livinginfo.tNotice.vMultiStreamInfo.Count() <= 1 && livinginfo.tNotice.vStreamInfo.Count() <= 1)
                    {
                        canChangeLine = false;
                    }
                    else
                    {
                        canChangeLine = true;
                    }
                    sAvatarUrl = LivingInfoRsp.tNotice.sAvatarUrl;
                    sLiveDesc = LivingInfoRsp.tNotice.sLiveDesc;
                    sLiveNick = LivingInfoRsp.tNotice.sNick;
                    sGameName = LivingInfoRsp.tNotice.sGameName;
                    iGameId = LivingInfoRsp.tNotice.iGameId;
                    lPopularity = LivingInfoRsp.tNotice.lAttendeeCount;
                    lPresenterYYid = LivingInfoRsp.tNotice.lYYId;
                    ShowChangeLine = -1;
                    changeLineTimer.Start();
                    // GetCdnStream must run before PlayStream, because it chooses
                    // PlayingStreamInfo from this response.
                    GetCdnStream(LivingInfoRsp.tNotice.iPCDefaultBitRate, LivingInfoRsp.tNotice.vMultiStreamInfo, LivingInfoRsp.tNotice.vStreamInfo, LivingInfoRsp.tNotice.vCdnList);
                    PlayStream(PlayingStreamInfo);
                    //开始通知订阅侧流程
                    CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart, lPresenterUid, tid, sid, iGameId);
                    //开启视频的弹幕订阅
                    CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_VideoBulletMsgSub, lPresenterUid, tid, sid, iGameId);

                    LocalRecordItem item = new LocalRecordItem();
                    item.lUid = PresenterUid;
                    item.lTid = tid;
                    item.lSid = sid;
                    item.sGameName = sGameName;
                    item.sLiveDesc = sLiveDesc;
                    item.sPresenter = sLiveNick;
                    item.sIconUri = sAvatarUrl;
                    // Sent through the default Messenger with no token, to whichever receivers
                    // registered for LocalRecordItem.
                    Messenger.Default.Send(item);
                    // Link-mic guests are loaded before the reporter is updated. A failure there
                    // is swallowed inside that method and does not change the true result.
                    await ReqGetLinkMicPresenterInfoAsync();
                    int iCurGameId = livinginfo.tNotice.iGameId;
                    // Example: tid 10 and sid 20 give the live id "10/20".
                    string sCurLiveId = tid + "/" + sid;
                    Reporter.Instance().SetPresenterUid(PresenterUid, iCurGameId, sCurLiveId);

                    return true;
                }
                else
                {
                    // With no stream, the room is shown from the presenter's most recent live in
                    // the user profile.
                    ZENTERIX.GetUserProfileReq tReq2 = new ZENTERIX.GetUserProfileReq();
                    tReq2.tId = new ZENTERIX.UserId();
                    tReq2.lUid = PresenterUid;
                    ZENTERIX.GetUserProfileRsp rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetUserProfileReq, ZENTERIX.GetUserProfileRsp>(
                    tReq2, "getUserProfile", true, "huyauserui");
                    if (rsp != null)
                    {
                        sAvatarUrl = rsp.tUserProfile.tRecentLive.sAvatarUrl;
                        sLiveNick = rsp.tUserProfile.tRecentLive.sNick;
                        iGameId = rsp.tUserProfile.tRecentLive.iGameId;
                        sLiveDesc = rsp.tUserProfile.tRecentLive.sLiveDesc;
                        sGameName = rsp.tUserProfile.tRecentLive.sGameName;
                        lPopularity = rsp.tUserProfile.tRecentLive.iAttendeeCount;
                        LastStartTime = rsp.tUserProfile.tRecentLive.iStartTime;
                        CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_AvFrameDie, lPresenterUid, tid, sid, iGameId);
                    }
                    // Recommendations load even when the profile request returned null.
                    await ReqRecommendLiveItemsAsync();
                }
            }
            catch
            {
                LogUtility.MainLog.Fatal("Exception:LiveRoomViewModel.reqLivingInfoAsync");
            }

            return false;
        }

        //清晰度切换显示定时器
        DispatcherTimer changeLineTimer = new DispatcherTimer();
        /// <summary>
        /// Moves ShowChangeLine to 1 only if it is still -1, so a value set elsewhere in the
        /// meantime is kept.
        /// </summary>
        private void ChangeLineTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                changeLineTimer.Stop();
                if (ShowChangeLine == -1)
                {
                    ShowChangeLine = 1;
                }
            }
            catch
            {
            }
        }
        private bool _canChangeLine = true;
        public bool canChangeLine
        {
            set { Set(ref _canChangeLine, value); }
            get
            {
                return _canChangeLine;
            }
        }
        private int _showChangeLine = -1;    //-1用来区分直接修改还是更换房间
        public int ShowChangeLine
        {
            set { Set(ref _showChangeLine, value); }
            get
            {
                return _showChangeLine;
            }
        }

        /// <summary>
        /// Builds the YY address from the last loaded room's game and the stored room ids. Returns
        /// an empty string if no room is loaded or the builder throws.
        /// </summary>
        public string GetYYUri(int iRate)
        {
            try
            {
                return MakeupPlayURI.MakeupYYURI(iRate, LivingInfoRsp.tNotice.iGameId, lTid, lSid, 0);
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// Uses the first stream entry whose cdn type is "WS". If there is none, empty name and url
        /// are passed to the address builder.
        /// </summary>
        public async Task<string> GetWSURI(int iRate)
        {
            try
            {
                if (LivingInfoRsp != null && LivingInfoRsp.tNotice != null)
                {
                    //创建URL
                    string stream_name = "";
                    string flv_url = "";
                    foreach (ZENTERIX.StreamInfo streaminfo in LivingInfoRsp.tNotice.vStreamInfo)
                    {
                        if (streaminfo.sCdnType == "WS")
                        {
                            stream_name = streaminfo.sStreamName;
                            flv_url = streaminfo.sFlvUrl;
                            break;
                        }
                    }
                    return await MakeupPlayURI.MakeupWSAsync(iRate, LivingInfoRsp.tNotice.lPresenterUid, stream_name, flv_url);
                }
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// Builds an address from the bit rate and stream of one line entry. Any exception,
        /// including a null entry, yields an empty string.
        /// </summary>
        public async Task<string> GetCdnUri(StreamRateInfo stream)
        {
            try
            {
                int iRate = stream.MultiStreamInfo.iBitRate;
                string stream_name = stream.StreamInfo.sStreamName;
                string flv_url = stream.StreamInfo.sFlvUrl;
                long lPresenterUid = stream.StreamInfo.lPresenterUid;
                return await MakeupPlayURI.MakeupWSAsync(iRate, lPresenterUid, stream_name, flv_url);
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// Holds one LineInfo per stream whose iPCPriorityRate is not -1, each with its own list of
        /// rate entries. It is rebuilt by GetCdnStream and cleared on PlayLeave.
        /// </summary>
        private ObservableCollection<LineInfo> _vLineStreamInfo = new ObservableCollection<LineInfo>();   //所有线路
        public ObservableCollection<LineInfo> vLineStreamInfo
        {
            set { Set(ref _vLineStreamInfo, value); }
            get
            {
                return _vLineStreamInfo;
            }
        }

        private Random rnd = new Random();
        //建立码率流列表
        private void GetCdnStream(int iPcDefaultRate,
            System.Collections.Generic.List<ZENTERIX.MultiStreamInfo> vMultiStreamInfo,
            System.Collections.Generic.List<ZENTERIX.StreamInfo> vStreamInfo, List<string> vCdnList)
        {
            try
            {
                // Also fills sPlayingRateName and picks PlayingStreamInfo, which is the first
                // entry on the randomly chosen cdn at the default rate's position.
                vLineStreamInfo.Clear();
                PlayingStreamInfo = null;
                if (vMultiStreamInfo == null || vMultiStreamInfo.Count == 0)
                {
                    return;
                }
                if (vStreamInfo == null || vStreamInfo.Count == 0)
                {
                    return;
                }
                bool bCheckOldYYEncode = false;
                bool bNoWriteOldYYLine = false;
                // The lines and PlayingStreamInfo are cleared before the guards. On empty input
                // PlayingStreamInfo stays null and callers fall back to the YY address.

                double iPlayCdn = rnd.Next() % 100 + 1;
                String sPlayCdnType = "OLD_YY";
                // Weighted pick: the draw is 1 to 100, and each stream's iPCPriorityRate is
                // subtracted until one covers the rest. Example: WS 30 and AL 70 with a draw of 45
                // gives 45 minus 30, leaving 15, and AL is picked. If none covers it, OLD_YY
                // stays.
                foreach (ZENTERIX.StreamInfo infos in vStreamInfo)
                {
                    if (infos.iPCPriorityRate >= iPlayCdn)
                    {
                        sPlayCdnType = infos.sCdnType;
                        break;
                    }
                    iPlayCdn -= infos.iPCPriorityRate;
                }

                int iChoseRatePlay = 0;
                //默认码率是原画，且是转码流
                sPlayingRateName = vMultiStreamInfo[0].sDisplayName;
                //获取播放码率
                for (int i = (vMultiStreamInfo.Count - 1); i >= 0; i--)
                {
                    if (vMultiStreamInfo[i].iBitRate == iPcDefaultRate)
                    {
                        iChoseRatePlay = i;
                        sPlayingRateName = vMultiStreamInfo[i].sDisplayName;
                        break;
                    }
                }
                // Example: entries codec 1, then 2000, then 500, with a default of 9999. No match
                // gives 0, which is codec 1, so the choice moves to 1 and the 2000 entry is
                // picked.
                if (iChoseRatePlay == 0 && vMultiStreamInfo[0].iCodecType == 1)
                {
                    iChoseRatePlay += 1;
                }
                int nLineNameNum = 6;//代表从线路6开始递增
                foreach (ZENTERIX.StreamInfo streaminfo in vStreamInfo)
                {
                    // Streams with iPCPriorityRate -1 get no line, so they can neither be picked
                    // for play nor chosen by the user.
                    if (streaminfo.iPCPriorityRate != -1)
                    {
                        string sLineName = "";
                        if (streaminfo.sCdnType == "OLD_YY")
                        {
                            sLineName = "线路0：";
                        }
                        else if (streaminfo.sCdnType == "WS")
                        {
                            sLineName = "线路1：";
                        }
                        else if (streaminfo.sCdnType == "AL")
                        {
                            sLineName = "线路3：";
                        }
                        else if (streaminfo.sCdnType == "ZENTERIX")
                        {
                            sLineName = "线路4：";
                        }
                        else if (streaminfo.sCdnType == "TX")
                        {
                            sLineName = "线路5：";
                        }
                        else
                        {
                            sLineName = "线路" + nLineNameNum.ToString() + "：";
                            ++nLineNameNum;
                        }
                        LineInfo line = new LineInfo();
                        line.sLineName = sLineName;
                        line.vStreamRateInfo = new ObservableCollection<StreamRateInfo>();
                        // The index counts every rate entry, including codec-type-1 entries that
                        // get no row, so it stays aligned with the position held in
                        // iChoseRatePlay.
                        int index = 0;
                        foreach (ZENTERIX.MultiStreamInfo multistreaminfo in vMultiStreamInfo)
                        {
                            if (multistreaminfo.iCodecType == 1)
                            {
                                // Both flags live outside the stream loop. After a codec-type-1
                                // entry, the next rate entry on an OLD_YY line is rewritten with
                                // bit rate 0.
                                bCheckOldYYEncode = true;
                                bNoWriteOldYYLine = true;
                                ++index;
                            }
                            else
                            {
                                ZENTERIX.MultiStreamInfo rateinfo = multistreaminfo;
                                if (bCheckOldYYEncode && bNoWriteOldYYLine && streaminfo.sCdnType == "OLD_YY")
                                {
                                    bNoWriteOldYYLine = false;
                                    // This line gets its own copy of the entry, so the zero
                                    // does not show through the other lines.
                                    rateinfo = new ZENTERIX.MultiStreamInfo();
                                    rateinfo.iCodecType = multistreaminfo.iCodecType;
                                    rateinfo.sDisplayName = multistreaminfo.sDisplayName;
                                    rateinfo.iBitRate = 0;//改为0，表示忽视这条线路
                                }
                                StreamRateInfo stream = new StreamRateInfo();
                                stream.MultiStreamInfo = rateinfo;
                                stream.StreamInfo = streaminfo;
                                // Example: cdn type WS with bit rate 2000 gives "WS_2000". The
                                // rewritten OLD_YY entry gives "OLD_YY_0".
                                stream.sCheckTag = streaminfo.sCdnType + "_" + rateinfo.iBitRate.ToString();
                                line.vStreamRateInfo.Add(stream);
                                // Only the first match is kept, because PlayingStreamInfo was
                                // cleared at the start.
                                if (sPlayCdnType == streaminfo.sCdnType && index == iChoseRatePlay
                                    && PlayingStreamInfo == null)
                                {
                                    PlayingStreamInfo = stream;
                                }
                                ++index;
                            }
                        }
                        vLineStreamInfo.Add(line);
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Callers do not await this method. OLD_YY entries get the YY address built from their bit
        /// rate, and other entries get the cdn address.
        /// </summary>
        public async void PlayStream(StreamRateInfo stream)
        {
            try
            {
                String strFlv = "";

                if (stream != null)
                {
                    if (stream.StreamInfo.sCdnType == "OLD_YY")
                    {
                        strFlv = GetYYUri(stream.MultiStreamInfo.iBitRate);
                    }
                    else
                    {
                        strFlv = await GetCdnUri(stream);
                    }
                    Reporter.Instance().SetVideoLineInfo(stream.StreamInfo.sCdnType);
                }
                String infos = string.Format("flv_url = {0}", strFlv);
                LogUtility.MainLog.Info(infos);
                // The address is valid only when stream is not null, so stream can be read here.
                // For a null stream or a bad address, the YY address with rate 0 is played and the
                // displayed rate is left as it was.
                if (Uri.IsWellFormedUriString(strFlv, UriKind.Absolute))
                {
                    sPlayingRateName = stream.MultiStreamInfo.sDisplayName;
                    sPlayingCheckTag = stream.sCheckTag;
                    PlayAtion?.Invoke(strFlv);
                    Reporter.Instance().SetVideoRate(sPlayingRateName);
                }
                else
                {
                    PlayAtion?.Invoke(GetYYUri(0));
                }
                // The encode value sent to Reporter is always "h264", whatever stream was chosen.
                Reporter.Instance().SetVideoEncode("h264");

            }
            catch
            {
            }
        }


        //实现视频关注动态展示
        private async Task ReqRecommendLiveItemsAsync()
        {
            try
            {
                // Asks for the first page of three rooms in the current game's section.
                ZENTERIX.MGetLiveListReq tReq = new ZENTERIX.MGetLiveListReq();
                tReq.tId = CenterUtility.ClientNet.UserId;
                tReq.iSectionId = iGameId;
                tReq.iPage = 0;
                tReq.iPageSize = 3;

                vRecommendLive = null;
                RecommendLiveCount = 0;
                ZENTERIX.MGetLiveListRsp rsp = await
                CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.MGetLiveListReq, ZENTERIX.MGetLiveListRsp>(tReq, "getMLiveList", true, "liveui");
                // An empty or failed answer is retried once with section 0.
                if (rsp == null || rsp.vLives == null || rsp.vLives.Count == 0)
                {
                    tReq.iSectionId = 0;
                    rsp = await
                    CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.MGetLiveListReq, ZENTERIX.MGetLiveListRsp>(tReq, "getMLiveList", true, "liveui");
                }
                if (rsp != null && rsp.vLives != null)
                {
                    ObservableCollection<ZENTERIX.GameLiveInfo> bl = new ObservableCollection<ZENTERIX.GameLiveInfo>();
                    // Copies at most three rooms into a new collection, which is assigned as a
                    // whole so the binding sees one change.
                    for (int i = 0; i < 3; ++i)
                    {
                        if (i >= rsp.vLives.Count)
                        {
                            break;
                        }
                        bl.Add(rsp.vLives[i]);
                    }
                    vRecommendLive = bl;
                    RecommendLiveCount = vRecommendLive.Count;
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Live id from the last start notice; compared with the next one together with
        /// sLastStreamName.
        /// </summary>
        private long lLastLiveId = 0;

        private string _videoMarkText = "";
        public string VideoMarkText
        {
            set { Set(ref _videoMarkText, value); }
            get
            {
                return _videoMarkText;
            }
        }

        //实现视频的连麦状态信息
        private ZENTERIX.GetLinkMicPresenterInfoRsp _linkMicPresenterInfo = new ZENTERIX.GetLinkMicPresenterInfoRsp();
        /// <summary>
        /// Replaced with a new object on every update, never changed in place, so bindings always
        /// see a new reference.
        /// </summary>
        public ZENTERIX.GetLinkMicPresenterInfoRsp LinkMicPresenterInfo
        {
            set { Set(ref _linkMicPresenterInfo, value); }
            get
            {
                return _linkMicPresenterInfo;
            }
        }

        /// <summary>
        /// Builds a new response from the server's copy. It skips the current presenter and guests
        /// with a zero channel, a zero sub-channel or an empty avatar, and keeps at most four
        /// guests.
        /// </summary>
        private async Task ReqGetLinkMicPresenterInfoAsync()
        {
            try
            {
                ZENTERIX.GetLinkMicPresenterInfoReq req = new ZENTERIX.GetLinkMicPresenterInfoReq();
                req.tId = CenterUtility.ClientNet.UserId;
                req.lUid = lPresenterUid;
                ZENTERIX.GetLinkMicPresenterInfoRsp rsp = await
                CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetLinkMicPresenterInfoReq, ZENTERIX.GetLinkMicPresenterInfoRsp>(req, "getLinkMicPresenterListByUid", true, "liveui");
                if (rsp != null)
                {
                    ZENTERIX.GetLinkMicPresenterInfoRsp info = new ZENTERIX.GetLinkMicPresenterInfoRsp();
                    info.lLMSessionId = rsp.lLMSessionId;
                    info.iLinkMicStatus = rsp.iLinkMicStatus;
                    info.lOwnerUid = rsp.lOwnerUid;
                    info.vLMPresenterInfos = new List<ZENTERIX.LMPresenterInfo>();
                    if (rsp.vLMPresenterInfos != null)
                    {
                        foreach (ZENTERIX.LMPresenterInfo val in rsp.vLMPresenterInfos)
                        {
                            if (val.lUid == lPresenterUid)//去掉当前主播，如果该主播在其他房间进行连线
                            {
                                continue;
                            }
                            if (val.lChannelId == 0 || val.lSubChannelId == 0 || val.sAvatarUrl.Length == 0)//去掉不合法的嘉宾
                            {
                                continue;
                            }
                            info.vLMPresenterInfos.Add(val);
                            if (info.vLMPresenterInfos.Count >= 4)
                            {
                                break;
                            }
                        }
                    }

                    LinkMicPresenterInfo = info;
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Applies the same filter and four-guest cap to a pushed link-mic change. A change to the
        /// filter has to be made here and in ReqGetLinkMicPresenterInfoAsync.
        /// </summary>
        private void HandleLMStatusChangeNotice(ZENTERIX.LinkMicStatusChangeNotice ChangeNotice)
        {
            try
            {
                if (ChangeNotice == null)
                {
                    return;
                }
                ZENTERIX.GetLinkMicPresenterInfoRsp info = new ZENTERIX.GetLinkMicPresenterInfoRsp();
                info.lLMSessionId = ChangeNotice.lLMSessionId;
                info.iLinkMicStatus = ChangeNotice.iLinkMicStatus;
                info.lOwnerUid = ChangeNotice.lOwnerUid;
                info.vLMPresenterInfos = new List<ZENTERIX.LMPresenterInfo>();
                if (ChangeNotice.vLMPresenterInfos != null)
                {
                    foreach (ZENTERIX.LMPresenterInfo val in ChangeNotice.vLMPresenterInfos)
                    {
                        if (val.lUid == lPresenterUid)//去掉当前主播，如果该主播在其他房间进行连线
                        {
                            continue;
                        }
                        if (val.lChannelId == 0 || val.lSubChannelId == 0 || val.sAvatarUrl.Length == 0)//去掉不合法的嘉宾
                        {
                            continue;
                        }
                        info.vLMPresenterInfos.Add(val);
                        if (info.vLMPresenterInfos.Count >= 4)
                        {
                            break;
                        }
                    }
                }

                LinkMicPresenterInfo = info;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Forwards a room-manager notice to the chat view model set by ResetChatVipViewModel. It
        /// does nothing while that model is null.
        /// </summary>
        public void InsertRoomMgrNotice(string content)
        {
            try
            {
                if (ChatVipVM != null)
                {
                    ChatVipVM.InsertRoomManagerNotice(content);
                }
            }
            catch (Exception e)
            {
            }
        }
    }

}
