/*
 * Holds the signed-in account state in one shared instance that is created on first use, and
 * drives login through a LoginWrapper. Init builds the view model and loads the saved settings.
 * When auto-login is saved for an account that differs from the one recorded in the shared
 * memory-mapped file, Init sends a credit login request after a one-second pause. The wrapper's
 * success and failure callbacks update the uid, token and third-party profile fields, persist the
 * auto-login data and raise events, and a five-hour timer then repeats the credit login while
 * logged in. The logout paths clear the same state, and most methods swallow exceptions.
 */
using GalaSoft.MvvmLight.Threading;
using GarteNo;
using VelraNor.LocalProtocol;
using VelraNor.LoginMemMappedFile;
using VelraNor.Properties;
using VelraNor.ViewModel;
using VelraNor.Views;
using UdbLogin;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Wup.Jce;

namespace VelraNor
{
    public class LoginServer
    {
        public enum LOGIN_MODE
        {
            MODE_ACCOUNT = 0,

            MODE_QR_CODE = 1,

            MODE_THIRD_SIDE = 2
        }

        public event EventHandler<object> EventLoginSuccess;

        /// <summary>
        /// Raised by LoginOut with the uid from before the reset, and by
        /// NotifyLoginOutByOtherProcess with null.
        /// </summary>
        public event EventHandler<object> EventLoginOut;

        public event EventHandler<object> EventLoginFailed;

        /// <summary>
        /// Raised on the UI dispatcher with the nickname that was captured before
        /// NotifyLoginOutByOtherProcess cleared it.
        /// </summary>
        public event EventHandler<object> EventLoginedError;

        /// <summary>
        /// Raised by SetUserNick only when the new nickname differs from the current one.
        /// </summary>
        public event EventHandler<string> EventNickChanged;

        public EventHandler<int> ExitAppEvent;

        public LoginViewModel LoginVM { get; set; }

        /// <summary>
        /// Created and wired to the success and failure callbacks inside Init's worker task; every
        /// caller copies it to a local and skips the call while it is null.
        /// </summary>
        public LoginWrapper login;

        /// <summary>
        /// Created in Init and started on the first successful login; each tick sends a credit
        /// login with the stored uid.
        /// </summary>
        private DispatcherTimer ReLoginTimer;

        private static LoginServer _server;

        public bool bLoginSucceed { get; set; }

        /// <summary>
        /// Zero means no account: set by parsing the uid string on success and reset to zero on
        /// failure or logout.
        /// </summary>
        public long lUid { get; set; }

        public string sToken { get; set; }

        public string sPassPort { get; set; }

        public string sNick { get; set; }

        /// <summary>
        /// The re-login timer sends a request only when this is non-empty and lUid is positive.
        /// </summary>
        public string sLoginType { get; set; } = "";

        public string sThirdNickName { get; set; } = "";

        public string sThirdGender { get; set; } = "";

        public string sAudienceNick { get; set; } = "";

        public int liveState { get; set; }

        public string sThirdLogoUrl { get; set; } = "";

        /// <summary>
        /// Creates the instance on first access and returns the same one afterward.
        /// </summary>
        public static LoginServer Server
        {
            get
            {
                if (_server == null)
                {
                    _server = new LoginServer();
                }
                return _server;
            }
        }

        public void ShowLogin()
        {
        }

