using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using WpfNetService;
using ZENTERIX;

namespace Zenterix.ViewModel
{
    /// <summary>
    /// The gift list (PropsUIServer.getPropsList), asked once at startup, and each gift's image.
    /// </summary>
    public class PropDataViewModel : ViewModelBase
    {
        static PropDataViewModel _instance;

        public static PropDataViewModel Instance()
        {
            return _instance ?? (_instance = new PropDataViewModel());
        }

        private ObservableCollection<PropsItem> _vProps = new ObservableCollection<PropsItem>();
        public ObservableCollection<PropsItem> vProps
        {
            get { return _vProps; }
            set { Set("vProps", ref _vProps, value); }
        }

        /// <summary>
        /// Keeps the previous list when the answer is missing or empty.
        /// </summary>
        public async Task ReqData()
        {
            GetPropsListReq req = new GetPropsListReq();
            req.tUserId = WebSocketService.Instance().UserId;
            // The same template SendPropAsync sends gifts with.
            req.iTemplateType = 4;
            var rsp = await WebSocketService.Instance().ReqDataAsync<GetPropsListReq, GetPropsListRsp>(req, WebSocketService.Func_PropsList, true, WebSocketService.Const_PropsUIServant);
            if (rsp != null && rsp.vPropsItemList != null && rsp.vPropsItemList.Count > 0)
            {
                vProps = new ObservableCollection<PropsItem>(rsp.vPropsItemList);
            }
        }

        /// <summary>
        /// The gift's first image address without the "&amp;md5" that follows it; "" for an
        /// unknown gift.
        /// </summary>
        public string GetPropImageUri(int id)
        {
            var item = vProps.FirstOrDefault(p => p.iPropsId == id);
            string url = item?.vPropsIdentity?.FirstOrDefault()?.sPropsWeb ?? "";
            int pos = url.LastIndexOf('&');
            return pos < 0 ? url : url.Substring(0, pos);
        }
    }
}
