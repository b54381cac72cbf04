/*
 * Holds the signed-in user's profile, wallet counters, level and noble level for binding in the
 * title bar, and fills them from server requests when login succeeds. The constructor subscribes
 * to the static login-succeeded and logout events of CenterUtility. On success the handler sets
 * bLogin and then awaits the profile, level, noble and card-package requests one after another,
 * each writing its results into notifying properties. Logout zeroes the three counters and clears
 * bLogin. The bLogin flag is mirrored into the shared MainViewModel so the rest of the window sees
 * the same login state.
 */
using GalaSoft.MvvmLight;
using static VelraNor.LoginServer;
using ZENTERIX;
using GarteNo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaldeVio.TitleBar
{
    public class SubLoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Both accessors resolve the shared singletons on every read rather than caching them.
        /// </summary>
        public TitleViewModel TitleVM { get { return TitleViewModel.Instance(); } }
        public ViewModel.MainViewModel MainVM { get { return ViewModel.MainViewModel.Instance(); } }
        private static SubLoginViewModel _instance = null;
        /// <summary>
        /// Lazily creates one shared instance on first call. The constructor is public, so
        /// instances made directly are separate objects with their own event subscriptions.
        /// </summary>
        public static SubLoginViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new SubLoginViewModel();
            }
            return _instance;
        }
        private bool _bLoginBtnHover = false;
        private bool _bLoginWinHover = false;
        private bool _bLoginWinFocus = false;
        private bool _bLogin = false;

        public SubLoginViewModel()
        {
            // Each constructed instance adds its own handlers, so every instance reacts to every
            // login and logout.
            CenterUtility.EventLoginSucceed += OnEventLoginSucceed;
            CenterUtility.EventLoginOut += OnEventLoginOut;
        }

        /// <summary>
        /// Only the three counters and the login flag are reset. Name, icon, sign, level and noble
        /// level keep their last values until the next successful login overwrites them.
        /// </summary>
        void OnEventLoginOut(object sender, Object e)
        {
            try
            {
                this.GoldBeanCount = 0;
                this.GoldTicketCount = 0;
                this.SilverBeanCount = 0;
                bLogin = false;
            }
            catch
            { }
        }
        /// <summary>
        /// Declared async void so it can be attached to the event. The four requests run in
        /// sequence, and each catches its own errors, so a failed profile request does not stop the
        /// level, noble or card requests.
        /// </summary>
        async void OnEventLoginSucceed(object sender, Object e)
        {
            try
            {
                // Set before the requests so the UI switches to the logged-in state at once, even
                // if profile data arrives late or not at all.
                bLogin = true;
                await this.GetUdbUserInfo(CenterUtility.sLoginType, CenterUtility.lUid, CenterUtility.sThirdNickName, CenterUtility.sThirdGender, CenterUtility.sThirdLogoUrl);
                await GetUserLevelInfoAsync();
                await GetNobleInfoAsync();
                await GetCardPackageAsync();
            }
            catch
            { }
        }


        public System.EventHandler<Object> UserInfoUpdateEvent;

        public bool bLoginBtnHover
        {
            get
            {
                return _bLoginBtnHover;
            }
            set
            {
                // MvvmLight's Set stores the value and raises PropertyChanged only when it differs
                // from the current one; the other notifying setters here work the same way.
                Set("bLoginBtnHover", ref _bLoginBtnHover, value);
            }
        }

        public bool bLoginWinHover
        {
            get
            {
                return _bLoginWinHover;
            }
            set
            {
                Set("bLoginWinHover", ref _bLoginWinHover, value);
            }
        }

        public bool bLoginWinFocus
        {
            get
            {
                return _bLoginWinFocus;
            }
            set
            {
                // Stored without raising PropertyChanged, unlike the neighbouring flags, so
                // bindings are not told when it changes.
                _bLoginWinFocus = value;
            }
        }

        public bool bLogin
        {
            get
            {
                return _bLogin;
            }
            set
            {
                Set("bLogin", ref _bLogin, value);

                // Copied to MainViewModel on every assignment, even when Set found no change;
                // MainViewModel's own Set then decides whether to notify.
                this.MainVM.bLogin = _bLogin;
            }
        }

        /// <summary>
        /// Bundled default avatar, shown before login and whenever a fetched avatar URL is not a
        /// well-formed absolute URI.
        /// </summary>
        private string _sUserIcon = "pack://application:,,,/../Resources/Images/person/bigheader.png";
        public string sUserIcon
        {
            get
            {
                return _sUserIcon;
            }
            set
            {
                Set("sUserIcon", ref _sUserIcon, value);
            }
        }
        private string _sUserName = "";
        public string sUserName
        {
            get
            {
                return _sUserName;
            }
            set
            {
                Set("sUserName", ref _sUserName, value);
            }
        }
        private int _userGender = 1;//性别：0女1男
        public int UserGender
        {
            get
            {
                return _userGender;
            }
            set
            {
                Set("UserGender", ref _userGender, value);
            }
        }
        private string _sUserSign = "";
        public string sUserSign
        {
            get
            {
                return _sUserSign;
            }
            set
            {
                Set("sUserSign", ref _sUserSign, value);
            }
        }

        private long _goldBeanCount = 0;
        public long GoldBeanCount
        {
            get
            {
                return _goldBeanCount;
            }
            set
            {
                Set("GoldBeanCount", ref _goldBeanCount, value);
            }
        }
        private long _goldTicketCount = 0;
        public long GoldTicketCount
        {
            get
            {
                return _goldTicketCount;
            }
            set
            {
                Set("GoldTicketCount", ref _goldTicketCount, value);
            }
        }
        
        private long _silverBeanCount = 0;
        public long SilverBeanCount
        {
            get
            {
                return _silverBeanCount;
            }
            set
            {
                Set("SilverBeanCount", ref _silverBeanCount, value);
            }
        }

        /// <summary>
        /// The whole level response is kept so bindings can read level fields directly;
        /// NeedExpToLevelUp is derived from it.
        /// </summary>
        private GetUserLevelInfoRsp _userLevelInfo;
        public GetUserLevelInfoRsp UserLevelInfo
        {
            get
            {
                return _userLevelInfo;
            }
            set
            {
                Set("UserLevelInfo", ref _userLevelInfo, value);
            }
        }
        private long _needExpToLevelUp = 0;
        public long NeedExpToLevelUp
        {
            get
            {
                return _needExpToLevelUp;
            }
            set
            {
                Set("NeedExpToLevelUp", ref _needExpToLevelUp, value);
            }
        }

        private int _userNobleLevel = 0;
        public int UserNobleLevel
        {
            get
            {
                return _userNobleLevel;
            }
            set
            {
                Set("UserNobleLevel", ref _userNobleLevel, value);
            }
        }
        /// <summary>
        /// Fetches the profile for lUid and fills name, gender, icon and sign. For third-party
        /// logins that supplied a nickname, the third-party values take priority over the server
        /// profile.
        /// </summary>
        public async Task GetUdbUserInfo(string loginType, long lUid, string thirdNickName, string thirdGender, string thirdLogoUrl)
        {
            try
            {
                GetUserProfileReq req = new GetUserProfileReq();
                req.tId = CenterUtility.ClientNet.UserId;
                req.lUid = lUid;
                GetUserProfileRsp rsp = await CenterUtility.ClientNet.ReqDataAsync<GetUserProfileReq, GetUserProfileRsp>(req, "getUserProfile", true, "huyauserui");
                // Stops without changing anything if any part of the response is missing or the
                // profile belongs to a different uid.
                if (rsp == null || rsp.tUserProfile == null || rsp.tUserProfile.tUserBase == null || rsp.tUserProfile.tUserBase.lUid != lUid)
                {
                    return;
                }
                if (loginType == "ThirdLogin")
                {
                    // A third-party login with an empty or null nickname falls back to the server
                    // profile, exactly as in the normal branch.
                    if (thirdNickName == null || thirdNickName.Length == 0)
                    {
                        this.sUserName = rsp.tUserProfile.tUserBase.sNickName;
                        this.UserGender = rsp.tUserProfile.tUserBase.iGender;
                        this.sUserIcon = Uri.IsWellFormedUriString(rsp.tUserProfile.tUserBase.sAvatarUrl, UriKind.Absolute) ? rsp.tUserProfile.tUserBase.sAvatarUrl : "pack://application:,,,/../Resources/images/person/bigheader.png";
                    }
                    else
                    {
                        this.sUserName = thirdNickName;
                        // Gender starts at 0 and becomes 1 only when thirdGender is one of the
                        // three strings tested; any other value, including null, leaves 0.
                        this.UserGender = 0;
                        if (thirdGender == "1" || thirdGender == "男" || thirdGender == "m")
                        {
                            this.UserGender = 1;
                        }
                        
                        this.sUserIcon = Uri.IsWellFormedUriString(thirdLogoUrl, UriKind.Absolute) ? thirdLogoUrl : "pack://application:,,,/../Resources/images/person/bigheader.png";

                        // When the third-party nickname differs from the stored one, the nickname
                        // and the computed gender are written back to the server, and the reply is
                        // ignored.
                        if (thirdNickName != rsp.tUserProfile.tUserBase.sNickName)
                        {
                            SetYYUserInfoReq req2 = new SetYYUserInfoReq();
                            req2.tId = CenterUtility.ClientNet.UserId;
                            req2.mProps = new Dictionary<int, string>();
                            req2.mProps.Add(0, thirdNickName);
                            req2.mProps.Add(1, this.UserGender.ToString());
                            await CenterUtility.ClientNet.ReqDataAsync<SetYYUserInfoReq, Object>(req2, "setYYUserInfo", true, "huyauserui");
                        }
                    }
                }
                else
                {
                    this.sUserName = rsp.tUserProfile.tUserBase.sNickName;
                    this.UserGender = rsp.tUserProfile.tUserBase.iGender;
                    this.sUserIcon = Uri.IsWellFormedUriString(rsp.tUserProfile.tUserBase.sAvatarUrl, UriKind.Absolute) ? rsp.tUserProfile.tUserBase.sAvatarUrl : "pack://application:,,,/../Resources/images/person/bigheader.png";
                }
                this.sUserSign = rsp.tUserProfile.tUserBase.sSign;
                // The nick pushed to Server is first the user name, then replaced by the presenter
                // name when the profile carries presenter data.
                Server.sAudienceNick = this.sUserName;
                Server.SetUserNick(this.sUserName);
                if (rsp.tUserProfile.tPresenterBase != null)
                {
                    Server.SetUserNick(rsp.tUserProfile.tPresenterBase.sPresenterName);
                }
                // Records the login with the final icon, which may be the bundled default.
                Server.UpdateLoginRecords(loginType, lUid, this.sUserIcon);
                string str = string.Format("GetUdbUserInfo nick={0}", sUserName);
                GarteNo.LogUtility.MainLog.Info(str);
            }
            catch
            { }
        }
        /// <summary>
        /// Stores the level response and derives the experience still missing. For example, a
        /// next-level value of 1500 minus a current 1200 gives 300.
        /// </summary>
        public async Task GetUserLevelInfoAsync()
        {
            try
            {
                GetUserLevelInfoReq req = new GetUserLevelInfoReq();
                req.tId = CenterUtility.ClientNet.UserId;

                GetUserLevelInfoRsp rsp = await CenterUtility.ClientNet.ReqDataAsync<GetUserLevelInfoReq, GetUserLevelInfoRsp>(req, "getUserLevelInfo", true, "mobileui");
                if (rsp != null)
                {
                    // Assigned before the subtraction, so if the nested profile is null the level
                    // info still updates while NeedExpToLevelUp keeps its previous value.
                    UserLevelInfo = rsp;
                    NeedExpToLevelUp = UserLevelInfo.lNextLevelExp - UserLevelInfo.tUserProfile.tUserBase.lUserExp;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Looks up another uid's profile and, when the reply matches that uid, sets the Server
        /// nick to its presenter name; errors are swallowed.
        /// </summary>
        public async Task GetPresenterZenterixNick(long uid)
        {
            try
            {
                GetUserProfileReq req = new GetUserProfileReq();
                req.tId = CenterUtility.ClientNet.UserId;
                req.lUid = uid;
                GetUserProfileRsp rsp = await CenterUtility.ClientNet.ReqDataAsync<GetUserProfileReq, GetUserProfileRsp>(req, "getUserProfile", true, "huyauserui");
                if (rsp != null && uid == rsp.tUserProfile.tUserBase.lUid)
                {
                    Server.SetUserNick(rsp.tUserProfile.tPresenterBase.sPresenterName);
                }
            }
            catch
            { }
        }
        //贵族等级
        public async Task GetNobleInfoAsync()
        {
            try
            {
                UserId req = new UserId();
                req = CenterUtility.ClientNet.UserId;

                // The request body is the client's own UserId, and only the response's level is
                // kept.
                NobleBase rsp1 = await CenterUtility.ClientNet.ReqDataAsync<UserId, NobleBase>(req, "getNobleInfo", true, "NoblePrivServer");
                if (rsp1 != null)
                {
                    UserNobleLevel = rsp1.iLevel;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Requests the card package and copies the counts for three item types into the wallet
        /// counters.
        /// </summary>
        public async Task GetCardPackageAsync()
        {
            try
            {
                GetUserCardPackageReq req = new GetUserCardPackageReq();
                req.tId = CenterUtility.ClientNet.UserId;
                req.eTempleteType = 0;
                req.eSource = 1;
            
                GetUserCardPackageResp rsp = await CenterUtility.ClientNet.ReqDataAsync<GetUserCardPackageReq, GetUserCardPackageResp>(req, "getUserCardPackage", true, "liveui");
                if (rsp != null)
                {
                    // Item types other than the three matched are ignored. A counter whose type is
                    // absent keeps its previous value, and if a type appears twice the later entry
                    // wins.
                    foreach (var item in rsp.vUserCardItemCountLists)
                    {
                        if (item.iItemType == 9)
                        {
                            this.GoldBeanCount = item.iItemCount;
                        }
                        else if (item.iItemType == 32)
                        {
                            this.GoldTicketCount = item.iItemCount;
                        }
                        else if (item.iItemType == 8)
                        {
                            this.SilverBeanCount = item.iItemCount;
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
