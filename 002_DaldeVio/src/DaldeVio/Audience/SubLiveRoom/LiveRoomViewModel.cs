/*
 * Declares the line and stream-rate items shown in the line picker, along with the shared state of
 * the live room view model. LiveRoomViewModel is reached through Instance(). Its constructor
 * subscribes to live-room messages and to the network push event, so this wiring is set up once
 * for each created instance. Room fields are filled by reqLivingInfoAsync and the push handler,
 * read by the page and the stream code, and reset when a RoomClose message arrives.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DaldeVio.Audience.SubLiveRoom.RoomBullet;
using DaldeVio.ViewModel;
using ZenterixModuleBase;
using System;
using System.Collections.ObjectModel;

namespace DaldeVio.Audience.SubLiveRoom
{
    /// <summary>
    /// One playback line, meaning one CDN, with its bitrate options; GetCdnStream builds these.
    /// </summary>
    public class LineInfo : ViewModelBase
    {
        private string _sLineName = "";
        public string sLineName
        {
            get { return _sLineName; }
            set { Set("sLineName", ref _sLineName, value); }
        }

        private ObservableCollection<StreamRateInfo> _vStreamRateInfo;
        public ObservableCollection<StreamRateInfo> vStreamRateInfo
        {
            get { return _vStreamRateInfo; }
            set { Set("vStreamRateInfo", ref _vStreamRateInfo, value); }
        }
    }

    /// <summary>
    /// Pairs a bitrate entry with the CDN stream it is played from; sCheckTag is the CDN type plus
    /// the bitrate, for example WS_2000.
    /// </summary>
    public class StreamRateInfo : ViewModelBase
    {
        public string sCheckTag { get; set; }
        private ZENTERIX.MultiStreamInfo _multiStreamInfo;
        public ZENTERIX.MultiStreamInfo MultiStreamInfo
        {
            get { return _multiStreamInfo; }
            set { Set("MultiStreamInfo", ref _multiStreamInfo, value); }
        }
        private ZENTERIX.StreamInfo _streamInfo;
        public ZENTERIX.StreamInfo StreamInfo
        {
            get { return _streamInfo; }
            set { Set("StreamInfo", ref _streamInfo, value); }
        }
    }

    public partial class LiveRoomViewModel : ViewModelBase
    {
        private static LiveRoomViewModel _instance;
        /// <summary>
        /// Creates the shared instance on the first call; later calls return the same object.
        /// </summary>
        public static LiveRoomViewModel Instance()
        {
            if (null == _instance)
                _instance = new LiveRoomViewModel();
            return _instance;
        }

        public MainViewModel MainVM { get { return MainViewModel.Instance(); } }
        public BulletViewModel BulletVM {  get { return BulletViewModel.Instance(); } }

        private ZENTERIX.GetLivingInfoRsp _LivingInfoRsp;
        public ZENTERIX.GetLivingInfoRsp LivingInfoRsp
        {
            get { return _LivingInfoRsp; }
            set { Set("LivingInfoRsp", ref _LivingInfoRsp, value); }
        }
        /// <summary>
        /// lTid, lSid and lPresenterUid are plain properties without change notification, so
        /// bindings are not refreshed when they change.
        /// </summary>
        public long lTid { get; set; }
        public long lSid { get; set; }
        private string _sAvatarUrl = "";//头像URL
        public string sAvatarUrl
        {
            get { return _sAvatarUrl; }
            set { Set("sAvatarUrl", ref _sAvatarUrl, value); }
        }

        public long lPresenterUid { get; set; }   //主播UID
        private string _sLiveNick = "";//主播昵称
        public string sLiveNick
        {
            get { return _sLiveNick; }
            set { Set("sLiveNick", ref _sLiveNick, value); }
        }
        private string _sLiveDesc = "";//直播标题
        public string sLiveDesc
        {
            get { return _sLiveDesc; }
            set { Set("sLiveDesc", ref _sLiveDesc, value); }
        }
        private int _iGameId;//直播类别
        public int iGameId
        {
            get { return _iGameId; }
            set { Set("iGameId", ref _iGameId, value); }
        }

        private string _sGameName;//直播类别
        public string sGameName
        {
            get { return _sGameName; }
            set { Set("sGameName", ref _sGameName, value); }
        }
        private long _lPopularity = 0;//人气
        public long lPopularity
        {
            get { return _lPopularity; }
            set { Set("lPopularity", ref _lPopularity, value); }
        }

        /// <summary>
        /// Chosen by GetCdnStream and passed to PlayStream; it is null when no stream matched the
        /// chosen CDN and position.
        /// </summary>
        private StreamRateInfo _PlayingStreamInfo = null;//当前播放流
        public StreamRateInfo PlayingStreamInfo
        {
            get { return _PlayingStreamInfo; }
            set { Set("PlayingStreamInfo", ref _PlayingStreamInfo, value); }
        }
        private string _sPlayingRateName = "原画";//当前清晰度
        public string sPlayingRateName
        {
            get
            {
                return _sPlayingRateName;
            }
            set { Set("sPlayingRateName", ref _sPlayingRateName, value); }
        }
        /// <summary>
        /// Holds the tag of the stream PlayStream last started, in the same format as
        /// StreamRateInfo.sCheckTag.
        /// </summary>
        private string _sPlayingCheckTag = "";//当前CheckTag
        public string sPlayingCheckTag
        {
            get
            {
                return _sPlayingCheckTag;
            }
            set { Set("sPlayingCheckTag", ref _sPlayingCheckTag, value); }
        }


        private bool _videoStop = false;
        public bool VideoStop
        {
            get { return _videoStop; }
            set { Set("VideoStop", ref _videoStop, value); }
        }

        /// <summary>
        /// LiveRoomPage sets these to its Play and Stop methods; callers use ?. so nothing happens
        /// before they are set.
        /// </summary>
        public Action<string> PlayAtion { get; set; } = null;
        public Action StopAtion { get; set; } = null;

        /// <summary>
        /// The page applies this level to the player when a ChangeVolume message arrives.
        /// </summary>
        private int _liveVolume = 100;
        public int LiveVolume
        {
            get { return _liveVolume; }
            set { Set("LiveVolume", ref _liveVolume, value); }
        }

        /// <summary>
        /// Used by GetCdnStream for the weighted line pick.
        /// </summary>
        Random rnd = new Random();
        
        public LiveRoomViewModel()
        {
            try {
                // RoomOpen and PlayVideo clear VideoStop, and PauseVideo sets it.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), delegate (ZenterixLiveEventType obj)
                    {
                        try {
                            if (obj == ZenterixLiveEventType.RoomOpen) VideoStop = false;
                            else if (obj == ZenterixLiveEventType.RoomClose) {
                                // Resets the room to its defaults. LivingInfoRsp, sGameName and
                                // iGameId keep their values, so GetYYUri still reads the last
                                // room's game id.
                                lTid = 0;
                                lSid = 0;
                                lPresenterUid = 0;
                                lPopularity = 0;
                                sLiveNick = "";
                                sLiveDesc = "";
                                sAvatarUrl = "";
                                vLineStreamInfo.Clear();
                                PlayingStreamInfo = null;
                                sPlayingRateName = "原画";
                                sPlayingCheckTag = "";
                                VideoStop = false;
                            } else if (obj == ZenterixLiveEventType.PauseVideo) VideoStop = true;
                            else if (obj == ZenterixLiveEventType.PlayVideo) VideoStop = false;
                        } catch { }
                    });

                //开播通知
                CenterUtility.ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;
            } catch { }
        }
    }
}
