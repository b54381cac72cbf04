using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlbeRen;
using VelraNor;
using DaldeVio;
using DaldeVio.LocalProtocol;
using DaldeVio.Properties;
using DaldeVio.TitleBar;
using DaldeVio.TitleBar.SubMore;
using DravaTor;
using DravaTor.SubLayout.ChatView.RoomManager;
using Xunit;
using Zenterix.Tests.Login;
using Zenterix.Tests.Presenter;
using Zenterix.Tests.Protocol;
using ZenterixServer;

namespace Zenterix.Tests.DaldeVio
{
    public class DaldeVioServer : StandIn
    {
        public DaldeVioServer() : this(16370)
        {
        }

        internal DaldeVioServer(int port) : base(port)
        {
            // Under Mono the settings go to a user.config of their own, outside the home folder.
            if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("XDG_DATA_HOME") == null)
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "daldevio-" + Guid.NewGuid().ToString("N")));
            NetService.TestWsUri = WsUri;
            // The stand-in's data plus the account panel's: level, noble rank and balances.
            string dir = Path.Combine(Path.GetTempPath(), "daldevio-standin-data-" + port);
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Server.DataDir))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            }
            File.WriteAllText(Path.Combine(dir, "getUserLevelInfo.json"),
                "{ \"lNextLevelExp\": 1500, \"tUserProfile\": { \"tUserBase\": { \"lUid\": 10001, \"lUserExp\": 1200 } } }");
            File.WriteAllText(Path.Combine(dir, "getNobleInfo.json"), "{ \"iLevel\": 3 }");
            File.WriteAllText(Path.Combine(dir, "getUserCardPackage.json"),
                "{ \"vUserCardItemCountLists\": [ { \"iItemType\": 9, \"iItemCount\": 90 }, { \"iItemType\": 32, \"iItemCount\": 32 }, { \"iItemType\": 8, \"iItemCount\": 800 } ] }");
            Server.DataDir = dir;
        }
    }

    /// <summary>DaldeVio's start against the stand-in, through the program's own classes.</summary>
    [Collection("StandIn")]
    public class DaldeVioStartTests : IClassFixture<DaldeVioServer>
    {
        private readonly DaldeVioServer _server;

        public DaldeVioStartTests(DaldeVioServer server)
        {
            _server = server;
        }

        private NetService Connected(NetService net)
        {
            var opened = new ManualResetEventSlim();
            net.EventWSConnected += (s, e) => opened.Set();
            net.WSConnect(_server.WsUri);
            Assert.True(opened.Wait(5000), "no connection");
            return net;
        }

        /// <summary>
        /// As MainWindow: DoLaunch with the recorded guid, the reply applied and stored in Settings.DoLaunch, saved;
        /// the next start reads the record from user.config (a new Settings).
        /// </summary>
        [Fact]
        public void LaunchRecordFollowsTheServersGuidAndReadsBack()
        {
            var net = Connected(new NetService());
            var replies = new BlockingCollection<string>();
            net.EventDoLaunch += (s, e) => replies.Add(e);
            var record = new LocalDolaunchRecord();

            // First launch: no guid yet; the reply asks for a resend at once ('&').
            net.DoLaunch(0, record.GetGuid(0));
            Assert.True(replies.TryTake(out string first, 5000));
            Assert.True(record.Apply(first));
            Settings.Default.DoLaunch = record.ToBase64();
            Settings.Default.Save();

            LocalDolaunchRecord saved = LocalDolaunchRecord.FromBase64(new Settings().DoLaunch);
            Assert.Equal("standin-guid-0001", saved.GetGuid(0));
            Assert.Equal("", saved.GetGuid(42));

            // The resend with the saved guid gets the same guid back: nothing more to record.
            net.DoLaunch(0, saved.GetGuid(0));
            Assert.False(replies.TryTake(out _, 1000));
        }

        [Fact]
        public void LaunchRecordRefusesAPayloadWithoutUid()
        {
            Assert.ThrowsAny<System.Exception>(() => new LocalDolaunchRecord().Apply("no-separator"));
        }

        /// <summary>The settings popup's choices are saved to disk at once and come back on the next start (Init).</summary>
        [Fact]
        public async Task SettingsAutosaveAndReload()
        {
            var vm = SettingViewModel.Instance();
            vm.SettingItems = new LocalSettingItem { MinShowMode = 1, CloseShowMode = 1 };
            await vm.SaveSettingItems();
            // A fresh settings object reads user.config: what it holds was saved.
            string saved = new Settings().SettingOption;
            Assert.Equal(Settings.Default.SettingOption, saved);

            vm.SettingItems = new LocalSettingItem();
            await vm.Init();
            Assert.Equal(1, vm.SettingItems.MinShowMode);
            Assert.Equal(1, vm.SettingItems.CloseShowMode);

            vm.SettingItems.MinShowMode = 0;
            await vm.SaveSettingItems();
            Assert.NotEqual(saved, new Settings().SettingOption);
            vm.SettingItems = new LocalSettingItem { MinShowMode = 1 };
            await vm.Init();
            Assert.Equal(0, vm.SettingItems.MinShowMode);
            Assert.Equal(1, vm.SettingItems.CloseShowMode);
        }
    }

    /// <summary>
    /// The title bar's ads and the account panel, through CenterUtility's connection: in the login
    /// tests' collection (the sign-in stand-in, one login at a time), on a stand-in of their own.
    /// </summary>
    [Collection("Login")]
    public class DaldeVioTitleBarTests : IDisposable
    {
        private readonly LoginFixture _login;
        private readonly DaldeVioServer _server = new DaldeVioServer(16372);

        public DaldeVioTitleBarTests(LoginFixture login)
        {
            _login = login;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private NetService Connected(NetService net)
        {
            var opened = new ManualResetEventSlim();
            net.EventWSConnected += (s, e) => opened.Set();
            net.WSConnect(_server.WsUri);
            Assert.True(opened.Wait(5000), "no connection");
            return net;
        }

        /// <summary>The title bar's ad ticker: the list from getPcTermAdInfo, the next item wrapping to the first.</summary>
        [Fact]
        public async Task TitleAdsComeFromTheStandInAndWrap()
        {
            Connected(CenterUtility.ClientNet);
            var vm = TitleViewModel.Instance();
            Task<bool> ads = vm.ReqPcTermAdInfoAsync();
            Assert.Same(ads, await Task.WhenAny(ads, Task.Delay(5000)));
            Assert.True(await ads, "no ads");
            string first = vm.CurAdInfo.sActionUrl;
            Assert.True(vm.ShowNextAdInfo());
            Assert.NotEqual(first, vm.CurAdInfo.sActionUrl);
            // A list that does not wrap fails here in time instead of looping for ever.
            Assert.True(StandIn.Until(() => vm.ShowNextAdInfo() && vm.CurAdInfo.sActionUrl == first), "the list does not wrap");
            Assert.True(_server.Has("ws liveui.getPcTermAdInfo"));
        }

        /// <summary>
        /// The account panel after a login on the sign-in stand-in: the requests its login handler (and
        /// the popup, when shown) make, in order; logout clears the balances.
        /// </summary>
        [WpfFact]
        public async Task AccountPanelFillsAfterLoginAndClearsOnLogout()
        {
            Connected(CenterUtility.ClientNet);
            _login.OnUi(() => LoginServer.Server.Login("demo", "demo123", "", 0));
            Assert.True(StandIn.Until(() => CenterUtility.lUid == 10001), "no login");

            var vm = SubLoginViewModel.Instance();
            await vm.GetUdbUserInfo(CenterUtility.sLoginType, CenterUtility.lUid, CenterUtility.sThirdNickName, CenterUtility.sThirdGender, CenterUtility.sThirdLogoUrl);
            await vm.GetUserLevelInfoAsync();
            await vm.GetNobleInfoAsync();
            await vm.GetCardPackageAsync();
            Assert.Equal("Demo user", vm.sUserName);
            Assert.Equal(300, vm.NeedExpToLevelUp);
            Assert.Equal(3, vm.UserNobleLevel);
            Assert.Equal(90, vm.GoldBeanCount);
            Assert.Equal(32, vm.GoldTicketCount);
            Assert.Equal(800, vm.SilverBeanCount);

            _login.OnUi(() => LoginServer.Server.LoginOut());
            Assert.Equal(0, CenterUtility.lUid);
            Assert.Equal(0, vm.GoldBeanCount);
            Assert.Equal(0, vm.GoldTicketCount);
            Assert.Equal(0, vm.SilverBeanCount);
        }
    }

    /// <summary>
    /// The audience client's start and a sign-in in a process of its own (the test assembly run as a program), where
    /// no presenter view model exists yet: "probe: signed-in" once signed in, then, after a line on its input,
    /// presenter mode opened: "probe: tid sid nick" once it has the channel.
    /// </summary>
    public static class AudienceSignInProbe
    {
        public static int Run(string port)
        {
            RensaNia.RensaNiaServer.Instance().IsTest = true;
            Wup.WupHelper.Url = "http://127.0.0.1:" + (int.Parse(port) + 1) + "/";
            NetService.TestWsUri = "ws://127.0.0.1:" + port;
            ElvoNia.ZenterixUpdateServer.Instance().ShowUpdateWindow = () => { };
            PresenterFixture.InitLogin();
            // CenterUtility's start creates its modules, the room manager among them; the title bar's account panel takes the nick.
            SubLoginViewModel.Instance();
            var opened = new ManualResetEventSlim();
            CenterUtility.ClientNet.EventWSConnected += (s, e) => opened.Set();
            CenterUtility.ClientNet.WSConnect(NetService.TestWsUri);
            if (!opened.Wait(5000) || RoomMgrViewModel._instance == null)
                return 4;
            UiThread.Run(() => { LoginServer.Server.Login("demo", "demo123", "", 0); return 0; });
            if (!StandIn.Until(() => CenterUtility.lUid == 10001, 10000))
                return 5;
            // What a sign-in's handlers send goes out now.
            Thread.Sleep(1500);
            Console.WriteLine("probe: signed-in");
            Console.ReadLine();
            AnchorViewModel vm = AnchorViewModel.Instance();
            StandIn.Until(() => vm.lSid != 0, 10000);
            Console.WriteLine("probe: {0} {1} {2}", vm.lTid, vm.lSid, vm.sNick);
            return 0;
        }
    }

    public class AudienceSignInTests
    {
        /// <summary>The probe's next line of its own (the runtime may write its own lines there too).</summary>
        private static string Said(Process probe)
        {
            string line;
            while ((line = probe.StandardOutput.ReadLine()) != null && !line.StartsWith("probe: "))
            {
            }
            return line?.Substring("probe: ".Length);
        }

        /// <summary>
        /// A viewer's sign-in, with CenterUtility's modules made, sends none of presenter mode's requests; presenter
        /// mode opened after it takes that sign-in's channel and nick. Windows only: the modules need PresentationFramework.
        /// </summary>
        [WpfFact]
        public void ASignInMakesNoPresenterRequestUntilPresenterModeOpens()
        {
            var server = new StandInServer();
            var lines = new ConcurrentQueue<string>();
            server.Logged += lines.Enqueue;
            server.Start(16450);
            try
            {
                ProcessStartInfo info = Foundation.RensaNiaProbe.StartInfo(new Uri(typeof(AudienceSignInProbe).Assembly.CodeBase).LocalPath, "audience-signin 16450");
                info.RedirectStandardInput = true;
                info.RedirectStandardOutput = true;
                string home = Path.Combine(Path.GetTempPath(), "audience-signin-" + Guid.NewGuid().ToString("N"));
                info.EnvironmentVariables["XDG_DATA_HOME"] = home;
                info.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
                using (Process probe = Process.Start(info))
                {
                    try
                    {
                        Assert.Equal("signed-in", Said(probe));
                        string[] presenter = { "getPresenterConfig", "getPresenterAuth", "getMobilePresenterChannel" };
                        Assert.Empty(lines.Where(l => presenter.Any(f => l.Contains("." + f + " "))));
                        probe.StandardInput.WriteLine();
                        Assert.Equal("700 701 Demo user", Said(probe));
                    }
                    finally
                    {
                        if (!probe.WaitForExit(5000))
                            probe.Kill();
                    }
                }
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
