// Stand-in for UdbLogin.LoginWrapper, the native (C++/CLI) UDB sign-in SDK, which no registry serves.
// It signs in no one for real: it accepts the accounts in UdbLogin.accounts.txt beside this assembly,
// raises OnLoginSuccess with their uid and a made-up token and OnLoginFailed for anything else, and
// asks for the second factor an account lists (a blank picture for a picture code). Events are raised
// on the calling thread.
using System;
using System.IO;
using System.Linq;

namespace UdbLogin
{
    public class LoginWrapper
    {
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==";
        private string[][] _accounts = new string[0][];
        private string _token = "";

        /// <summary>(loginType, action, yyid, passport, uid, token, thirdNickName, thirdGender, thirdLogoUrl)</summary>
        public event Action<string, int, string, string, string, string, string, string, string> OnLoginSuccess;
        public event Action<int, string> OnLoginFailed;
        /// <summary>(action, strategy, sVerify, sDescription, sImageDataBase64)</summary>
        public event Action<int, int, string, string, string> OnPicVerify;
        public event Action<string> OnPicRefresh;
        public event Action<int, int, string> OnMobToken;
        public event Action<int, int, string> OnHWToken;
        public event Action<int, int, string> OnSmsUp;
        /// <summary>(action, strategy, sVerify, sDesc, phone)</summary>
        public event Action<int, int, string, string, string> OnSmsCode;
        public event Action<string> OnVerifyFailed;

        public void InitWrapper()
        {
            string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LoginWrapper).Assembly.CodeBase).LocalPath), "UdbLogin.accounts.txt");
            _accounts = File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToArray();
        }

        public void sendLoginRequest(string user, string pwd, string verifyCode, int strategy)
        {
            string[] a = _accounts.FirstOrDefault(x => x[0] == user && x[1] == pwd);
            if (a == null) { OnLoginFailed?.Invoke(0, "账号或密码错误"); return; }
            if (a.Length > 4 && (strategy.ToString() != a[3] || verifyCode != a[4]))
            {
                if (strategy.ToString() == a[3]) { OnVerifyFailed?.Invoke("验证码错误"); return; }
                switch (a[3])
                {
                    case "1": OnPicVerify?.Invoke(0, 1, "", "请输入验证码", BlankPng); break;
                    case "2": OnMobToken?.Invoke(0, 2, "请输入手机令牌"); break;
                    case "4": OnHWToken?.Invoke(0, 4, "请输入硬件令牌"); break;
                    default: OnSmsCode?.Invoke(0, 8, "", "请输入短信验证码", "138****0000"); break;
                }
                return;
            }
            Succeed(a, "NormalLogin");
        }

        public void sendCreditLoginReq(ulong uid, string loginType) => Find(a => a[2] == uid.ToString(), loginType);
        // Third-party and QR codes: the stand-in takes a listed account name as the code.
        public void sendWeiXinLoginRequest(string code) => Find(a => a[0] == code, "ThirdLogin");
        public void sendQQLoginRequest(string code) => Find(a => a[0] == code, "ThirdLogin");
        public void sendSinaLoginRequest(string code) => Find(a => a[0] == code, "ThirdLogin");
        public void sendQrLoginRequest(string code) => Find(a => a[0] == code, "QrLogin");
        public void sendPicRefreshRequest() => OnPicRefresh?.Invoke(BlankPng);
        public void sendPhoneVerifyCodeRetryRequest(string user) => OnSmsCode?.Invoke(0, 8, "", "请输入短信验证码", "138****0000");
        public void Loginout() => _token = "";
        public string getWebToken() => _token.Length == 0 ? "" : "web-" + _token;
        public string getOTP() => _token.Length == 0 ? "" : "otp-" + _token;
        public string getDeviceData() => "standin-device";

        private void Find(Func<string[], bool> match, string loginType)
        {
            string[] a = _accounts.FirstOrDefault(match);
            if (a == null) OnLoginFailed?.Invoke(0, "登录失败");
            else Succeed(a, loginType);
        }

        private void Succeed(string[] a, string loginType)
        {
            _token = Guid.NewGuid().ToString("N");
            OnLoginSuccess?.Invoke(loginType, 0, a[0], a[0], a[2], _token, "", "", "");
        }
    }
}
