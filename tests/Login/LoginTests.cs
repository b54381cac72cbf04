using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using VelraNor;
using VelraNor.LocalProtocol;
using VelraNor.LoginMemMappedFile;
using VelraNor.ViewModel;
using Wup.Jce;
using Xunit;

namespace Zenterix.Tests.Login
{
    /// <summary>LoginServer is one per process and MvvmLight's DispatcherHelper one UI thread: these tests run alone.</summary>
    [CollectionDefinition("Login", DisableParallelization = true)]
    public class LoginCollection : ICollectionFixture<LoginFixture> { }

    /// <summary>
    /// Does what the host App does before anyone logs in: a UI thread with a dispatcher, DispatcherHelper on it,
    /// and LoginServer.Init run there. The sign-in SDK is the UdbLogin stand-in (stubs/UdbLogin).
    /// </summary>
    public class LoginFixture
    {
        private Dispatcher _ui;

        public LoginFixture()
        {
            // Its tests need WPF: under Mono they are skipped, and nothing here runs.
            if (Type.GetType("Mono.Runtime") != null)
                return;
            // Init builds the sign-in SDK wrapper once per process, as the host does at start; another test may have set one.
            LoginServer.Server.login = null;
            _ui = UiThread.Dispatcher;
            Task init = null;
            OnUi(() => init = LoginServer.Server.Init());
            Assert.True(init.Wait(10000));
        }

