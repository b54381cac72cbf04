/*
 * Singleton view model for the title bar. It holds window-state flags, shortcuts to the main and
 * search view models, and a rotating list of ads. ReqPcTermAdInfoAsync replaces the ad list from
 * the server and shows its first entry. Each later ShowNextAdInfo call advances one step and wraps
 * around to the start. Both methods share vAdInfo and iAdIndex, and CurAdInfo notifies the view
 * when it changes. A failed or empty fetch keeps the previous list and the current ad.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using ZENTERIX;
using System.Windows;
namespace DaldeVio.TitleBar
{
    public class TitleViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private static TitleViewModel _instance;
        /// <summary>
        /// The instance is created lazily on the first call; every later call returns that same
        /// object.
        /// </summary>
        public static TitleViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new TitleViewModel();
            }
            return _instance;
        }

        public TitleViewModel()
        {

        }
        public DaldeVio.ViewModel.MainViewModel MainVM
        {
            get
            {
                return DaldeVio.ViewModel.MainViewModel.Instance();
            }
        }
        public DaldeVio.Audience.SubSearch.SearchViewModel SearchVM
        {
            get
            {
                return DaldeVio.Audience.SubSearch.SearchViewModel.Instance();
            }
        }
        #region 属性
        private bool _bStaysOpen = true;
        public bool bStaysOpen
        {
            get { return _bStaysOpen; }
            set
            {
                Set("bStaysOpen", ref _bStaysOpen, value);
            }
        }


        private bool _isMaxState = false;
        public bool IsMaxState
        {
            get { return _isMaxState; }
            set { Set("IsMaxState", ref _isMaxState, value); }
        }

        private LiveListAdInfo _curAdInfo;
        /// <summary>
        /// The ad the title bar shows now (its text and, as Tag, the item whose link a click opens).
        /// </summary>
        public LiveListAdInfo CurAdInfo
        {
            get { return _curAdInfo; }
            set { Set("CurAdInfo", ref _curAdInfo, value); }
        }
        #endregion

        private List<LiveListAdInfo> vAdInfo = new List<LiveListAdInfo>();
        /// <summary>
        /// -1 means no ad has been shown from the current list yet; after any successful
        /// ShowNextAdInfo it is a valid index into vAdInfo.
        /// </summary>
        private int iAdIndex = -1;

        /// <summary>
        /// Fetches the title bar's ads (getPcTermAdInfo) and shows the first; false when there is none.
        /// </summary>
        public async Task<bool> ReqPcTermAdInfoAsync()
        {
            try
            {
                GetPcTermAdInfoReq req = new GetPcTermAdInfoReq();
                req.tId = CenterUtility.ClientNet.UserId;
                GetPcTermAdInfoRsp rsp = await CenterUtility.ClientNet.ReqDataAsync<GetPcTermAdInfoReq, GetPcTermAdInfoRsp>(req, "getPcTermAdInfo", true, "liveui");
                // On a null or empty reply the old list, index and CurAdInfo are all kept.
                if (rsp == null || rsp.vAdInfo == null || rsp.vAdInfo.Count == 0)
                    return false;
                vAdInfo = rsp.vAdInfo;
                // Reset so that the increment in ShowNextAdInfo lands on index 0, the first ad of
                // the new list.
                iAdIndex = -1;
                return ShowNextAdInfo();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the next ad, after the last one the first again; false when there is none.
        /// </summary>
        public bool ShowNextAdInfo()
        {
            if (vAdInfo.Count == 0)
                return false;
            // Example with 3 ads: the index runs 0, 1, 2 and then wraps, since (2 + 1) % 3 is 0.
            iAdIndex = (iAdIndex + 1) % vAdInfo.Count;
            CurAdInfo = vAdInfo[iAdIndex];
            return true;
        }
    }
}
