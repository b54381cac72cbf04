/*
 * Loads the list of live rooms and feeds it to the UI in chunks. reqData requests one large page
 * on a background task and keeps the whole response in ListRsp. It then replaces vGameLive on the
 * UI thread with a new collection holding the first 24 rooms. Each IncreaseLive call appends the
 * next 12 rooms from ListRsp. IncreaseLive uses vGameLive.Count as its index into ListRsp.vLives,
 * so vGameLive must hold a leading part of that list, in the same order.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Zenterix.Com.AvPlay;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Wup.Jce;

namespace DaldeVio.Audience.SubLive
{
    public class LiveViewModel : ViewModelBase
    {
        const int _iMaxLive = 24;
        const int _iIncreaseLive = 12;
        private string _sClassName = "全部直播";
        public string sClassName {
            get { return _sClassName; }
            set { Set("sClassName", ref _sClassName, value); }
        }
        public ZENTERIX.MGetLiveListRsp ListRsp { get; set; } = null;

        private ObservableCollection<ZENTERIX.GameLiveInfo> _vGameLive = new ObservableCollection<ZENTERIX.GameLiveInfo>();
        public ObservableCollection<ZENTERIX.GameLiveInfo> vGameLive {
            get { return _vGameLive; }
            set { Set("vGameLive", ref _vGameLive, value); }
        }

        public void reqData(bool bUpdateNow = false, int pageSize = 1000) {
            try {
                // The list is cleared at once, so the old rooms disappear while the request runs;
                // the filled list arrives later as a new collection, not through added items.
                vGameLive?.Clear();
                ObservableCollection<ZENTERIX.GameLiveInfo> tempList = null;
                Task.Run(async () => {
                    ZENTERIX.MGetLiveListReq req = new ZENTERIX.MGetLiveListReq();
                    req.tId = new ZENTERIX.UserId();
                    req.iPage = 0; req.iPageSize = pageSize; req.iSectionId = 0;
                    ZENTERIX.MGetLiveListRsp rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.MGetLiveListReq, ZENTERIX.MGetLiveListRsp>(req, "getMLiveList", true, "liveui");
                    if (rsp != null) {
                        ListRsp = rsp;
                        tempList = new ObservableCollection<ZENTERIX.GameLiveInfo>();
                        // Keeps at most the first _iMaxLive entries; with 30 rooms, 24 are shown
                        // and 6 stay in ListRsp for IncreaseLive.
                        for(int i=0;i<_iMaxLive;i++) {
                            if (i >= rsp.vLives.Count) break;
                            tempList.Add(rsp.vLives[i]);
                        }                        
                    }

                    if (null != tempList)
                        GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() => { vGameLive = new ObservableCollection<ZENTERIX.GameLiveInfo>(tempList); });
                });
            } catch { }
        }

        public void IncreaseLive() {
            try {
                if (null == ListRsp || ListRsp.vLives == null) return;
                var showCount = this.vGameLive.Count;
                // Appends up to _iIncreaseLive items starting right after the shown ones: with 30
                // rooms and 24 shown, i runs 24..29 and stops at the end of the list, so 6 are
                // added and a further call adds none.
                for (var i = showCount;i<showCount+_iIncreaseLive;i++) {
                    if (i >= ListRsp.vLives.Count) break;
                    vGameLive.Add(ListRsp.vLives[i]);
                }
            } catch { }
        }
    }
}
