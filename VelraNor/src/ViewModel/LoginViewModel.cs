/*
 * Backs the login screen. Init subscribes to the events of LoginServer.Server.login. Each callback
 * stores hint text or a picture and sets UIStrategy, which decides what extra code the next
 * LoginRequest sends. LoginRequest checks the typed fields, takes the code that matches UIStrategy
 * and forwards everything to LoginServer.Server.Login. A one-second DispatcherTimer counts down
 * from 60; the SMS callback starts it, and a new request or Cleanup stops it. Login history lives
 * in LoginSetting.vItems, newest first and trimmed to five on each add. It is mirrored to
 * vLoginList for the view and saved as Base64 Jce bytes in the application settings.
 */
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
using System.Collections.ObjectModel;

using Wup.Jce;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Threading;
using System.Linq;

using System.Windows.Threading;

namespace VelraNor.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once and shared by StartCountDown, LoginRequest and Cleanup. The parameterless
        /// DispatcherTimer raises Tick on the dispatcher of the thread that constructed this view
        /// model.
        /// </summary>
        private DispatcherTimer _countDownTimer;
        public LoginViewModel()
        {
            // The timer is only configured here, not started. The Tick handler is attached once
            // for the object's lifetime.
            _countDownTimer = new DispatcherTimer();
            _countDownTimer.Interval = TimeSpan.FromSeconds(1);
            _countDownTimer.Tick += CountDownTimer_Tick;
        }

        /// <summary>
        /// Subscribes nothing unless LoginServer.Server.login already exists. Each call adds
        /// another set of handlers, so calling it twice makes every callback run twice.
        /// </summary>
        public void Init()
        {
            if(LoginServer.Server.login != null)
            {
                LoginServer.Server.login.OnLoginFailed += OnLoginFailed;
                LoginServer.Server.login.OnPicVerify += OnPicVerify;
                LoginServer.Server.login.OnPicRefresh += OnPicRefresh;
                LoginServer.Server.login.OnMobToken += OnMobToken;
                LoginServer.Server.login.OnVerifyFailed += OnVerifyFailed;

                LoginServer.Server.login.OnHWToken += OnHWToken;
                LoginServer.Server.login.OnSmsCode += OnSmsCode;
                LoginServer.Server.login.OnSmsUp += OnSmsUp;
            }
        }

        /// <summary>
        /// Stores the SMS-upload hint and switches UIStrategy. Like every server callback here, any
        /// exception is swallowed without setting FailDesc.
        /// </summary>
        private void OnSmsUp(int action, int strategy, string sDesc)
        {
            try
            {
                sSmsUpDesc = sDesc;

                UIStrategy = strategy;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Records the phone number the code went to, switches UIStrategy, then restarts the
        /// countdown from 60.
        /// </summary>
        private void OnSmsCode(int action, int strategy, string sVerify, string sDesc, string phonenumber)
        {
            try
            {
                sSmsPhone = phonenumber;

                UIStrategy = strategy;

                StartCountDown();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Stores the hardware-token hint and switches UIStrategy. LoginRequest reads sHWCode only
        /// when UIStrategy is 4.
        /// </summary>
        private void OnHWToken(int action, int strategy, string sDesc)
        {
            try
            {
                sHWDesc = sDesc;

                UIStrategy = strategy;
            }
            catch
            {
            }
        }
        /// <summary>
        /// In picture mode (UIStrategy 1), a failed check also requests a new image, which arrives
        /// later through OnPicRefresh. In any other mode, only the message is shown.
        /// </summary>
        private void OnVerifyFailed(string sDescription)
        {
            try
            {
                if (UIStrategy == 1)
                {
                    LoginServer.Server.PicRefreshRequest();
                }
                FailDesc = sDescription;
            }
            catch
            {
            }
        }
        //OnPicRefresh从Libcurl的网络线程回调回来
        private void OnPicRefresh(string sImageData)
        {
            // Replaces only the picture; UIStrategy is left unchanged. Dispatcher.Invoke runs the
            // decode on the thread that owns the current IconVerify and blocks this caller until
            // it finishes. Invalid Base64 throws inside Invoke, is rethrown here and swallowed, so
            // the old picture stays.
            try
            {

                IconVerify.Dispatcher.Invoke(new Action(() =>
                {
                    BitmapImage bi3 = new BitmapImage();
                    byte[] decodebytes = Convert.FromBase64String(sImageData);
                    bi3 = new BitmapImage();
                    // Properties such as StreamSource may only be set between BeginInit and
                    // EndInit.
                    bi3.BeginInit();
                    bi3.StreamSource = new System.IO.MemoryStream(decodebytes);
                    bi3.EndInit();
                    IconVerify = bi3;
                }));
            }
            catch
            {
            }
        }
        private void OnMobToken(int action, int strategy, string sDesc)
        {
            // Stores the mobile-token hint and switches UIStrategy. LoginRequest reads sMobCode
            // only when UIStrategy is 2.
            try
            {
                sMobDesc = sDesc;

                UIStrategy = strategy;
            }
            catch
            {
            }
        }

        //OnPicVerify从Libcurl的网络线程回调回来
        private void OnPicVerify(int action, int strategy, string sVerify, string sDescription, string sImageData)
        {
            // Same decode as OnPicRefresh, but it also switches UIStrategy. Because Invoke waits
            // for the assignment, the mode changes only after the new picture is in IconVerify. If
            // decoding throws, UIStrategy is not changed either.
            try
            {
                IconVerify.Dispatcher.Invoke(new Action(() =>
                {
                    BitmapImage bi3 = new BitmapImage();
                    byte[] decodebytes = Convert.FromBase64String(sImageData);
                    bi3 = new BitmapImage();
                    bi3.BeginInit();
                    bi3.StreamSource = new System.IO.MemoryStream(decodebytes);
                    bi3.EndInit();
                    IconVerify = bi3;
                }));

                UIStrategy = strategy;
            }
            catch
            {
            }
        }


        public void LoginRequest()
        {
            // Checks the account, then the password, then the code for the current UIStrategy. It
            // stops at the first empty one, with a message in FailDesc and no server call.
            // Example: UIStrategy 8 with sSmsCode "123456" sends "123456" with strategy 8 and
            // clears sSmsCode. Strategy 0, or any value without a branch, sends an empty code.
            try
            {
                // Clears the previous error first, so an old message doesn't stay beside a new
                // attempt.
                FailDesc = "";

                //请求登录总是停止倒计时
                if (_countDownTimer.IsEnabled)
                {
                    _countDownTimer.Stop();
                    CountDown = 0;
                }

                if (sUser == null || sUser.Length == 0)
                {
                    FailDesc = "请输入登录账号！";
                    return;
                }
                if (sPassword == null || sPassword.Length == 0)
                {
                    FailDesc = "请输入登录密码！";
                    return;
                }



                string sVerifyCode = "";
                if (UIStrategy == 1) // 基础图片验证码
                {
                    if (sPicVerfyCode == null || sPicVerfyCode.Length == 0)
                    {
                        FailDesc = "请输入验证码！";
                        return;
                    }
                    sVerifyCode = sPicVerfyCode;
                    // Each branch empties its input after copying it, so the same one-time code is
                    // not sent again on a retry.
                    sPicVerfyCode = "";
                }
                else if (UIStrategy == 2)   // 手机令牌
                {
                    if (sMobCode == null || sMobCode.Length == 0)
                    {
                        FailDesc = "请输入手机令牌！";
                        return;
                    }
                    sVerifyCode = sMobCode;
                    sMobCode = "";

                }
                else if (UIStrategy == 4)   //硬件令牌
                {
                    if (sHWCode == null || sHWCode.Length == 0)
                    {
                        FailDesc = "请输入硬件令牌！";
                        return;
                    }
                    sVerifyCode = sHWCode;
                    sHWCode = "";
                }
                else if (UIStrategy == 8)   //手机短信验证码
                {
                    if (sSmsCode == null || sSmsCode.Length == 0)
                    {
                        FailDesc = "请输入手机验证码";
                        return;
                    }
                    sVerifyCode = sSmsCode;
                    sSmsCode = "";
                }

                // The strategy travels with the code, so the server gets both what was typed and
                // which kind of check it answers.
                LoginServer.Server.Login(sUser, sPassword, sVerifyCode, UIStrategy);
            }
            catch
            {
            }
        }

        private void OnLoginFailed(int action, string description)
        {
            // Only shows the server's description; UIStrategy and the typed fields stay as they
            // are.
            try
            {
                FailDesc = description;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 0 is the start and reset value and sends no code. LoginRequest treats 1, 2, 4 and 8 as
        /// picture code, mobile token, hardware token and SMS code. Only exact values match, so a
        /// value such as 3 also sends no code. Set raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        private int _uistrategy = 0;
        public int UIStrategy
        {
            get { return _uistrategy; }
            set { Set(() => UIStrategy, ref _uistrategy, value); }
        }

        private string _failDesc = "";
        public string FailDesc
        {
            get { return _failDesc; }
            set { Set(() => FailDesc, ref _failDesc, value); }
        }
        /// <summary>
        /// Starts as an empty, non-null image because the picture callbacks reach the UI thread
        /// through IconVerify.Dispatcher. A null here would make them throw and be swallowed.
        /// Cleanup keeps this rule by assigning a new empty image instead of null.
        /// </summary>
        private BitmapImage _iconVerify = new BitmapImage();
        public BitmapImage IconVerify
        {
            get { return _iconVerify; }
            set { Set(() => IconVerify, ref _iconVerify, value); }
        }


        /// <summary>
        /// 账号、邮箱或手机号
        /// </summary>
        private string _sUser = "";
        public string sUser
        {
            get { return _sUser; }
            set { Set(() => sUser, ref _sUser, value); }
        }
        /// <summary>
        /// 密码
        /// </summary>
        private string _sPassword = "";
        public string sPassword
        {
            get { return _sPassword; }
            set { Set(() => sPassword, ref _sPassword, value); }
        }
        /// <summary>
        /// 验证码（基础图片）
        /// </summary>
        private string _sPicVerifyCode = "";
        public string sPicVerfyCode
        {
            get { return _sPicVerifyCode; }
            set { Set(() => sPicVerfyCode, ref _sPicVerifyCode, value); }
        }
        /// <summary>
        /// 手机令牌提示
        /// </summary>
        private string _smobDesc = "";
        public string sMobDesc
        {
            get { return _smobDesc; }
            set { Set(() => sMobDesc, ref _smobDesc, value); }
        }
        /// <summary>
        /// 手机令牌
        /// </summary>
        private string _sMobCode = "";
        public string sMobCode
        {
            get { return _sMobCode; }
            set { Set(() => sMobCode, ref _sMobCode, value); }
        }

        /// <summary>
        /// 硬件令牌提示
        /// </summary>
        private string _sHWDesc = "";
        public string sHWDesc
        {
            get { return _sHWDesc; }
            set { Set(() => sHWDesc, ref _sHWDesc, value); }
        }
        /// <summary>
        /// 硬件令牌
        /// </summary>
        private string _sHWCode = "";
        public string sHWCode
        {
            get { return _sHWCode; }
            set { Set(() => sHWCode, ref _sHWCode, value); }
        }

        /// <summary>
        /// 发送手机验证码后UDB返回关联的手机号，用于超时或误操作后再次发送手机验证码
        /// </summary>
        private string _sSmsCodeDesc = "";
        public string sSmsPhone
        {
            get { return _sSmsCodeDesc; }
            set { Set(() => sSmsPhone, ref _sSmsCodeDesc, value); }
        }
        /// <summary>
        /// 手机短信验证码
        /// </summary>
        private string _sSmsCode = "";
        public string sSmsCode
        {
            get { return _sSmsCode; }
            set { Set(() => sSmsCode, ref _sSmsCode, value); }
        }
        /// <summary>
        /// 发送手机验证码后UDB返回提示
        /// </summary>
        private string _sSmsUpDesc = "";
        public string sSmsUpDesc
        {
            get { return _sSmsUpDesc; }
            set { Set(() => sSmsUpDesc, ref _sSmsUpDesc, value); }
        }

        /// <summary>
        /// 记住密码：默认值置true
        /// </summary>
        private bool _remPwd = true;
        /// <summary>
        /// Decides whether UpdateLocalLoginRecords copies the password into the new record.
        /// Choosing or matching a saved account sets it from whether that record holds a non-empty
        /// password.
        /// </summary>
        public bool RemPwd
        {
            get { return _remPwd; }
            set { Set(() => RemPwd, ref _remPwd, value); }
        }

        /// <summary>
        /// Starts as its own empty list. After UpdateLocalLoginRecords or DeleteLoginRecord, it is
        /// the same instance as LoginSetting.vItems, so later changes to one show in the other.
        /// </summary>
        private ObservableCollection<LocalProtocol.LocalLoginRecord> _vLoginList = new ObservableCollection<LocalProtocol.LocalLoginRecord>();
        //本地历史登录账号列表
        public ObservableCollection<LocalProtocol.LocalLoginRecord> vLoginList
        {
            get { return _vLoginList; }
            set { Set(() => vLoginList, ref _vLoginList, value); }
        }
        /// <summary>
        /// The module that gets persisted. A fresh one has vItems null, so history code creates the
        /// list on first save.
        /// </summary>
        private LocalProtocol.LocalLoginModule _loginSetting = new LocalProtocol.LocalLoginModule();
        public LocalProtocol.LocalLoginModule LoginSetting
        {
            get { return _loginSetting; }
            set { Set(() => LoginSetting, ref _loginSetting, value); }
        }

        #region 重新发送倒计时
        /// <summary>
        /// Remaining seconds of the resend countdown. StartCountDown sets 60 and each tick
        /// subtracts one.
        /// </summary>
        private int _countDown = 60;
        public int CountDown
        {
            get { return _countDown; }

            set
            {
                Set(() => CountDown, ref _countDown, value);
            }
        }
        public void StartCountDown()
        {
            // A running timer is stopped first, so a second SMS callback sends the count back to
            // 60 and restarts the timer.
            try
            {
                if (_countDownTimer.IsEnabled)
                {
                    _countDownTimer.Stop();
                }

                CountDown = 60;
                _countDownTimer.Start();
            }
            catch (Exception)
            {
            }
        }
        private void CountDownTimer_Tick(object sender, EventArgs e)
        {
            // With a one-second interval the count goes 60, 59 and so on down to 0 over sixty
            // ticks. The timer then stops itself at zero.
            try
            {
                CountDown--;

                if (CountDown == 0)
                {
                    _countDownTimer.Stop();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


        public override void Cleanup()
        {
            // Clears every input, hint and the picture, and stops the countdown. RemPwd,
            // vLoginList and LoginSetting are left alone, so history and the remember-password
            // choice survive.
            try
            {
                UIStrategy = 0;
                FailDesc = "";
                IconVerify = new BitmapImage();

                sUser = "";
                sPassword = "";
                sPicVerfyCode = "";

                sMobDesc = "";
                sMobCode = "";

                sHWDesc = "";
                sHWCode = "";

                sSmsPhone = "";
                sSmsCode = "";
                sSmsUpDesc = "";

                if (_countDownTimer.IsEnabled)
                {
                    _countDownTimer.Stop();
                }
                CountDown = 0;
            }
            catch (Exception)
            {
            }
        }

        public void ResetLoginInfo()
        {
            // A lighter reset than Cleanup. The account name and code fields stay; only the
            // password, the message and the verification mode go back to empty and 0.
            try
            {
                sPassword = "";
                FailDesc = "";
                UIStrategy = 0;
            }
            catch (Exception)
            {
            }
        }

        private void FlushLocalLoginInfo()
        {
            // Serializes the whole LoginSetting on a thread-pool task and returns at once. The
            // surrounding try covers only starting the task; an exception inside the task stays in
            // that task, which is not awaited.
            try
            {
                if (LoginSetting != null)
                {
                    Task.Run(() => {
                        JceOutputStream writeInfo = new JceOutputStream();
                        LoginSetting.WriteTo(writeInfo);
                        byte[] buf = writeInfo.toByteArray();

                        // Reading this setting back means Base64-decoding it and calling
                        // LocalLoginModule.ReadFrom on the bytes.
                        string s = System.Convert.ToBase64String(writeInfo.toByteArray());
                        //将Base64字符串写到登录配置文件字段里
                        Properties.Settings.Default.LoginSetting = s;
                        Properties.Settings.Default.Save();
                    });
                }
            }
            catch (Exception)
            {
            }
        }
        //以UserAccout为key，查找本地登录记录，本地登录记录样式是，形式1: 邮箱  形式2: 用户名  形式3: 手机号
        private int FindRecordByUserAccout(string UserAccout)
        {
            // Uses exact, case-sensitive comparison, and the first match wins. -1 covers empty
            // input, no module, no list, no match and any exception. Example: with records "abcd"
            // and "abc", key "ab" gives -1, unlike the prefix search in SearchUserAccout.
            try
            {
                if (UserAccout == null || UserAccout.Length == 0 || LoginSetting == null || LoginSetting.vItems == null)
                {
                    return -1;
                }

                int ListCount = LoginSetting.vItems.Count;
                for (int i = 0; i < ListCount; i++)
                {
                    if (UserAccout == LoginSetting.vItems[i].UserAccout)
                    {
                        return i;
                    }
                }
            }
            catch (Exception)
            {
            }
            return -1;
        }

        #region SaveAutoLoginUid 保存自动登录的UID：可能是HUYA、QQ、Weibo、WeChat四种，结构里也有uid字段，但是UDB拿到的这个uid功能更全
        /// <summary>
        /// Copies the third-party login details into LoginSetting on the UI thread, then saves. uid
        /// must be decimal text that fits a ulong, or ulong.Parse throws before any field changes.
        /// AutoLogin itself is not touched here.
        /// </summary>
        public void SaveAutoLoginInfo(string uid, string loginType, string thirdNickName, string thirdGender, string thirdLogoUrl)
        {
            try
            {
                if (LoginSetting == null)
                {
                    return;
                }

                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() => {
                    LoginSetting.AutoLoginUid = ulong.Parse(uid);
                    LoginSetting.LoginType = loginType;
                    LoginSetting.ThirdNickName = thirdNickName;
                    LoginSetting.ThirdGender = thirdGender;
                    LoginSetting.ThirdLogoUrl = thirdLogoUrl;
                    FlushLocalLoginInfo();
                }));
            }
            catch (Exception)
            {
            }
        }
        #endregion

        // 将本次登录UDB返回的Uid和对应的账号记录，保存到记录文件里，记录文件是jce
        /// 将本次登录的账号加入本地登录列表，本地登录列表最多5条，超出则删除最旧的记录，并移动记录的位置：第1个记录最新，依次类推
        public void UpdateLocalLoginRecords(string LoginType, long uid, string UserIcon)
        {
            // Keeps at most five accounts, newest first. Example: with [A,B,C,D,E], logging in F
            // drops E and gives [F,A,B,C,D]. Logging in C instead moves it from its place and
            // gives [C,A,B,D,E], with nothing dropped. The uid is checked to be positive but is
            // not stored in the record.
            try
            {
                if (LoginType == null || LoginType != "NormalLogin")
                {
                    //第三方登录则不保存记录了，因为没有输入账号
                    return;
                }

                // Nothing is saved without a positive uid, an account name and a well-formed
                // absolute URI for the icon.
                if (uid <= 0 || sUser == null || sUser.Length == 0 || UserIcon == null || UserIcon.Length == 0 || !Uri.IsWellFormedUriString(UserIcon, UriKind.Absolute)) { return; }

                //vLoginList的赋值需要在UI线程上进行
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    LocalProtocol.LocalLoginRecord item = new LocalProtocol.LocalLoginRecord();
                    // sUser, sPassword and RemPwd are read when this action runs, which can be
                    // after the method has returned rather than at call time.
                    item.UserAccout = sUser;

                    item.PhotoUrl = UserIcon;

                    item.PassWord = "";
                    if (RemPwd)
                    {
                        item.PassWord = sPassword;
                    }

                    // A match is found only when LoginSetting and vItems both exist, so the
                    // removal runs on an existing list. The null checks in the else branch cover
                    // the first save.
                    int index = FindRecordByUserAccout(sUser);
                    if (index != -1)
                    {
                        LoginSetting.vItems.RemoveAt(index);    //把查找到的记录删掉，因为后面要插入第一个位置
                    }
                    else
                    {
                        if (LoginSetting == null)
                        {
                            LoginSetting = new LocalProtocol.LocalLoginModule();
                        }
                        if (LoginSetting.vItems == null)
                        {
                            LoginSetting.vItems = new ObservableCollection<LocalProtocol.LocalLoginRecord>();
                        }
                        if (LoginSetting.vItems.Count >= 5)  //如果原记录已有5条，则删除最后1条
                        {
                            LoginSetting.vItems.RemoveAt(LoginSetting.vItems.Count - 1);
                        }
                    }
                    LoginSetting.vItems.Insert(0, item);

                    vLoginList = LoginSetting.vItems;

                    // Saves after every call that reaches here, including when an existing account
                    // only moves to the top.
                    FlushLocalLoginInfo();
                }));

            }
            catch (Exception)
            {
            }
        }
        //选择历史登录记录中的账号
        public string SelectUserAccout(string UserAccout)
        {
            // Fills account and password from the matching record and sets RemPwd from whether a
            // password was stored. Returns that password, or "" when the account is unknown; a
            // null stored password comes back as null.
            try
            {
                int index = FindRecordByUserAccout(UserAccout);
                if (index == -1)
                {
                    return "";
                }

                sUser = LoginSetting.vItems[index].UserAccout;
                sPassword = LoginSetting.vItems[index].PassWord;

                if (sPassword != null && sPassword.Length != 0)
                {
                    RemPwd = true;
                }
                else
                {
                    RemPwd = false;
                }
                return sPassword;
            }
            catch (Exception)
            {
            }
            return "";
        }
        public void DeleteLoginRecord(string UserAccout)
        {
            // Removes only the first matching record. vLoginList is reassigned and the list saved
            // even when nothing matched.
            try
            {
                if (UserAccout == null || UserAccout.Length == 0 || LoginSetting == null || LoginSetting.vItems == null)
                {
                    return;
                }

                int ListCount = LoginSetting.vItems.Count;
                for (int i = 0; i < ListCount; i++)
                {//ListCount 必须在循环外求出
                    if (UserAccout == LoginSetting.vItems[i].UserAccout)
                    {
                        // The break keeps the loop inside the list: ListCount was taken before the
                        // removal, so going on could index one past the new end.
                        LoginSetting.vItems.RemoveAt(i);
                        break;
                    }
                }
                vLoginList = LoginSetting.vItems;

                FlushLocalLoginInfo();
            }
            catch (Exception)
            {
            }
        }
        public bool SearchUserAccout(string SearchKey)
        {//根据输入框的内容，搜索相似的登录账号，并自动输入密码
            // Matches by prefix, trying the shortest account first. OrderBy is stable, so accounts
            // of equal length keep list order. Example: key "ab" with "abcd" and "abc" picks "abc"
            // and fills in its password. Returns false on an empty key, empty list or no match; a
            // record with a null account throws and also ends in false.
            try
            {
                if (SearchKey == null || SearchKey.Length == 0 || vLoginList == null || vLoginList.Count == 0)
                {
                    return false;
                }

                foreach (LocalProtocol.LocalLoginRecord item in vLoginList.OrderBy(item=>item.UserAccout.Length))
                {
                    int ItemLength = item.UserAccout.Length;
                    // The length test keeps Substring within range; the comparison is
                    // case-sensitive.
                    if (SearchKey.Length <= ItemLength && SearchKey == item.UserAccout.Substring(0, SearchKey.Length))
                    {
                        sUser = item.UserAccout;
                        sPassword = item.PassWord;
                        if (item.PassWord != null && item.PassWord.Length != 0)
                        {
                            RemPwd = true;
                        }
                        else
                        {
                            RemPwd = false;
                        }
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {

            }
            return false;
        }
    }
}
