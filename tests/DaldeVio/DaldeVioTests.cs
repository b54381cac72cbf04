using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AlbeRen;
using VelraNor;
using DaldeVio;
using DaldeVio.LocalProtocol;
using DaldeVio.Properties;
using DaldeVio.TitleBar;
using DaldeVio.TitleBar.SubMore;
using Xunit;
using Zenterix.Tests.Login;
using Zenterix.Tests.Protocol;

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

    /// <summary>DaldeVio's start (issue 7) against the stand-in, through the program's own classes.</summary>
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
    /// The title bar's ads and the account panel (issue 7), through CenterUtility's connection: in the login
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
}
