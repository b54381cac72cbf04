/*
 * Loads the audience home page through CenterUtility.ClientNet and exposes it as bindable
 * collections: a rotating banner, hot themes, recommended themes and official activities.
 * GetHomePageData drives the sequence on worker threads: first the banner list, then the main home
 * data, then, in a second task, recommendations and activities. Each list is built in a temporary
 * collection and then swapped into its bound property through DispatcherHelper, so views receive a
 * whole list at once. ViewIndicator reports the main load's outcome, and the banner methods set
 * CurIndex and CurItemModel together so that EnterLiveRoom opens whichever banner is shown.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;

namespace DaldeVio.Audience.SubHome
{
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Whole last usable getMobileHomePageData response; vHotRecTheme is copied from its
        /// vHotRecThemes.
        /// </summary>
        ZENTERIX.MGetHomePageDataRsp _homeDataRsp;
        public ZENTERIX.MGetHomePageDataRsp HomeDataRsp
        {
            get { return _homeDataRsp; }
            set { Set("HomeDataRsp", ref _homeDataRsp, value); }
        }

        /// <summary>
        /// After a successful banner request this holds exactly six slots, padded with
        /// placeholders, so the wrap in ShowNextBannerItem works over a fixed range.
        /// </summary>
        ObservableCollection<HomeBannerModel> _vHomeBanner = new ObservableCollection<HomeBannerModel>();
        public ObservableCollection<HomeBannerModel> vHomeBanner
        {
            get { return _vHomeBanner; }
            set { Set("vHomeBanner", ref _vHomeBanner, value); }
        }

        int _curIndex = 0;
        public int CurIndex
        {
            get { return _curIndex; }
            set  { Set("CurIndex", ref _curIndex, value); }
        }

        /// <summary>
        /// Until the banner list arrives, this is a standalone placeholder rather than an element
        /// of vHomeBanner.
        /// </summary>
        HomeBannerModel _curItemModel = new HomeBannerModel();
        public HomeBannerModel CurItemModel
        {
            get { return _curItemModel; }
            set { Set("CurItemModel", ref _curItemModel, value); }
        }

        ObservableCollection<ZENTERIX.MHotRecTheme> _vHotRecTheme = new ObservableCollection<ZENTERIX.MHotRecTheme>();
        public ObservableCollection<ZENTERIX.MHotRecTheme> vHotRecTheme
        {
            get { return _vHotRecTheme; }
            set { Set("vHotRecTheme", ref _vHotRecTheme, value); }
        }

        /// <summary>
        /// 0 until the main request finishes, 3 when the response or its theme list is missing, 1
        /// when the theme list is empty, and 2 when it has items.
        /// </summary>
        int _viewIndicator = 0;
        public int ViewIndicator
        {
            get { return _viewIndicator; }
            set { Set("ViewIndicator", ref _viewIndicator, value); }
        }

        ObservableCollection<ZENTERIX.HotRecommendTheme> _vHotRec = new ObservableCollection<ZENTERIX.HotRecommendTheme>();
        public ObservableCollection<ZENTERIX.HotRecommendTheme> vHotRec
        {
            get { return _vHotRec; }
            set { Set("vHotRec", ref _vHotRec, value); }
        }

        ObservableCollection<ZENTERIX.OfficalActivityInfo> _vOfficalActivity = new ObservableCollection<ZENTERIX.OfficalActivityInfo>();
        public ObservableCollection<ZENTERIX.OfficalActivityInfo> vOfficalActivity
        {
            get { return _vOfficalActivity; }
            set { Set("vOfficalActivity", ref _vOfficalActivity, value); }
        }

        /// <summary>
        /// Zero ids make EnterLiveRoom ignore this placeholder; the images are packaged resources
        /// addressed by pack URIs.
        /// </summary>
        public HomeViewModel()
        {
            this.CurItemModel.Index = 0;
            this.CurItemModel.PresenterUid = 0;
            this.CurItemModel.ChannelId = 0;
            this.CurItemModel.SubChannelId = 0;
            this.CurItemModel.ImageUrl = @"pack://application:,,,/../Resources/Images/banner/banneritemdefault.jpg";
            this.CurItemModel.VideoShotUrl = @"pack://application:,,,/../Resources/Images/banner/videodefault.jpg"; 
        }

        /// <summary>
        /// The banner request is awaited before the main request, and the second task starts only
        /// after the first one finishes. A missing main response returns early from the first task,
        /// but the second still runs. An exception thrown by the main request reaches the outer
        /// catch and skips the second task.
        /// </summary>
        public async Task GetHomePageData()
        {
            try
            {
                //get recwebrec items
                await Task.Run(async () => {
                    await ReqWebRecLiveListAsync();
                    ZENTERIX.MGetHomePageDataReq req = new ZENTERIX.MGetHomePageDataReq();
                    req.tId = new ZENTERIX.UserId();
                    // Unlike the other requests, which pass ClientNet.UserId, this one sends a new
                    // UserId with only the UA field set.
                    req.tId.sZenteRixUA = "uwp&3.5&official";
                    var data = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.MGetHomePageDataReq, ZENTERIX.MGetHomePageDataRsp>(
                        req, "getMobileHomePageData", false, "liveui");
                    if(data == null || data.vHotRecThemes == null)
                    {
                        this.ViewIndicator = 3;
                        return;
                    }

                    this.HomeDataRsp = data;

                    // The items are copied into a fresh collection so that the bound property is
                    // replaced in a single step on the UI thread.
                    ObservableCollection<ZENTERIX.MHotRecTheme> TempList = new ObservableCollection<ZENTERIX.MHotRecTheme>();
                    foreach (var item in this.HomeDataRsp.vHotRecThemes)
                    {
                        TempList.Add(item);
                    }

                    // From a worker thread the assignment is queued rather than awaited, so
                    // execution may continue before it runs; ViewIndicator is computed from the
                    // new list inside the same callback.
                    DispatcherHelper.CheckBeginInvokeOnUI( () => {
                        this.vHotRecTheme = TempList;
                        this.ViewIndicator = this.vHotRecTheme.Count == 0 ? 1 : 2;
                    });
                    
                });


                await Task.Run(async () => {
                    await ReqHotRecommendAsync();
                    await ReqOfficalActivityInfoAsync();
                });
            }
            catch
            {

            }
            
        }

        /// <summary>
        /// Takes up to the first six non-null server entries. Index keeps the entry's position in
        /// the server list, so it can differ from the slot position when null entries are skipped.
        /// </summary>
        async Task ReqWebRecLiveListAsync()
        {
            try
            {
                ZENTERIX.GetWebRecLiveListReq request = new ZENTERIX.GetWebRecLiveListReq();
                request.tId = CenterUtility.ClientNet.UserId;
                var data = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetWebRecLiveListReq, ZENTERIX.GetWebRecLiveListRsp>(
                    request, "getWebRecLiveList", false, "mobileui");

                // On a missing response, the existing banner list and current item are left
                // unchanged.
                if(data == null || data.vWebRecLive == null)
                {
                    return;
                }

                ObservableCollection<HomeBannerModel> TempItems = new ObservableCollection<HomeBannerModel>();
                for (int i = 0; i < data.vWebRecLive.Count; i++)
                {
                    if (data.vWebRecLive[i] != null)
                    {
                        // The check comes before the add, which caps the list at six; null entries
                        // do not count toward the cap.
                        if(TempItems.Count >= 6)
                        {
                            break;
                        }

                        HomeBannerModel model = new HomeBannerModel();
                        model.Index = i;
                        model.PresenterUid = data.vWebRecLive[i].lUid;
                        model.ChannelId = data.vWebRecLive[i].lChannel;
                        model.SubChannelId = data.vWebRecLive[i].lLiveChannel;
                        model.ImageUrl = data.vWebRecLive[i].sPic;
                        model.VideoShotUrl = data.vWebRecLive[i].sScreenshot;

                        TempItems.Add(model);
                    }
                }

                // Pads the list to six slots. For example, with four real entries, i runs over 4
                // and 5. The zero ids keep EnterLiveRoom from navigating on these slots.
                for(int i = TempItems.Count; i < 6; i++)
                {
                    HomeBannerModel model = new HomeBannerModel();
                    model.Index = i;
                    model.PresenterUid = 0;
                    model.ChannelId = 0;
                    model.SubChannelId = 0;
                    model.ImageUrl = @"pack://application:,,,/../Resources/Images/banner/banneritemdefault.jpg";
                    model.VideoShotUrl = @"pack://application:,,,/../Resources/Images/banner/videodefault.jpg";
                    TempItems.Add(model);
                }

                // Restarts at the first slot; element 0 always exists because the list was padded
                // to six.
                DispatcherHelper.CheckBeginInvokeOnUI( ()=> {
                    this.vHomeBanner = TempItems;
                    this.CurIndex = 0;
                    this.CurItemModel = this.vHomeBanner[0];
                });
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Asks the server for four themes with request type 0, and also keeps at most four
        /// non-null entries on the client side.
        /// </summary>
        async Task ReqHotRecommendAsync()
        {
            try
            {
                ZENTERIX.HotRecommendReq request = new ZENTERIX.HotRecommendReq();
                request.tId = CenterUtility.ClientNet.UserId;
                request.iReqType = 0;
                request.iThemeCount = 4;
                var data = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.HotRecommendReq, ZENTERIX.HotRecommendRsp>(
                    request, "getRecThemeList", false, "mobileui");

                if (data == null || data.vThemes == null)
                {
                    return;
                }

                ObservableCollection<ZENTERIX.HotRecommendTheme> TempItems = new ObservableCollection<ZENTERIX.HotRecommendTheme>();
                for (int i = 0; i < data.vThemes.Count; i++)
                {
                    if (data.vThemes[i] != null)
                    {
                        if (TempItems.Count >= 4)
                        {
                            break;
                        }

                        TempItems.Add(data.vThemes[i]);
                    }
                }

                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    this.vHotRec = TempItems;
                });
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Keeps up to three entries whose image URL starts with "http" and contains "&amp;",
        /// cutting the URL at its last "&amp;"; entries that fail either test are dropped and do
        /// not count toward the three.
        /// </summary>
        async Task ReqOfficalActivityInfoAsync()
        {
            try
            {
                ZENTERIX.GetOfficalActivityInfoReq request = new ZENTERIX.GetOfficalActivityInfoReq();
                request.tId = CenterUtility.ClientNet.UserId;
                var data = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetOfficalActivityInfoReq, ZENTERIX.GetOfficalActivityInfoRsp>(
                    request, "getOfficalActivityInfo", false, "mobileui");

                if (data == null || data.vActivity == null)
                {
                    return;
                }

                ObservableCollection<ZENTERIX.OfficalActivityInfo> TempItems = new ObservableCollection<ZENTERIX.OfficalActivityInfo>();
                for (int i = 0; i < data.vActivity.Count; i++)
                {
                    if (data.vActivity[i] != null)
                    {
                        if (TempItems.Count >= 3)
                        {
                            break;
                        }

                        if(data.vActivity[i].sImageUrl.StartsWith("http"))
                        {
                            // For example, "httpA&B&C" has its last "&" before "C", so the URL
                            // becomes "httpA&B".
                            int index = data.vActivity[i].sImageUrl.LastIndexOf("&");
                            if(index != -1)
                            {
                                string TempUrl = data.vActivity[i].sImageUrl.Substring(0, index);
                                // This rewrites the response object in place before the entry is
                                // added.
                                data.vActivity[i].sImageUrl = TempUrl;
                                TempItems.Add(data.vActivity[i]);
                            }                            
                        }                                                
                    }
                }

                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    this.vOfficalActivity = TempItems;
                });
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Advances one slot and wraps to the start. With six slots and CurIndex 5, the next index
        /// is 0. The &gt;= test also sends any index at or beyond the end back to 0.
        /// </summary>
        public void ShowNextBannerItem()
        {
            try
            {
                if (this.vHomeBanner == null ||
                    this.vHomeBanner.Count == 0)
                {
                    return;
                }

                if (this.CurIndex >= this.vHomeBanner.Count - 1)
                {
                    this.CurIndex = 0;
                }
                else
                {
                    this.CurIndex += 1;
                }

                this.CurItemModel = this.vHomeBanner[this.CurIndex];
            }
            catch (Exception ex)
            {
 
            }           
        }

        /// <summary>
        /// An empty list or an out-of-range index leaves the current banner unchanged.
        /// </summary>
        public void ShowBannerItemByIndex(int index)
        {
            try
            {
                if (this.vHomeBanner == null ||
                    this.vHomeBanner.Count == 0)
                {
                    return;
                }

                if (index < 0 || index >= this.vHomeBanner.Count)
                {
                    return;
                }

                this.CurIndex = index;
                this.CurItemModel = this.vHomeBanner[this.CurIndex];
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Navigates only when all three ids are non-zero, so placeholder slots and the constructor
        /// default never open a room. The ids map to lUid, lChannelId and lSubchannel.
        /// </summary>
        public void EnterLiveRoom()
        {
            try
            {
                if (this.CurItemModel == null ||
                    this.CurItemModel.PresenterUid == 0 ||
                    this.CurItemModel.ChannelId == 0 ||
                    this.CurItemModel.SubChannelId == 0)
                {
                    return;
                }

                CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo { lUid = this.CurItemModel.PresenterUid, 
                                                                lChannelId = this.CurItemModel.ChannelId, 
                                                                lSubchannel = this.CurItemModel.SubChannelId});
            }
            catch (Exception ex)
            {

            }
        }
    }
}