        public async Task Init()
        {
            try
            {
                LoginVM = new LoginViewModel();
                ReLoginTimer = new DispatcherTimer();
                // Five hours between automatic credit re-login requests.
                ReLoginTimer.Interval = TimeSpan.FromHours(5.0);
                ReLoginTimer.Tick += ReLoginTimer_Tick;
                UpgradeSettingsIfNecessary();
                // Guards the wrapper so that it, and its callback subscriptions, are set up only
                // once.
                if (login == null)
                {
                    // The wrapper setup and the settings read run on a thread-pool thread;
                    // InitLoginSetting hands the UI-bound fields back to the dispatcher.
                    await Task.Run(async delegate
                    {
                        login = new LoginWrapper();
                        login.InitWrapper();
                        login.OnLoginSuccess += OnLoginSuccess;
                        login.OnLoginFailed += OnLoginFailed;
                        LoginVM.Init();
                        InitLoginSetting();
                        // Auto-login needs the flag, a nonzero saved uid and a non-empty login
                        // type.
                        if (LoginVM.LoginSetting != null && LoginVM.LoginSetting.AutoLogin && LoginVM.LoginSetting.AutoLoginUid != 0 && LoginVM.LoginSetting.LoginType != null && LoginVM.LoginSetting.LoginType.Length != 0)
                        {
                            LoginMemoryMappedFile.Instance().ReadDataFromSharedFile();
                            // The request goes out only when the uid read from the shared file
                            // differs from the saved auto-login uid.
                            if (LoginMemoryMappedFile.Instance().GetLoginUid() != LoginVM.LoginSetting.AutoLoginUid)
                            {
                                await Task.Delay(1000);
                                login.sendCreditLoginReq(LoginVM.LoginSetting.AutoLoginUid, LoginVM.LoginSetting.LoginType);
                            }
                        }
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs Settings.Upgrade only while NeedSettingUpgrade is set, then clears the flag and
        /// saves, so later starts skip the upgrade.
        /// </summary>
        private void UpgradeSettingsIfNecessary()
        {
            try
            {
                bool needSettingUpgrade = Settings.Default.NeedSettingUpgrade;
                if (needSettingUpgrade)
                {
                    Settings.Default.Upgrade();
                    Settings.Default.NeedSettingUpgrade = false;
                    Settings.Default.Save();
                }
            }
            catch (Exception)
            {
            }
        }

        private async void ReLoginTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (bLoginSucceed && login != null)
                {
                    await Task.Run(delegate
                    {
                        if (lUid > 0L && sLoginType != null && sLoginType.Length != 0)
                        {
                            // Goes through the decimal string; because lUid > 0 is checked first
                            // the parse succeeds, e.g. 123 becomes "123" and then 123UL.
                            ulong uid = ulong.Parse(lUid.ToString());
                            login.sendCreditLoginReq(uid, sLoginType);
                        }
                    });
                }
                // Logged on every tick, even when no request was sent.
                LogUtility.MainLog.Info("LoginServer.ReLoginTimer_Tick");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hooked to the wrapper's failure callback in Init and also public. It clears the login
        /// flag, uid, token, type and third-party fields but leaves sPassPort and sNick, then
        /// raises EventLoginFailed with the description before saving.
        /// </summary>
        public void OnLoginFailed(int action, string description)
        {
            try
            {
                bLoginSucceed = false;
                lUid = 0L;
                sToken = "";
                sLoginType = "";
                sThirdNickName = "";
                sThirdGender = "";
                sThirdLogoUrl = "";
                EventLoginFailed?.Invoke(this, description);
                // The type and third-party fields were just emptied, so the saved record holds uid
                // "0" and empty strings.
                SaveLoginSetting("0", sLoginType, sThirdNickName, sThirdGender, sThirdLogoUrl);
                LogUtility.MainLog.Info("LoginServer LoginFailed");
            }
            catch
            {
            }
        }

        private void OnLoginSuccess(string loginType, int action, string yyid, string passport, string uid, string token, string thirdNickName, string thirdGender, string thirdLogoUrl)
        {
            try
            {
                // ulong.Parse throws on a negative or non-numeric uid; the catch then swallows it
                // before any field has changed. The shared-file check begins here and is stopped
                // in LoginOut.
                LoginMemoryMappedFile.Instance().WriteDataToSharedFile(ulong.Parse(uid));
                LoginMemoryMappedFile.Instance().StartCheck();
                sLoginType = loginType;
                // For a "ThirdLogin" login, the third-party fields are overwritten only by
                // non-empty values, so a missing one keeps the value loaded from settings; any
                // other login type clears all three.
                if (loginType == "ThirdLogin")
                {
                    if (thirdNickName != null && thirdNickName.Length != 0)
                    {
                        sThirdNickName = thirdNickName;
                    }
                    if (thirdGender != null && thirdGender.Length != 0)
                    {
                        sThirdGender = thirdGender;
                    }
                    if (thirdLogoUrl != null && thirdLogoUrl.Length != 0)
                    {
                        sThirdLogoUrl = thirdLogoUrl;
                    }
                }
                else
                {
                    sThirdNickName = "";
                    sThirdGender = "";
                    sThirdLogoUrl = "";
                }
                bLoginSucceed = true;
                lUid = long.Parse(uid);
                sToken = token;
                sPassPort = passport;
                // Starts the timer only once; later successes leave the running schedule
                // unchanged.
                if (ReLoginTimer != null && !ReLoginTimer.IsEnabled)
                {
                    ReLoginTimer.Start();
                }
                SaveLoginSetting(uid, sLoginType, sThirdNickName, sThirdGender, sThirdLogoUrl);
                EventLoginSuccess?.Invoke(this, null);
                LogUtility.MainLog.Info("LoginServer LoginSuccess");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the login window as a modal dialog owned by the window that contains obj, and
        /// blocks until it closes.
        /// </summary>
        public void ShowLogin(DependencyObject obj)
        {
            try
            {
                VelraNor.Views.LoginWindow loginWindow = new Views.LoginWindow();
                loginWindow.Owner = Window.GetWindow(obj);
                loginWindow.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        public void Login(string user, string password, string token, int strategy)
        {
            try
            {
                LoginWrapper login = this.login;
                login?.sendLoginRequest(user, password, token, strategy);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The third-party and QR senders run the wrapper call on a thread-pool thread and have no
        /// catch, so exceptions surface through the returned task.
        /// </summary>
        public async Task WeiXinLoginRequest(string data)
        {
            await Task.Run(delegate
            {
                LoginWrapper login = this.login;
                login?.sendWeiXinLoginRequest(data);
            });
        }

        public async Task QQLoginRequest(string data)
        {
            await Task.Run(delegate
            {
                LoginWrapper login = this.login;
                login?.sendQQLoginRequest(data);
            });
        }

        public async Task SinaLoginRequest(string data)
        {
            await Task.Run(delegate
            {
                LoginWrapper login = this.login;
                login?.sendSinaLoginRequest(data);
            });
        }

        public async Task QrLoginRequest(string data)
        {
            await Task.Run(delegate
            {
                LoginWrapper login = this.login;
                login?.sendQrLoginRequest(data);
            });
        }

        /// <summary>
        /// Calls the wrapper's logout, then clears the session, the saved password and the
        /// nickname, saves uid "0" with empty fields, and stops the shared-file check.
        /// </summary>
        public void LoginOut()
        {
            try
            {
                LoginWrapper login = this.login;
                login?.Loginout();
                bLoginSucceed = false;
                long uid = lUid;
                lUid = 0L;
                sToken = "";
                LoginVM.sPassword = "";
                sNick = "";
                // Handlers receive the uid from before the reset, boxed as a long.
                EventLoginOut?.Invoke(this, uid);
                SaveLoginSetting("0", "", "", "", "");
                // The nickname is already empty at this point, so SetUserNick sees no change and
                // does not raise EventNickChanged.
                SetUserNick("");
                LoginMemoryMappedFile.Instance().StopCheck();
            }
            catch
            {
            }
        }

        public void PicRefreshRequest()
        {
            try
            {
                LoginWrapper login = this.login;
                login?.sendPicRefreshRequest();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the retry for the user name held in the view model; nothing is sent while LoginVM
        /// is null.
        /// </summary>
        public void PhoneVerifyCodeRetryRequest()
        {
            try
            {
                if (LoginVM != null)
                {
                    LoginWrapper login = this.login;
                    login?.sendPhoneVerifyCodeRetryRequest(LoginVM.sUser);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Settings.Default.LoginSetting holds a Base64 string that is read as a Jce-encoded
        /// LocalLoginModule. An empty string is skipped, and any decode or read error resets the
        /// setting to empty and saves it.
        /// </summary>
        private void InitLoginSetting()
        {
            try
            {
                string loginSetting = Settings.Default.LoginSetting;
                if (loginSetting.Length > 0)
                {
                    JceInputStream jceInputStream = new JceInputStream(Convert.FromBase64String(loginSetting));
                    LocalLoginModule LoginSetting = new LocalLoginModule();
                    LoginSetting.ReadFrom(jceInputStream);
                    // Assigned directly rather than through the dispatcher, so the auto-login
                    // check in Init can read it right after this returns.
                    LoginVM.LoginSetting = LoginSetting;
                    // These fields are set on the UI thread because this method runs inside Init's
                    // worker task.
                    DispatcherHelper.CheckBeginInvokeOnUI(delegate
                    {
                        sLoginType = LoginSetting.LoginType;
                        sThirdNickName = LoginSetting.ThirdNickName;
                        sThirdGender = LoginSetting.ThirdGender;
                        sThirdLogoUrl = LoginSetting.ThirdLogoUrl;
                        LoginVM.vLoginList = LoginSetting.vItems;
                    });
                }
            }
            catch (Exception)
            {
                Settings.Default.LoginSetting = "";
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Forwards to the view model; it does nothing while LoginVM is null, and exceptions are
        /// swallowed.
        /// </summary>
        private void SaveLoginSetting(string uid, string loginType, string thirdNickName, string thirdGender, string thirdLogoUrl)
        {
            try
            {
                LoginViewModel loginVM = LoginVM;
                loginVM?.SaveAutoLoginInfo(uid, loginType, thirdNickName, thirdGender, thirdLogoUrl);
            }
            catch
            {
            }
        }

        public void UpdateLoginRecords(string LoginType, long uid, string UserIcon)
        {
            try
            {
                LoginViewModel loginVM = LoginVM;
                loginVM?.UpdateLocalLoginRecords(LoginType, uid, UserIcon);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns an empty string unless logged in with a wrapper. Otherwise it builds an
        /// authentication jump URL with a freshly fetched web ticket, the URL-encoded target
        /// address, the uid and a URL-encoded list of domains.
        /// </summary>
        public string GetWebTokenUrl(string BaseUrl)
        {
            string result;
            if (!bLoginSucceed || login == null)
            {
                result = "";
            }
            else
            {
                result = "https://auth-c.example/lgn/jump/authentication.do?ticket=" + login.getWebToken() + "&appid=APP_ID&busiId=BUSINESS_ID&busiUrl=" + System.Web.HttpUtility.UrlEncode(BaseUrl) + "&yyuid=" + lUid.ToString() + "&reqDomainList=" + System.Web.HttpUtility.UrlEncode("auth-a.example,auth-b.example,auth-c.example,auth-d.example") + "&action=authenticate";
            }
            return result;
        }

        /// <summary>
        /// Has no catch, so exceptions propagate; when login is null the null-conditional call
        /// stores null over the initial empty string.
        /// </summary>
        public async Task<string> GetOTP()
        {
            string sOtp = "";
            await Task.Run(delegate
            {
                sOtp = login?.getOTP();
            });
            return sOtp;
        }

        /// <summary>
        /// Returns null when login is null and an empty string when the call throws.
        /// </summary>
        public async Task<string> GetWebToken()
        {
            string result;
            try
            {
                string sToken = "";
                await Task.Run(delegate
                {
                    sToken = login?.getWebToken();
                });
                result = sToken;
            }
            catch (Exception)
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Changes the nickname and raises EventNickChanged only when the value differs.
        /// </summary>
        public void SetUserNick(string nick)
        {
            try
            {
                if (sNick != nick)
                {
                    sNick = nick;
                    EventNickChanged?.Invoke(this, sNick);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the same reset as LoginOut but does not call the wrapper's Loginout or stop the
        /// shared-file check, and raises EventLoginOut with null.
        /// </summary>
        public void NotifyLoginOutByOtherProcess()
        {
            try
            {
                // Captured before sNick is cleared, so EventLoginedError still receives the former
                // nickname.
                string LoginNick = sNick;
                bLoginSucceed = false;
                lUid = 0L;
                sToken = "";
                LoginVM.sPassword = "";
                sNick = "";
                EventLoginOut?.Invoke(this, null);
                SaveLoginSetting("0", "", "", "", "");
                DispatcherHelper.CheckBeginInvokeOnUI(delegate
                {
                    EventLoginedError?.Invoke(this, LoginNick);
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the QR-code init URL with the wrapper's device data as devmsg; if login is null,
        /// string.Format writes the null argument as an empty string.
        /// </summary>
        public async Task<string> GetQrUri()
        {
            string result;
            try
            {
                string uri = "";
                await Task.Run(delegate
                {
                    string devmsg = login?.getDeviceData();
                    uri = string.Format("https://auth-c.example/open/qrcode/init.do?clientType=pc&appid=QR_APP_ID&cbkType=jspc&encryptType=1&devmsg={0}&cssid=QR_APP_ID&UIStyle=xemlogin&qrSize=248&extra=XXXXXYYYYY", devmsg);
                });
                result = uri;
            }
            catch (Exception)
            {
                result = "";
            }
            return result;
        }
    }
}
