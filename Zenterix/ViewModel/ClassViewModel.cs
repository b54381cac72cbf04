/*
 * Turns a category response into a bindable list of game categories. The list can be filled from
 * the shared WebSocket service's category event or by awaiting reqData. Both paths pass a non-null
 * response to SetData, which keeps the raw response and replaces vCategoryInfo with a newly built
 * collection.
 */
using System;
using GalaSoft.MvvmLight;
using ZENTERIX;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Zenterix.ViewModel
{
    public class ClassViewModel : ViewModelBase
    {
        private GetAllCategoryGameRsp _categoryGameRsp;
        public GetAllCategoryGameRsp CategoryGameRsp
        {
            get { return _categoryGameRsp; }
            set
            {
                this.Set(() => this.CategoryGameRsp, ref _categoryGameRsp, value);
            }
        }

        private ObservableCollection<CategoryInfo> _vCategoryInfo;
        public ObservableCollection<CategoryInfo> vCategoryInfo
        {
            get { return _vCategoryInfo; }
            set
            {
                this.Set<ObservableCollection<CategoryInfo>>(() => this.vCategoryInfo, ref _vCategoryInfo, value);
            }
        }
        public ClassViewModel()
        {
            // Subscribing here means any category event raised by the shared service instance
            // refreshes this view model, whether or not reqData is ever called.
            WpfNetService.WebSocketService.Instance().EventAllCategoryGame += ClassViewModel_EventAllCategoryGame;
        }

        private void ClassViewModel_EventAllCategoryGame(object sender, object e)
        {
            // The payload arrives as object, so anything that is not a GetAllCategoryGameRsp is
            // ignored.
            GetAllCategoryGameRsp rsp = e as GetAllCategoryGameRsp;
            if (rsp != null)
            {
                SetData(rsp);
            }
        }

        void SetData(GetAllCategoryGameRsp rsp)
        {
            if (rsp != null)
            {
                CategoryGameRsp = rsp;
                // The collection is built in full and assigned once at the end, so bound views get
                // a single change notification instead of watching items being added.
                ObservableCollection<CategoryInfo> vGames = new ObservableCollection<CategoryInfo>();
                foreach (ZENTERIX.CategoryInfo cg in rsp.vCategoryInfo)
                {
                    CategoryInfo m_info = new CategoryInfo();
                    m_info.CategoryName = cg.sCategoryName;
                    m_info.vGameFixInfo = new ObservableCollection<GameFixInfo>();
                    foreach (GameChangeInfo gcInfo in cg.vCategoryGameList)
                    {
                        // Games listed in a category but absent from the fix-info map are skipped.
                        // For example, a category listing ids 3 and 7, where only 7 is in the map,
                        // yields one entry.
                        if (rsp.tAllGameMd5Info.tMapGameFixInfo.mGameFixInfo.ContainsKey(gcInfo.iGameId))
                        {
                            GameFixInfo tempGFi = rsp.tAllGameMd5Info.tMapGameFixInfo.mGameFixInfo[gcInfo.iGameId];
                            m_info.vGameFixInfo.Add(tempGFi);
                        }
                    }
                    vGames.Add(m_info);
                }
                vCategoryInfo = vGames;
            }
        }

        public async Task reqData()
        {
            try
            {
                GetAllCategoryGameReq rsp = new GetAllCategoryGameReq();
                WpfNetService.WebSocketService.FillReqData(rsp);
                rsp.sMd5 = "";
               
                //加载数据
                var response = await WpfNetService.WebSocketService.Instance().ReqDataAsync<GetAllCategoryGameReq, GetAllCategoryGameRsp>(rsp, "getAllCategoryGame", true, "liveui");
                // A null result, or one of another type, leaves the current data unchanged.
                GetAllCategoryGameRsp a = response as GetAllCategoryGameRsp;
                if (a != null)
                {
                    SetData(a);
                }

            }
            catch
            {

            }
        }

    }
}
