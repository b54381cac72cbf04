/*
 * Holds the live room's weekly contribution ranking and fan support list for binding, and
 * refreshes them in two ways. Room events sent through the MvvmLight messenger trigger
 * request/response fetches for the current presenter. Server push messages carry the same response
 * types and replace the data directly on the UI thread. Both paths overwrite a list only when the
 * reply contains its item vector, so a failed or empty reply keeps what was shown. Every error is
 * swallowed, leaving the previous values in place.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using DaldeVio.ViewModel;
using GarteNo;
using ZenterixModuleBase;
using System;
using Wup.Jce;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.Audience.SubLiveRoom.RoomVip
{
    class VipViewModel : ViewModelBase
    {

        public VipViewModel()
        {
            try
            {
                // The token is the enum's type, so only messages sent with that same token reach
                // this handler.
                Messenger.Default.Register<ZenterixLiveEventType>(
                    this, typeof(ZenterixLiveEventType),
                    new Action<ZenterixLiveEventType>(async (obj) =>
                    {
                        try
                        {
                            // On either of these events both lists are fetched in turn. Each fetch
                            // catches its own errors, so the fan list is still requested if the
                            // ranking request fails.
                            if (obj == ZenterixLiveEventType.考虑本撸Livetime || obj == ZenterixLiveEventType.获取LivetimeSuccUI)
                            {
                                await GetWeekRankListAsync();
                                await GetFansSupportList();
                            }
                            else if (obj == ZenterixLiveEventType.跨线暂停)
                            {
                                // Only the ranking is cleared here; the fan list keeps its last
                                // value.
                                WeekRankList = null;
                            }
                        }
                        catch
                        {
                        }
                    }));

                // Pushes go to ClientNet_EventWSMsgPush, which decodes them and hands the
                // assignment to the UI thread.
                CenterUtility.ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;
            }
            catch
            {
            }
        }

        private void ClientNet_EventWSMsgPush(object sender, WSPushMessage e)
        {
            try
            {
                if (e==null)
                {
                    return; 
                }
                // Push 6220 is decoded from JCE bytes as a weekly ranking and 6223 as a fan
                // support list; other push codes are ignored.
                if (e.iUri == 6220)
                {
                    JceInputStream jis = new JceInputStream(e.sMsg.ToArray());
                    WeekRankListRsp pack = new WeekRankListRsp();
                    pack.ReadFrom(jis);
                    // A decoded packet without its list vector is dropped, leaving the previous
                    // ranking bound.
                    if (pack != null && pack.vWeekRankItem != null)
                    {
                        // CheckBeginInvokeOnUI runs the assignment at once when already on the UI
                        // thread and otherwise queues it there, so PropertyChanged is raised on
                        // the dispatcher thread.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            WeekRankList = pack;
                        });
                    }
                }
                else if (e.iUri == 6223)
                {
                    JceInputStream jis = new JceInputStream(e.sMsg.ToArray());
                    FansSupportListRsp pack = new FansSupportListRsp();
                    pack.ReadFrom(jis);
                    if (pack != null && pack.vFansSupportList != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            FansList = pack;
                        });
                    }
                }
            }
            catch 
            {
            }
        }

        public MainViewModel MainVM
        {
            get
            {
                return MainViewModel.Instance();
            }
        }

        /// <summary>
        /// Read on every request, so the presenter uid used by both fetches is the one current when
        /// the request is built.
        /// </summary>
        public LiveRoomViewModel LiveRoomVM
        {
            get
            {
                return LiveRoomViewModel.Instance();
            }
        }

        WeekRankListRsp _weekRankList = null;
        public WeekRankListRsp WeekRankList
        {
            get { return _weekRankList; }
            set
            {
                // Set stores the value and raises PropertyChanged for WeekRankList when it
                // changes.
                Set(() => WeekRankList, ref _weekRankList, value);
            }
        }

        /// <summary>
        /// Scroll bar visibility for the ranking and fan lists starts Hidden.
        /// </summary>
        ScrollBarVisibility _weekRankBarVisible = ScrollBarVisibility.Hidden;
        public ScrollBarVisibility WeekRankBarVisible
        {
            get { return _weekRankBarVisible; }
            set
            {
                Set(() => WeekRankBarVisible, ref _weekRankBarVisible, value);
            }
        }

        FansSupportListRsp _fansList = null;
        public FansSupportListRsp FansList
        {
            get { return _fansList; }
            set
            {
                Set(() => FansList, ref _fansList, value);
            }
        }

        ScrollBarVisibility _fansBarVisible = ScrollBarVisibility.Hidden;
        public ScrollBarVisibility FansBarVisible
        {
            get { return _fansBarVisible; }
            set
            {
                Set(() => FansBarVisible, ref _fansBarVisible, value);
            }
        }

        //用户贡献榜-------------------------------------------------
        public async Task GetWeekRankListAsync()
        {
            try
            {
                LogUtility.MainLog.Info("VipViewModel.GetWeekRankListAsync");
                // The request sends an empty UserId with tid and sid set to 0, so only the
                // presenter uid selects the ranking.
                WeekRankListReq req = new WeekRankListReq();
                req.tUserId = new UserId();
                req.lTid = 0;
                req.lSid = 0;
                req.lPid = LiveRoomVM.lPresenterUid;
                var x = CenterUtility.ClientNet.ReqDataAsync<WeekRankListReq, WeekRankListRsp>(req, "getWeekRankList", true, "liveui");
                var y = await x;
                // A null reply, or one without items, keeps the current ranking instead of
                // clearing it.
                if (y != null && y.vWeekRankItem!=null)
                {
                    WeekRankList = y;
                }
            }
            catch 
            {
            }
        }

        //支持团榜单-------------------------------------------------
        public async Task GetFansSupportList()
        {
            try
            {
                LogUtility.MainLog.Info("VipViewModel.GetFansSupportList");
                FansSupportListReq req = new FansSupportListReq();
                req.tUserId = new UserId();
                // As with the ranking, the presenter uid is the only id that selects the list.
                req.lPid = LiveRoomVM.lPresenterUid;
                var x = CenterUtility.ClientNet.ReqDataAsync<FansSupportListReq, FansSupportListRsp>(req, "getFansSupportList", true, "liveui");
                var y = await x;
                // Same rule as the ranking: the fan list is replaced only when the reply carries
                // its vector.
                if (y != null && y.vFansSupportList != null)
                {
                    FansList = y;
                }
            }
            catch 
            {
            }
        }


    }
}
