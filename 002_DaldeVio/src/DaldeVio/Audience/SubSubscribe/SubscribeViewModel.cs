/*
 * Keeps the logged-in user's subscription list, and a count of the subscribed presenters now live,
 * for binding. A successful login starts a one-minute timer and fetches at once. Each tick fetches
 * again, and logout stops the timer and empties the list. GetSubscribeList reads the reply into a
 * new collection, then swaps it in and sets the tip text on the UI thread. Every handler swallows
 * its exceptions, so a failed fetch leaves the last list shown.
 */
using System;

namespace DaldeVio.Audience.SubSubscribe
{
    public class SubscribeViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        // Singleton
        private static SubscribeViewModel _instance;

        /// <summary>
        /// Creates the shared instance on the first call; the constructor is public too, and every
        /// instance built subscribes to the login events with its own timer.
        /// </summary>
        public static SubscribeViewModel Instance()
        {
            if (_instance == null) { _instance = new SubscribeViewModel(); }
            return _instance;
        }

        /// <summary>
        /// Ticks run on the dispatcher of the thread that creates the view model, at background
        /// priority, so a fetch waits behind input and rendering.
        /// </summary>
        System.Windows.Threading.DispatcherTimer updateTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background);

        private System.Collections.ObjectModel.ObservableCollection<SubscribeItem> _vSubscribe = new System.Collections.ObjectModel.ObservableCollection<SubscribeItem>();
        private String _sLivingTip = "";

        public SubscribeViewModel()
        {
            CenterUtility.EventLoginSucceed += OnEventLoginSucceed;
            CenterUtility.EventLoginOut += OnEventLoginOut;

            updateTimer.Interval = TimeSpan.FromMinutes(1.0);
            updateTimer.Tick += UpdateTimer_Tick;
        }

        private async void UpdateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                await GetSubscribeList();
            }
            catch { }
        }

        private void OnEventLoginOut(object sender, object e)
        {
            try
            {
                if (updateTimer.IsEnabled)
                {
                    updateTimer.Stop();
                }
                // Empties the bound collection in place; sLivingTip keeps its last text.
                vSubscribe?.Clear();
            }
            catch { }
        }

        private async void OnEventLoginSucceed(object sender, object e)
        {
            try
            {
                // Start on a running timer would restart its countdown, so a repeated login leaves
                // the schedule alone.
                if (!updateTimer.IsEnabled)
                {
                    updateTimer.Start();
                }
                await GetSubscribeList();
            }
            catch { }
        }

        public System.Collections.ObjectModel.ObservableCollection<SubscribeItem> vSubscribe
        {
            get
            {
                return _vSubscribe;
            }
            set
            {
                Set("vSubscribe", ref _vSubscribe, value);
            }
        }

        public String sLivingTip
        {
            get
            {
                return _sLivingTip;
            }
            set
            {
                Set("sLivingTip", ref _sLivingTip, value);
            }
        }

        public Int32 iCount { get; set; }

        public async System.Threading.Tasks.Task GetSubscribeList()
        {
            try
            {
                System.Collections.ObjectModel.ObservableCollection<SubscribeItem> vTemp = null;

                // Reset before the request: with 5 subscriptions of which 2 are live, the loop
                // leaves 2, while a null or empty reply leaves 0 but keeps the old list and tip.
                iCount = 0;

                ZENTERIX.SubscribeToListReq ru = new ZENTERIX.SubscribeToListReq();
                ru.tId = CenterUtility.ClientNet.UserId;
                ru.tFrom = new ZENTERIX.Subscriber();
                ru.tFrom.iType = 1;
                ru.tFrom.sKey = CenterUtility.lUid.ToString();

                ZENTERIX.SubscribeToUserListRsp rp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.SubscribeToListReq, ZENTERIX.SubscribeToUserListRsp>(ru, "getSubscribeToUserList", true, "huyauserui");
                if (rp == null || rp.vSubscribers.Count <= 0)
                {
                    return;
                }

                // Filled on the side and assigned whole, so the view gets one property change
                // instead of an event per added item.
                vTemp = new System.Collections.ObjectModel.ObservableCollection<SubscribeItem>();
                foreach (var item in rp.vSubscribers)
                {
                    SubscribeItem si = new SubscribeItem()
                    {
                        bLive = item.bLiving,
                    };

                    // Live entries take the channel ids and attendee count from tLive, and only
                    // they are counted.
                    if(item.bLiving)
                    {
                        si.lUid = item.tLive.lUid;
                        si.lTid = item.tLive.lChannelId;
                        si.lSid = item.tLive.lSubchannel;
                        si.sCount = item.tLive.iAttendeeCount.ToString();
                        si.sNick = item.tLive.sNick;
                        si.sLiveDesc = item.tLive.sLiveDesc;
                        si.sGameName = item.tLive.sGameName;
                        si.sIconUri = item.tLive.sAvatarUrl;
                        ++iCount;
                    }
                    else
                    {
                        // Offline entries come from the profile, so lTid, lSid, sCount and
                        // sGameName keep their defaults.
                        si.lUid = item.tUserProfile.tUserBase.lUid;
                        si.sNick = item.tUserProfile.tUserBase.sNickName;
                        si.sLiveDesc = item.tUserProfile.tUserBase.sSign;
                        si.sIconUri = item.tUserProfile.tUserBase.sAvatarUrl;
                    }

                    vTemp.Add(si);
                }

                // Runs at once when already on the UI thread and otherwise queues on it; the tip
                // says that N subscribed presenters are live.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    sLivingTip = "我订阅的有" + iCount.ToString() + "个主播正在直播";
                    vSubscribe = vTemp;
                });
            }
            catch { }
        }
    }
}
