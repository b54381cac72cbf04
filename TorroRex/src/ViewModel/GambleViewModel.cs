using System.Collections.Generic;
using System.Windows;
using AlbeRen;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using TorroRex.Model;
using Wup.Jce;
using ZenterixModuleBase;

namespace TorroRex.ViewModel
{
    /// <summary>
    /// The quiz module's state, fed by TorroRexServer: the room (presenter, channel ids), the quizzes
    /// pushed to it (CurGambleInfo is the one the panel shows) and the settlements of the user's stakes.
    /// </summary>
    public class GambleViewModel : ViewModelBase
    {
        /// <summary>Push uris: a quiz opened or changed (LocalGambleInfo); a stake settled (LocalSettleInfo).</summary>
        public const long GambleInfoUri = 7101, GambleSettleUri = 7102;

        private static GambleViewModel _instance;
        private readonly List<LocalGambleInfo> _gambles = new List<LocalGambleInfo>();
        private LocalGambleInfo _curGambleInfo;

        public static GambleViewModel Instance()
        {
            return _instance ?? (_instance = new GambleViewModel());
        }

        public NetService ClientNet { get; set; }
        public long PresenterUid { get; set; }
        public long ChanTopSid { get; set; }
        public long ChanSubSid { get; set; }
        public Window ParentWindow { get; set; }

        public LocalGambleInfo CurGambleInfo
        {
            get { return _curGambleInfo; }
            set { Set("CurGambleInfo", ref _curGambleInfo, value); }
        }

        /// <summary>Settlements since the result window last closed, oldest first.</summary>
        public List<LocalSettleInfo> SettleInfoList { get; } = new List<LocalSettleInfo>();

        public void Initialize(NetService net)
        {
            if (net != null)
            {
                ClientNet = net;
                ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;
            }
        }

        /// <summary>A room entry (its load, live or not), play start or presenter change starts a new room with no quiz; the end of play and the room's leave close the panel.</summary>
        public void LiveEvent(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid)
        {
            if (EventType == ZenterixLiveEventType.Play || EventType == ZenterixLiveEventType.PresenterChange || EventType == ZenterixLiveEventType.EnterLiveRoom)
            {
                PresenterUid = presenterUid;
                // An event without channel ids keeps the room's.
                if (TopSid != 0)
                {
                    ChanTopSid = TopSid;
                    ChanSubSid = SubSid;
                }
                ClearGambles();
            }
            else if (EventType == ZenterixLiveEventType.PlayStop || EventType == ZenterixLiveEventType.RoomClose)
            {
                ClearGambles();
                DispatcherHelper.CheckBeginInvokeOnUI(() => Messenger.Default.Send("CloseGambleWnd"));
            }
        }

        public void SetParentWnd(Window ParentWnd)
        {
            if (ParentWnd != null)
            {
                ParentWindow = ParentWnd;
            }
        }

        private void ClearGambles()
        {
            lock (_gambles)
            {
                _gambles.Clear();
            }
            CurGambleInfo = null;
        }

        private void ClientNet_EventWSMsgPush(object sender, ZENTERIX.WSPushMessage e)
        {
            try
            {
                if (e?.iUri == GambleInfoUri)
                {
                    var info = new LocalGambleInfo();
                    info.ReadFrom(new JceInputStream(e.sMsg.ToArray()));
                    lock (_gambles)
                    {
                        // A quiz is known by its sides' unit ids: a push for a known quiz replaces it.
                        int i = _gambles.FindIndex(g => g.UnitAId == info.UnitAId);
                        if (i < 0)
                        {
                            _gambles.Add(info);
                        }
                        else
                        {
                            _gambles[i] = info;
                        }
                    }
                    if (CurGambleInfo == null || CurGambleInfo.UnitAId == info.UnitAId)
                    {
                        CurGambleInfo = info;
                    }
                }
                else if (e?.iUri == GambleSettleUri)
                {
                    var settle = new LocalSettleInfo();
                    settle.ReadFrom(new JceInputStream(e.sMsg.ToArray()));
                    // The list (which the result window reads and clears), the stake window's close and
                    // the result window's open: all on the UI thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        SettleInfoList.Add(settle);
                        Messenger.Default.Send(settle);
                        Messenger.Default.Send("ShowSettleWnd");
                    });
                }
            }
            catch (System.Exception)
            {
            }
        }

        public LocalGambleInfo GetGambleInfoByUnitID(int UnitId)
        {
            lock (_gambles)
            {
                return _gambles.Find(g => g.UnitAId == UnitId || g.UnitBId == UnitId);
            }
        }

        /// <summary>Whether the side still takes stakes: its quiz is known and offers odds on it.</summary>
        public bool IsBetExisted(int UnitId)
        {
            LocalGambleInfo info = GetGambleInfoByUnitID(UnitId);
            return info != null && (info.UnitAId == UnitId ? info.UnitAOdd : info.UnitBOdd) > 0;
        }

        /// <summary>Shows the next quiz of the room, after the last one the first again.</summary>
        public void NextGambleInfo()
        {
            lock (_gambles)
            {
                if (_gambles.Count > 0)
                {
                    CurGambleInfo = _gambles[(_gambles.IndexOf(CurGambleInfo) + 1) % _gambles.Count];
                }
            }
        }

        /// <summary>Device pixels per WPF unit of the host window (1 without one).</summary>
        public double GetDPI()
        {
            var source = ParentWindow == null ? null : PresentationSource.FromVisual(ParentWindow);
            return source?.CompositionTarget?.TransformToDevice.M11 ?? 1.0;
        }

        public void CleanSettleInfoList()
        {
            SettleInfoList.Clear();
        }
    }
}
