/*
 * Fetches the home-page response on a thread-pool task and turns it into two bound collections:
 * banner tags that each carry a banner with its previous and next neighbours, and a copy of the
 * hot theme list. Both collections are built off the UI thread and swapped in through the UI
 * dispatcher.
 */
using MiriTix;
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight.Threading;

namespace DaldeVio.Audience.SubHome
{
    /// <summary>
    /// One carousel slot: Item0 is the banner at iIndex, Item1 the one before it and Item2 the one
    /// after, wrapping at both ends.
    /// </summary>
    public class BannersTag : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Plain auto-property; unlike the items it raises no change notification.
        /// </summary>
        public int iIndex
        {
            get; set;
        }
        private ZENTERIX.BannerItem _item0;
        public ZENTERIX.BannerItem Item0
        {
            get { return _item0; }
            set { Set(ref _item0, value); }
        }
        private ZENTERIX.BannerItem _item1;
        public ZENTERIX.BannerItem Item1
        {
            get { return _item1; }
            set { Set(ref _item1, value); }
        }
        private ZENTERIX.BannerItem _item2;
        public ZENTERIX.BannerItem Item2
        {
            get { return _item2; }
            set { Set(ref _item2, value); }
        }
    }
    public class HomeViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private ZENTERIX.MGetHomePageDataRsp _homeDataRsp = null;
        public ZENTERIX.MGetHomePageDataRsp HomeDataRsp
        {
            get { return _homeDataRsp; }
            set{ Set(ref _homeDataRsp, value); }
        }

        private int _iCurIndex = 0;
        public int iCurIndex
        {
            get{ return _iCurIndex; }
            set{Set(ref _iCurIndex, value);}
        }
        private ObservableCollection<BannersTag> _vBanners = new ObservableCollection<BannersTag>();
        /// <summary>
        /// banner
        /// </summary>
        public ObservableCollection<BannersTag> vBanners
        {
            get{return _vBanners;}
            set{Set(ref _vBanners, value);}
        }
        /// <summary>
        /// 全部游戏列表
        /// </summary>
        private ObservableCollection<ZENTERIX.MHotRecTheme> _vHotRecTheme = new ObservableCollection<ZENTERIX.MHotRecTheme>();
        public ObservableCollection<ZENTERIX.MHotRecTheme> vHotRecTheme
        {
            get { return _vHotRecTheme; }
            set{ Set(ref _vHotRecTheme, value);}
        }

        public async Task GetHomePageData()
        {
            try
            {
                // The request and the list building run on the thread pool; an exception there
                // surfaces at this await and lands in the catch, leaving the old data in place.
                await Task.Run(async () =>
                {
                    ZENTERIX.MGetHomePageDataReq req = new ZENTERIX.MGetHomePageDataReq();
                    req.tId = new ZENTERIX.UserId();
                    req.tId.sZenteRixUA = "uwp&3.5&official";

                    var ret = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.MGetHomePageDataReq, ZENTERIX.MGetHomePageDataRsp>(req, "getMobileHomePageData", false, "liveui");
                    // A null response changes nothing, so the previous banners and themes stay.
                    if (ret != null)
                    {
                        // Assigned on the pool thread, so Set raises PropertyChanged from that
                        // thread.
                        HomeDataRsp = ret;
                        // banner 标签
                        ObservableCollection<BannersTag> lsBanners = new ObservableCollection<BannersTag>();
                        for (int i = 0; i < HomeDataRsp.vBanner.Count; i++)
                        {
                            BannersTag tag = new BannersTag();
                            tag.Item0 = HomeDataRsp.vBanner[i];
                            // With 3 banners, i = 0 gets left 2 and right 1, and i = 2 gets left 1
                            // and right 0; a single banner is its own neighbour on both sides, and
                            // an empty list yields no tags.
                            int iLeft = i - 1 >= 0 ? i - 1 : HomeDataRsp.vBanner.Count - 1;
                            int iRight = i + 1 < HomeDataRsp.vBanner.Count ? i + 1 : 0;
                            tag.Item1 = HomeDataRsp.vBanner[iLeft];
                            tag.Item2 = HomeDataRsp.vBanner[iRight];
                            tag.iIndex = i;
                            lsBanners.Add(tag);
                        }


                        ObservableCollection<ZENTERIX.MHotRecTheme> lsAllGame = new ObservableCollection<ZENTERIX.MHotRecTheme>();
                        foreach (var s in HomeDataRsp.vHotRecThemes)
                        {
                            lsAllGame.Add(s);
                        }

                        // Whole collections are swapped on the UI thread, so bound views never see
                        // a change to their collection from the pool thread; CheckBeginInvokeOnUI
                        // runs at once if already on the UI thread, otherwise it posts the action.
                        DispatcherHelper.CheckBeginInvokeOnUI(
                            () =>
                            {
                                vBanners = lsBanners;
                                vHotRecTheme = lsAllGame;
                            });
                    }
                });
            }
            catch { }
        }
    }
}
