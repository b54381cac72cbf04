/*
 * Singleton view model for the signed-in user shown in the title bar. It holds the login state,
 * name and avatar, three item counts, level data and noble level, plus hover and focus flags used
 * by the login popup. On the login-succeeded event from CenterUtility it marks the user logged in,
 * then awaits four server requests one after another through CenterUtility.ClientNet, and each
 * request fills properties that notify bindings. Each request method catches its own exceptions,
 * so a failure leaves its properties unchanged and the next request still runs. bLogin is copied
 * into the MainViewModel singleton every time it is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenterixModuleBase;
using System.Windows;

namespace DaldeVio.TitleBar
{
    public class SubLoginViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private static SubLoginViewModel _instance;
        /// <summary>
        /// The instance is created lazily on the first call; every later call returns that same
        /// object.
        /// </summary>
        public static SubLoginViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new SubLoginViewModel();
            }
            return _instance;
        }
       
        /// <summary>
        /// Every instance subscribes to the two CenterUtility events, including one created with
        /// new instead of Instance().
        /// </summary>
        public SubLoginViewModel()
        {
            CenterUtility.EventLoginSucceed += OnEventLoginSucceed;
            CenterUtility.EventLoginOut += OnEventLoginOut;
        }

        private void OnEventLoginOut(object sender, object e)
        {
            try
            {
                // Only the login flag and the three counts are reset; name, icon, level info and
                // noble level keep their last values.
                this.bLogin = false;
                
                this.GoldBeanCount = 0;
                this.GoldTicketCount = 0;
                this.SilverBeanCount = 0;
            }
            catch
            { }
        }

        private async void OnEventLoginSucceed(object sender, object e)
        {
            try
            {
                // Set before any request so the view switches to the logged-in state while the
                // data is still loading.
                bLogin = true;
                // Awaited in sequence: user info first, then level, noble level and card package,
                // each using CenterUtility.ClientNet.UserId or the values held in CenterUtility.
                await GetUdbUserInfo(CenterUtility.sLoginType, CenterUtility.lUid, CenterUtility.sThirdNickName, 
                    CenterUtility.sThirdGender, CenterUtility.sThirdLogoUrl);
                await GetUserLevelInfoAsync();
                await GetNobleInfoAsync();
                await GetCardPackageAsync();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Exposes other singletons so XAML bound to this view model can reach their properties.
        /// </summary>
        public TitleViewModel TitleVM
        {
            get
            {
                return TitleViewModel.Instance();
            }
        }
        public DaldeVio.ViewModel.MainViewModel MainVM
        {
            get
            {
                return DaldeVio.ViewModel.MainViewModel.Instance();
            }
        }

        #region 属性
        private bool _bLoginBtnHover = false;
        public bool bLoginBtnHover
        {
            get { return _bLoginBtnHover; }
            set
            {
                Set("bLoginBtnHover", ref _bLoginBtnHover, value);
            }
        }
        private bool _bLoginWinHover = false;
        public bool bLoginWinHover
        {
            get { return _bLoginWinHover; }
            set
            {
                Set("bLoginWinHover", ref _bLoginWinHover, value);
            }
        }
        /// <summary>
        /// Unlike the other flags, this one is assigned directly without Set, so bindings are not
        /// notified when it changes.
        /// </summary>
        private bool _bLoginWinFocus = false;
        public bool bLoginWinFocus
        {
            get { return _bLoginWinFocus; }
            set
            {
                _bLoginWinFocus = value;
            }
        }

        private bool _bLogin;
        public bool bLogin
        {
            get
            { return _bLogin; }
            set
            {
                // Set raises a notification only on change, but the next line copies the value
                // into MainViewModel on every assignment.
                Set("bLogin", ref _bLogin, value);
                MainVM.bLogin = _bLogin;
            }
        }
        
        private string _sUserIcon = "";
        public string sUserIcon
        {
            get { return _sUserIcon; }
            set
            {
                Set("sUserIcon", ref _sUserIcon, value);
            }
        }
        private string _sUserName = "";
        public string sUserName
        {
            get { return _sUserName; }
            set
            {
                Set("sUserName", ref _sUserName, value);
            }
        }


        private long _goldBeanCount;
        public long GoldBeanCount
        {
            get { return _goldBeanCount; }
            set
            {
                Set("GoldBeanCount", ref _goldBeanCount, value);
            }
        }

        private long _goldTicketCount;
        public long GoldTicketCount
        {
            get { return _goldTicketCount; }
            set
            {
                Set("GoldTicketCount", ref _goldTicketCount, value);
            }
        }

        private long _silverBeanCount;
        public long SilverBeanCount
        {
            get { return _silverBeanCount; }
            set
            {
                Set("SilverBeanCount", ref _silverBeanCount, value);
            }
        }

        private ZENTERIX.GetUserLevelInfoRsp _userLevelInfo;
        public ZENTERIX.GetUserLevelInfoRsp UserLevelInfo
        {
            get { return _userLevelInfo; }
            set
            {
                Set("UserLevelInfo", ref _userLevelInfo, value);
            }
        }

        private long _needExpToLevelUp;
        public long NeedExpToLevelUp
        {
            get {return _needExpToLevelUp;}
            set
            {
                Set("NeedExpToLevelUp", ref _needExpToLevelUp, value);
            }
        }

        private int _userNobleLevel;
        public int UserNobleLevel
        {
            get { return _userNobleLevel; }
            set
            {
                Set("UserNobleLevel", ref _userNobleLevel, value);
            }
        }
        
        #endregion

        
        /// <summary>
        /// Requests user info for lUid and fills sUserName and sUserIcon. When loginType is
        /// "ThirdLogin" and a third-party nickname is given, that nickname and logo are shown
        /// instead. If the nickname also differs from the server's, it is sent to the server. A
        /// null response, or one without tUserInfo, leaves both properties unchanged.
        /// </summary>
        public async Task GetUdbUserInfo(string loginType, long lUid, string thirdNickName, string thirdGender, string thirdLogoUrl)
        {
            try
            {
                ZENTERIX.GetWebdbUserInfoReq massage = new ZENTERIX.GetWebdbUserInfoReq();
                massage.lUid = lUid;
                var rsp = await DaldeVio.CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetWebdbUserInfoReq, ZENTERIX.GetWebdbUserInfoRsp>(massage, "getWebdbUserInfo", true, "liveui");
                if (rsp != null && rsp.tUserInfo != null)
                {
                    // An empty or null third-party nickname falls back to the server's nick and
                    // logo, the same as a normal login.
                    if (loginType == "ThirdLogin")
                    {
                        if(thirdNickName == null || thirdNickName.Length == 0)
                        {
                            sUserName = rsp.tUserInfo.sNick;
                            // An icon that is not a well-formed absolute URI, such as an empty
                            // string, is replaced by the bundled default avatar image.
                            sUserIcon = Uri.IsWellFormedUriString(rsp.tUserInfo.sHdlogo, UriKind.Absolute) ? rsp.tUserInfo.sHdlogo : "pack://application:,,,/../Resources/images/person/bigheader.png";
                        }
                        else
                        {
                            sUserName = thirdNickName;
                            sUserIcon = Uri.IsWellFormedUriString(thirdLogoUrl, UriKind.Absolute) ? thirdLogoUrl : "pack://application:,,,/../Resources/images/person/bigheader.png";
                            if (thirdNickName != rsp.tUserInfo.sNick)
                            {
                                // The update request puts the new nickname under key 0 of mProps
                                // and targets ClientNet.UserId rather than the lUid argument; its
                                // response is ignored.
                                ZENTERIX.SetYYUserInfoReq masReq = new ZENTERIX.SetYYUserInfoReq();
                                masReq.tId = DaldeVio.CenterUtility.ClientNet.UserId;
                                masReq.mProps = new Dictionary<int, String>();
                                masReq.mProps.Add(0, thirdNickName);
                                await DaldeVio.CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.SetYYUserInfoReq, Object>(masReq, "setYYUserInfo", true, "huyauserui");
                            }
                        }
                    }
                    else
                    {
                        sUserName = rsp.tUserInfo.sNick;
                        sUserIcon = Uri.IsWellFormedUriString(rsp.tUserInfo.sHdlogo, UriKind.Absolute) ? rsp.tUserInfo.sHdlogo : "pack://application:,,,/../Resources/images/person/bigheader.png";
                    }
                }
            }
            catch
            {

            }
        }

        public async Task GetUserLevelInfoAsync()
        {
            try
            {
                ZENTERIX.GetUserLevelInfoReq req = new ZENTERIX.GetUserLevelInfoReq();
                req.tId = DaldeVio.CenterUtility.ClientNet.UserId;
                ZENTERIX.GetUserLevelInfoRsp res = await DaldeVio.CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetUserLevelInfoReq, ZENTERIX.GetUserLevelInfoRsp>(req, "getUserLevelInfo", true, "mobileui");
                if (res != null)
                {
                    UserLevelInfo = res;
                    // The experience still needed to reach the next level is computed. Example:
                    // lNextLevelExp 1500 and lUserExp 1200 give 300. If tUserProfile or tUserBase
                    // is null, the exception is caught, so UserLevelInfo is already updated but
                    // NeedExpToLevelUp keeps its old value.
                    NeedExpToLevelUp = (UserLevelInfo.lNextLevelExp - UserLevelInfo.tUserProfile.tUserBase.lUserExp);
                }
            }
            catch
            {

            }
        }

        public async Task GetNobleInfoAsync()
        {
            try
            {
                ZENTERIX.UserId userId = new ZENTERIX.UserId();
                userId = CenterUtility.ClientNet.UserId;
                // The request body is the current ClientNet.UserId itself; the UserId object
                // created just above is replaced before it is used.
                ZENTERIX.NobleBase rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.UserId, ZENTERIX.NobleBase>(userId,
                    "getNobleInfo", true, "NoblePrivServer");
                if (rsp != null)
                {
                    UserNobleLevel = rsp.iLevel;
                }
            }
            catch
            {

            }
        }

        public async Task GetCardPackageAsync()
        {
            try
            {
                ZENTERIX.GetUserCardPackageReq req = new ZENTERIX.GetUserCardPackageReq();
                req.tId = CenterUtility.ClientNet.UserId;
                req.eTempleteType = 0;
                req.eSource = 1;
                ZENTERIX.GetUserCardPackageResp res = await DaldeVio.CenterUtility.ClientNet.ReqDataAsync<
                    ZENTERIX.GetUserCardPackageReq, ZENTERIX.GetUserCardPackageResp>(req, "getUserCardPackage", true, "liveui");
                if (res != null)
                {
                    // When a type appears more than once, the last entry wins. A type missing from
                    // the list keeps its previous count. A null list throws, and the catch block
                    // swallows it.
                    foreach (var item in res.vUserCardItemCountLists)
                    {
                        ///物品类型 9:金豆
                        if (item.iItemType == 9) 
                        {
                            GoldBeanCount = item.iItemCount;
                        }///物品类型 32:黄金球
                        else if(item.iItemType == 32)
                        {
                            GoldTicketCount = item.iItemCount;
                        }
                        else if (item.iItemType == 8)//物品类型 8:银豆
                        {
                            SilverBeanCount = item.iItemCount;
                        }
                    }
                }
            }
            catch
            {
                
            }
        }
    }
}