        /// <summary>Runs an action on the UI thread and waits for it.</summary>
        public void OnUi(Action action)
        {
            var done = new TaskCompletionSource<object>();
            _ui.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try { action(); done.SetResult(null); }
                catch (Exception e) { done.SetException(e); }
            }));
            Assert.True(done.Task.Wait(10000));
        }
    }

    [Collection("Login")]
    public class LoginTests
    {
        private readonly LoginFixture _f;
        private static LoginServer S => LoginServer.Server;
        private static LoginViewModel Vm => LoginServer.Server.LoginVM;

        public LoginTests(LoginFixture f)
        {
            _f = f;
            // Each test starts signed out, with the dialog reset as LoginWindow does when it opens.
            f.OnUi(() => { if (S.bLoginSucceed) S.LoginOut(); Vm.Cleanup(); });
            Thread.Sleep(300); // lets the settings save started by LoginOut end before the next one
        }

        /// <summary>Types an account and password into the dialog and presses Login, on the UI thread.</summary>
        private void Login(string user, string password)
            => _f.OnUi(() => { Vm.sUser = user; Vm.sPassword = password; Vm.LoginRequest(); });

        /// <summary>The saved login setting (Base64 of a Jce LocalLoginModule) once it matches; it is saved on a worker thread.</summary>
        private static LocalLoginModule Saved(Func<LocalLoginModule, bool> match)
        {
            object settings = typeof(LoginServer).Assembly.GetType("VelraNor.Properties.Settings").GetProperty("Default").GetValue(null);
            PropertyInfo loginSetting = settings.GetType().GetProperty("LoginSetting");
            for (int i = 0; i < 100; i++)
            {
                string base64 = (string)loginSetting.GetValue(settings);
                var module = new LocalLoginModule();
                if (base64.Length > 0)
                {
                    module.ReadFrom(new JceInputStream(Convert.FromBase64String(base64)));
                    if (match(module))
                    {
                        Thread.Sleep(300); // the save itself
                        return module;
                    }
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("the saved login setting never matched");
        }

        [WpfFact]
        public void ListedAccountLogsInAndIsSaved()
        {
            int raised = 0;
            EventHandler<object> onSuccess = (s, e) => raised++;
            S.EventLoginSuccess += onSuccess;
            try { Login("demo", "demo123"); }
            finally { S.EventLoginSuccess -= onSuccess; }

            Assert.Equal(1, raised);
            Assert.True(S.bLoginSucceed);
            Assert.Equal(10001L, S.lUid);
            Assert.Equal("NormalLogin", S.sLoginType);
            Assert.NotEmpty(S.sToken);
            Assert.Equal("otp-" + S.sToken, S.GetOTP().Result);
            Assert.Equal("NormalLogin", Saved(m => m.AutoLoginUid == 10001).LoginType);

            // The host records the account once it has the user's picture (DaldeVio's SubLoginViewModel); newest first.
            _f.OnUi(() => S.UpdateLoginRecords("NormalLogin", S.lUid, "https://img.example/demo.png"));
            LocalLoginRecord saved = Saved(m => m.vItems?.FirstOrDefault()?.UserAccout == "demo").vItems[0];
            Assert.Equal("demo123", saved.PassWord);
            Assert.Equal("https://img.example/demo.png", saved.PhotoUrl);

            // The saved-accounts list: choosing fills in the password, deleting saves the list without it.
            string password = null;
            _f.OnUi(() => { Vm.sPassword = ""; password = Vm.SelectUserAccout("demo"); });
            Assert.Equal("demo123", password);
            _f.OnUi(() => Vm.DeleteLoginRecord("demo"));
            Saved(m => m.vItems.All(r => r.UserAccout != "demo"));
            Assert.DoesNotContain(Vm.vLoginList, r => r.UserAccout == "demo");
        }

        [WpfFact]
        public void WrongPasswordFailsAndTurnsAutoLoginOff()
        {
            Login("demo", "demo123");
            Saved(m => m.AutoLoginUid == 10001);

            object failed = null;
            EventHandler<object> onFailed = (s, e) => failed = e;
            S.EventLoginFailed += onFailed;
            try { Login("demo", "wrong"); }
            finally { S.EventLoginFailed -= onFailed; }

            Assert.Equal("账号或密码错误", failed);
            Assert.Equal("账号或密码错误", Vm.FailDesc);
            Assert.False(S.bLoginSucceed);
            Assert.Equal(0L, S.lUid);
            Assert.Equal("", S.sToken);
            Saved(m => m.AutoLoginUid == 0);
        }

        [WpfFact]
        public void EmptyAccountOrPasswordIsRefusedBeforeTheSdk()
        {
            int sdkAnswers = 0;
            Action<int, string> onFailed = (a, d) => sdkAnswers++;
            S.login.OnLoginFailed += onFailed;
            try
            {
                Login("", "demo123");
                Assert.Equal("请输入登录账号！", Vm.FailDesc);
                Login("demo", "");
                Assert.Equal("请输入登录密码！", Vm.FailDesc);
            }
            finally { S.login.OnLoginFailed -= onFailed; }
            Assert.Equal(0, sdkAnswers);
            Assert.False(S.bLoginSucceed);
        }

        [WpfFact]
        public void PictureCodeIsAskedForAndChecked()
        {
            // This account needs a picture code: the first try only brings the SDK's OnPicVerify (strategy 1).
            Login("piccode", "pic123");
            Assert.False(S.bLoginSucceed);
            // LoginViewModel.OnPicVerify shows the picture and sets UIStrategy = 1 through Dispatcher.Invoke(Action) and
            // BitmapImage, which need WPF (Mono's WindowsBase lacks that Invoke): the test takes that step for it.
            _f.OnUi(() => Vm.UIStrategy = 1);

            _f.OnUi(() => { Vm.sPicVerfyCode = ""; Vm.LoginRequest(); });
            Assert.Equal("请输入验证码！", Vm.FailDesc);

            // A wrong code: the SDK's OnVerifyFailed is shown (and a new picture asked for).
            _f.OnUi(() => { Vm.sPicVerfyCode = "zzzz"; Vm.LoginRequest(); });
            Assert.Equal("验证码错误", Vm.FailDesc);
            Assert.False(S.bLoginSucceed);

            _f.OnUi(() => { Vm.sPicVerfyCode = "8k3d"; Vm.LoginRequest(); });
            Assert.True(S.bLoginSucceed);
            Assert.Equal(10002L, S.lUid);
        }

        [WpfFact]
        public void LogoutClearsTheStateAndAutoLogin()
        {
            Login("demo", "demo123");
            Saved(m => m.AutoLoginUid == 10001);

            object loggedOut = null;
            EventHandler<object> onOut = (s, e) => loggedOut = e;
            S.EventLoginOut += onOut;
            try { _f.OnUi(() => S.LoginOut()); }
            finally { S.EventLoginOut -= onOut; }

            Assert.Equal(10001L, loggedOut);
            Assert.False(S.bLoginSucceed);
            Assert.Equal(0L, S.lUid);
            Assert.Equal("", S.sToken);
            Assert.Equal("", S.GetOTP().Result);
            Saved(m => m.AutoLoginUid == 0);
        }

        [WpfFact]
        public void SecondSignInOfTheSameUidLogsThisOneOut()
        {
            Login("demo", "demo123");
            Assert.True(S.bLoginSucceed);

            var told = new ManualResetEventSlim();
            EventHandler<object> onOut = (s, e) => { if (e == null) told.Set(); };
            S.EventLoginOut += onOut;
            try
            {
                // Another client process signs the same uid in: it writes its own record to the shared map.
                using (var map = MemoryMappedFile.CreateOrOpen("DaldeVioLoginMapFile", 1024))
                using (var view = map.CreateViewAccessor())
                {
                    var other = new SharedData { LoginingUid = 10001, LoginProcessId = Process.GetCurrentProcess().Id + 1 };
                    view.Write(0, ref other);
                }
                Assert.True(told.Wait(15000)); // the map is polled every 5 s
            }
            finally { S.EventLoginOut -= onOut; }
            Assert.False(S.bLoginSucceed);
            Assert.Equal(0L, S.lUid);
        }
    }
}
