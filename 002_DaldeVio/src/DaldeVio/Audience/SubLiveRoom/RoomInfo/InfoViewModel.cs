/*
 * Holds the room's announcement text, subscriber count and the viewer's own subscription state.
 * The push handler is attached on entering a room, and the announcement and subscription status
 * are then fetched in that order. Leaving a room detaches the handler and clears the announcement.
 * URI 3104 pushes update the count while attached, and Subscribe sends the follow or unfollow
 * action for the presenter.
 */
using ZenterixModuleBase;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ZENTERIX;
using System;
using System.Threading.Tasks;
using Wup;
using System.Windows;
using Wup.Jce;

namespace DaldeVio.Audience.SubLiveRoom.RoomInfo
{
    class InfoViewModel : ViewModelBase
    {
        public LiveRoomViewModel LiveRoomVM
        {
            get { return LiveRoomViewModel.Instance(); }
        }


        public DaldeVio.ViewModel.MainViewModel MainVM
        {
            get
            {
                return DaldeVio.ViewModel.MainViewModel.Instance();
            }
        }

        /// <summary>
        /// Reset to empty on leaving a room; the subscriber fields are not reset there.
        /// </summary>
        private string _sLiveAnnouncement = "";
        public string sLiveAnnouncement
        {
            get
            {
                return this._sLiveAnnouncement;
            }
            set
            {
                base.Set<string>("sLiveAnnouncement", ref this._sLiveAnnouncement, value, false);
            }
        }

        private string _sSubscribeCount = "";
        /// <summary>
        /// Kept as text and parsed back to a number by InfoLayout when it adjusts the count after a
        /// click.
        /// </summary>
        public string sSubscribeCount
        {
            get
            {
                return this._sSubscribeCount;
            }
            set
            {
                base.Set<string>("sSubscribeCount", ref this._sSubscribeCount, value, false);
            }
        }

        private bool _bSubscribe = false;
        public bool bSubscribe
        {
            get
            {
                return this._bSubscribe;
            }
            set
            {
                base.Set<bool>("bSubscribe", ref this._bSubscribe, value, false);
            }
        }


        public InfoViewModel()
        {
            try
            {
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType),
                    async obj =>
                    {
                        try
                        {
                            if (obj == ZenterixLiveEventType.EnterLiveRoom)
                            {
                                // Paired with the -= on ExitLiveRoom, so count pushes are handled
                                // only while a room is open.
                                CenterUtility.ClientNet.EventWSMsgPush += OnEventWSMsgPush;
                                // The two fetches run one after the other; each swallows its own
                                // errors, so a failed announcement does not stop the status fetch.
                                await GetLiveAnnouncementAsync();
                                await GetSubscribeStatus();
                            }
                            else if (obj == ZenterixLiveEventType.ExitLiveRoom)
                            {
                                CenterUtility.ClientNet.EventWSMsgPush -= OnEventWSMsgPush;
                                sLiveAnnouncement = "";
                            }
                        }
                        catch { }
                    });
            }
            catch { }
        }

        private void OnEventWSMsgPush(object sender, WSPushMessage e)
        {
            if (e == null)
                return;

            try
            {
                // Only this URI is handled; its iToCount replaces the count text.
                if (e.iUri == 3104)
                {
                    JceInputStream jisRet = new JceInputStream(e.sMsg.ToArray());
                    var recHead = new ZENTERIX.SubscribeInfoNotify();
                    recHead.ReadFrom(jisRet);
                    sSubscribeCount = recHead.iToCount.ToString();
                }
            }
            catch
            { }
        }

        public async Task GetLiveAnnouncementAsync()
        {
            try
            {
                // A presenter uid of 0 means there is no presenter to ask about, so no request is
                // sent.
                if (LiveRoomVM.lPresenterUid == 0)
                    return;

                LiveAnnouncementFetchReq reqlaf = new LiveAnnouncementFetchReq();
                reqlaf.tId = new UserId();
                reqlaf.lUId = LiveRoomVM.lPresenterUid;

                LiveAnnouncementFetchRsp rsplaf = await CenterUtility.ClientNet.ReqDataAsync<LiveAnnouncementFetchReq, LiveAnnouncementFetchRsp>(reqlaf,
                                                                                                                                                "getPresenterLiveAnnouncement",
                                                                                                                                                true,
                                                                                                                                                "liveui");

                if (rsplaf != null)
                {
                    // Newlines become spaces so the text shows on one line; for example "a\nb"
                    // becomes "a b". Other characters are kept.
                    sLiveAnnouncement = rsplaf.sLiveAnnouncement.Replace('\n', ' ');
                }

            }
            catch { }
        }

        /// <summary>
        /// Sets both the checkbox state and the count from one response. Nothing changes on a null
        /// response, an error or a presenter uid of 0.
        /// </summary>
        public async Task GetSubscribeStatus()
        {
            try
            {
                if (LiveRoomVM.lPresenterUid == 0)
                    return;

                SubscribeStatusReq reqlaf = new SubscribeStatusReq();
                reqlaf.tId = CenterUtility.ClientNet.UserId;
                reqlaf.tFrom = new Subscriber();
                // The subscriber is keyed by the viewer's own uid and the target by the
                // presenter's uid; Subscribe builds the same pair.
                reqlaf.tFrom.iType = 1;
                reqlaf.tFrom.sKey = CenterUtility.lUid.ToString();
                reqlaf.tTo = new Activity();
                reqlaf.tTo.iType = 2;
                reqlaf.tTo.sKey = LiveRoomVM.lPresenterUid.ToString();


                SubscribeStatusResp rsplaf = await CenterUtility.ClientNet.ReqDataAsync<SubscribeStatusReq, SubscribeStatusResp>(reqlaf,
                                                                                                                                "getSubscribeStatus",
                                                                                                                                false,
                                                                                                                                "liveui");

                if (rsplaf != null)
                {
                    // Any non-zero iStatus counts as subscribed.
                    bSubscribe = rsplaf.iStatus == 0 ? false : true;
                    sSubscribeCount = rsplaf.iSubscribedCount.ToString();
                }

            }
            catch { }
        }

        /// <summary>
        /// There is no try/catch here, so a failed request throws to the caller; the response is
        /// not checked.
        /// </summary>
        public async Task Subscribe(bool bSubscribe)
        {
            SubscribeReq reqlaf = new SubscribeReq();
            reqlaf.tId = CenterUtility.ClientNet.UserId;
            reqlaf.tFrom = new Subscriber();
            reqlaf.tFrom.iType = 1;
            reqlaf.tFrom.sKey = CenterUtility.lUid.ToString();
            reqlaf.tTo = new Activity();
            reqlaf.tTo.iType = 2;
            reqlaf.tTo.sKey = LiveRoomVM.lPresenterUid.ToString();

            // 1 is sent to subscribe and 2 to unsubscribe.
            reqlaf.iAction = bSubscribe ? 1 : 2;

            SubscribeResp rsplaf = await CenterUtility.ClientNet.ReqDataAsync<SubscribeReq, SubscribeResp>(reqlaf,
                                                                                                            "subscribe",
                                                                                                            false,
                                                                                                            "liveui");
        }
    }
}
