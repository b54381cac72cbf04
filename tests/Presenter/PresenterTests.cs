using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using AlbeRen;
using DravaTor;
using DravaTor.SubLayout.ChatView;
using ElvoNia;
using GalaSoft.MvvmLight.Threading;
using UdbLogin;
using VelraNor;
using Wup.Jce;
using Xunit;
using ZENTERIX;
using Zenterix.Tests.Protocol;
using Zenterix.Tests.Update;

namespace Zenterix.Tests.Presenter
{
    [CollectionDefinition("Presenter", DisableParallelization = true)]
    public class PresenterCollection : ICollectionFixture<PresenterFixture>
    {
    }

    /// <summary>
    /// What the program has before the presenter panel runs: a UI thread with DispatcherHelper on it, the login
    /// server on the sign-in stand-in (stubs/UdbLogin), and a protocol stand-in with data of its own.
    /// </summary>
    public class PresenterFixture : StandIn
    {
        public PresenterFixture() : base(16390)
        {
            NetService.TestWsUri = WsUri;
            Server.DataDir = Path.Combine(Path.GetTempPath(), "dravator-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Server.DataDir);
            // Only under Mono, and only if it is not already set, XDG_DATA_HOME goes to a fresh
            // temp folder, so folders Mono derives from it lie under the temp path.
            if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("XDG_DATA_HOME") == null)
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "dravator-" + Guid.NewGuid().ToString("N")));
            InitLogin();
        }

        /// <summary>The login server on the sign-in stand-in, as the host's start makes it.</summary>
        public static void InitLogin()
        {
            // LoginServer.Server is one shared instance, so every fixture and test signs in
            // through the same object.
            LoginServer server = LoginServer.Server;
            try
            {
                // Init runs only when there is no sign-in wrapper yet. It runs on the UI thread,
                // and the wait gives up after 10 seconds without throwing.
                if (server.login == null)
                    UiThread.Run(() => server.Init()).Wait(10000);
            }
            catch (Exception)
            {
                // Under Mono, Init stops at LoginViewModel (it needs PresentationCore).
            }
            // Whether Init threw, timed out or stopped partway, a missing wrapper is built here,
            // so login is never left null.
            if (server.login == null)
            {
                // What Init does with the sign-in SDK.
                server.login = new LoginWrapper();
                server.login.InitWrapper();
                // OnLoginSuccess is private, so it is found with NonPublic and Instance. The
                // nine-parameter Action type must match its signature exactly, or CreateDelegate
                // throws.
                MethodInfo onSuccess = typeof(LoginServer).GetMethod("OnLoginSuccess", BindingFlags.NonPublic | BindingFlags.Instance);
                server.login.OnLoginSuccess += (Action<string, int, string, string, string, string, string, string, string>)
                    Delegate.CreateDelegate(typeof(Action<string, int, string, string, string, string, string, string, string>), server, onSuccess);
                server.login.OnLoginFailed += server.OnLoginFailed;
            }
        }

        /// <summary>The stand-in's reply to function from now on.</summary>
        public void Data(string function, string json)
        {
            File.WriteAllText(Path.Combine(Server.DataDir, function + ".json"), json);
        }

        public int Count(string line)
        {
            // Requiring a space after the text keeps "verify uid=10001" from also counting lines
            // for "verify uid=100012".
            return Lines.Count(l => l.StartsWith(line + " "));
        }

        /// <summary>Runs call on the UI thread, in a UiContext, and returns what it returned.</summary>
        public T OnUi<T>(Func<T> call) => UiThread.Run(call);
    }

    /// <summary>A test that moves the application data folder, which only Mono lets a test do (XDG_CONFIG_HOME).</summary>
    public sealed class MonoFactAttribute : FactAttribute
    {
        public MonoFactAttribute()
        {
            // Outside Mono, xUnit reports the test as skipped with this reason instead of running
            // it.
            if (Type.GetType("Mono.Runtime") == null)
            {
                Skip = "would change the user's own application data folder";
            }
        }
    }

    /// <summary>The presenter panel's view models after a login on the sign-in stand-in.</summary>
    [Collection("Presenter")]
    public class PresenterTests
    {
        private readonly PresenterFixture _f;

        public PresenterTests(PresenterFixture f)
        {
            _f = f;
        }

        private void LogIn()
        {
            // Login runs on the UI thread. The lambda returns 0 only because OnUi needs a result.
            _f.OnUi(() => { LoginServer.Server.Login("demo", "demo123", "", 0); return 0; });
        }

        /// <summary>Under Mono, an application data folder of the test's own (where the engine versions live).</summary>
        private static string FreshAppData()
        {
            // Under Mono, setting XDG_CONFIG_HOME changes what GetFolderPath returns for
            // ApplicationData. Elsewhere the user's real folder is returned unchanged, which is
            // why the update test asserts the path lies under the temp folder.
            if (Type.GetType("Mono.Runtime") != null)
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "dravator-" + Guid.NewGuid().ToString("N")));
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenterixLaunch");
        }

        private static T Take<T>(BlockingCollection<T> events)
        {
            // Waits up to 15 seconds, then fails with "no event".
            Assert.True(events.TryTake(out T e, 15000), "no event");
            return e;
        }

        [Fact]
        public void LoginReachesAuthenticationWhenUnverifiedAndReadyWhenVerified()
        {
            FreshAppData();
            // These replies mean no engine update, channel 700/701, and a presenter who is not yet
            // certified.
            _f.Data("getMobileUpdateInfo.pc_engine", "{ \"iIsUpdate\": 0 }");
            _f.Data("getMobilePresenterChannel", "{ \"tChannelPair\": { \"lTid\": 700, \"lSid\": 701 } }");
            _f.Data("getUserProfile", "{ \"tUserProfile\": { \"tPresenterBase\": { \"iCertified\": 0 } } }");
            AnchorViewModel vm = AnchorViewModel.Instance();
            // The presenter socket, as the live panel connects it.
            vm.WSConnect();
            // The test waits for the socket before logging in, so the login's requests have a
            // connection to use.
            Assert.True(StandIn.Until(() => vm.PresenterNet.IsWsConnected(), 10000));
            var states = new BlockingCollection<object>();
            var channels = new BlockingCollection<string>();
            var ready = new BlockingCollection<string>();
            EventHandler<object> onState = (s, e) => states.Add(e);
            EventHandler<object> onChannel = (tid, sid) => channels.Add(tid + "/" + sid);
            // Only property changes made while the state is Mode_OK are recorded, so changes
            // during the first, uncertified login are ignored.
            PropertyChangedEventHandler onReady = (s, e) =>
            {
                if (vm.iStartLiveState == AnchorViewModel.StartLiveState.Mode_OK)
                    ready.Add(vm.lTid + "/" + vm.lSid);
            };
            // The handlers are attached before the login so the first state event cannot be
            // missed.
            vm.EventLoginState += onState;
            vm.EventOfChannelIsOk += onChannel;
            vm.PropertyChanged += onReady;
            try
            {
                LogIn();
                // With iCertified 0, the login leads to the authentication state, not to Mode_OK.
                Assert.Equal(AnchorViewModel.StartLiveState.Mode_Authen, Take(states));
                Assert.Equal(AnchorViewModel.StartLiveState.Mode_Authen, vm.iStartLiveState);
                Assert.Equal(10001L, vm.UserId.lUid);

                // The reply is switched to certified, and the second login takes the ready path.
                _f.Data("getUserProfile", "{ \"tUserProfile\": { \"tPresenterBase\": { \"iCertified\": 1 } } }");
                // The count before the second login lets the test expect exactly one more verify
                // line.
                int verified = _f.Count("verify uid=10001");
                LogIn();
                // The panel is ready (it starts the engine) with the channel known.
                Assert.Equal("700/701", Take(ready));
                Assert.Equal("700/701", Take(channels));
                Assert.Equal(AnchorViewModel.StartLiveState.Mode_OK, Take(states));
                Assert.Equal(AnchorViewModel.StartLiveState.Mode_OK, vm.iStartLiveState);
                // The login verifies the presenter's token on the socket.
                Assert.True(StandIn.Until(() => _f.Count("verify uid=10001") == verified + 1));
                // The newest verify line for this user must carry type=1.
                Assert.EndsWith(" type=1", _f.Lines.Last(l => l.StartsWith("verify uid=10001 ")));
                // No engine was offered or is on disk: the panel starts the one beside the program.
                Assert.Equal("", vm.sLiveLaunchPath);
            }
            finally
            {
                // The view model is a singleton shared with later tests, so the handlers are
                // removed even if an assertion fails.
                vm.EventLoginState -= onState;
                vm.EventOfChannelIsOk -= onChannel;
                vm.PropertyChanged -= onReady;
            }
        }

        /// <summary>
        /// Encodes the value at Jce tag 0, then an extra string at tag 9. Decoding the decoration
        /// data must therefore read tag 0 while a field it does not use follows.
        /// </summary>
        private static List<byte> Padded(int value)
        {
            var os = new JceOutputStream();
            os.Write(value, 0);
            os.Write("decoration padding", 9);
            return os.toByteArray().ToList();
        }

        /// <summary>
        /// Delivers msg to the presenter socket under the given uri through UiThread.Push.
        /// </summary>
        private static void Push(long uri, JceStruct msg) => UiThread.Push(AnchorViewModel.Instance().PresenterNet, uri, msg);

        /// <summary>The chat line of the given sender, once it is in the list.</summary>
        private PublicMessage LineOf(long uid)
        {
            PublicMessage line = null;
            Assert.True(StandIn.Until(() =>
            {
                // The chat list is read on the UI thread on each poll. The newest line from that
                // sender is taken, and a null result keeps Until polling for up to 10 seconds.
                line = _f.OnUi(() => ChatViewModel.Instance().PublicMsg.LastOrDefault(m => m.Uid == uid));
                return line != null;
            }, 10000), "no chat line");
            return line;
        }

        [Fact]
        public void ChatPushBecomesALineWithItsEmojiAndDecorations()
        {
            ChatViewModel.Instance();
            // This message has two emoji markers and two decorations, one for app 10200 and one
            // for app 10100.
            Push(1400, new MessageNotice
            {
                sContent = "hi/{dx你好/{yun",
                tUserInfo = new SenderInfo { lUid = 20002, sNickName = "viewer", lImid = 30003 },
                vDecorationPrefix = new List<DecorationInfo>
                {
                    new DecorationInfo { iAppId = 10200, vData = Padded(5) },
                    new DecorationInfo { iAppId = 10100, vData = Padded(2) },
                },
            });
            PublicMessage line = LineOf(20002);
            Assert.True(line.IsTalk);
            Assert.Equal("viewer", line.Nick);
            Assert.Equal(30003L, line.YYImid);
            Assert.False(line.IsContent);
            // The content splits into alternating parts: "hi" as text, "/{dx" as emoji, "你好" as
            // text and "/{yun" as emoji.
            Assert.Equal(new[] { "hi", "/{dx", "你好", "/{yun" }, line.vContent.Select(c => c.IsText ? c.sContent : c.sEmoji));
            Assert.Equal(new[] { true, false, true, false }, line.vContent.Select(c => c.IsText));
            // The 10200 decoration's value 5 becomes the noble level, and the 10100 decoration's
            // value 2 becomes RoomMgrType.
            Assert.True(line.IsHasNoble);
            Assert.Equal(5, line.Noble.iLevel);
            Assert.Equal(2, line.RoomMgrType);

            Push(1400, new MessageNotice
            {
                sContent = "plain words",
                tUserInfo = new SenderInfo { lUid = 20004, sNickName = "other" },
                vDecorationPrefix = new List<DecorationInfo>(),
            });
            line = LineOf(20004);
            // With no emoji, the line is plain content carrying the whole text. With an empty
            // decoration list, it has no noble.
            Assert.True(line.IsContent);
            Assert.Equal("plain words", line.SpeakContent);
            Assert.False(line.IsHasNoble);
        }

        private static string Offered(string version, string url)
        {
            // Builds a getMobileUpdateInfo reply that offers the given version and download URL.
            return "{ \"iIsUpdate\": 1, \"iRuleId\": 5, \"sNewVersion\": \"" + version + "\", \"sAppUrl\": \"" + url + "\" }";
        }

        [MonoFact]
        public async Task EngineUpdateUnpacksKeepsTheFourNewestAndFallsBack()
        {
            string launch = FreshAppData();
            // If the folder were not under the temp path, the next lines would create folders in
            // the user's own data, so the test stops here first.
            Assert.StartsWith(Path.GetTempPath(), launch);
            // Five numbered version folders plus one named "old" exist before the update.
            foreach (string dir in new[] { "1000000", "1010000", "1020000", "1030000", "1040000", "old" })
            {
                Directory.CreateDirectory(Path.Combine(launch, dir));
            }
            byte[] package = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Presenter", "data", "engine.7z"));
            // PackageServer serves the engine package at this path; Url is where the offer points.
            using (var packages = new PackageServer("engine/zenterix_engine_2.3.4.15.7z", package))
            {
                _f.Data("getMobileUpdateInfo.pc_engine", Offered("2.3.4.15", packages.Url));
                string path = await _f.OnUi(() => DravaTorUpdateServer.Instance().CheckPresenterEngineVersionAsync(10001));
                Assert.Equal(Path.Combine(launch, "2030415"), path);
                Assert.Equal("2.3.4.15", File.ReadAllText(Path.Combine(path, "version.txt")).Trim());
                // Afterwards only four numbered folders remain: 1000000, 1010000 and "old" are
                // gone, and the new 2030415 is added.
                Assert.Equal(new[] { "1020000", "1030000", "1040000", "2030415" }, Directory.GetDirectories(launch).Select(Path.GetFileName).OrderBy(n => n));
                // No files are left in the launch folder after unpacking.
                Assert.Empty(Directory.GetFiles(launch));
                // Downloaded, unpacked: two reports.
                Assert.True(StandIn.Until(() => _f.Count("http mobileui.reportMobileUpdateResult") == 2));

                // A package that can't be had: reported, and the lowest version on disk is used.
                _f.Data("getMobileUpdateInfo.pc_engine", Offered("2.4.0.0", packages.Url + ".missing"));
                path = await _f.OnUi(() => DravaTorUpdateServer.Instance().CheckPresenterEngineVersionAsync(10001));
                // When the download fails, the lowest of the four remaining folders, 1020000, is
                // returned.
                Assert.Equal(Path.Combine(launch, "1020000"), path);
                Assert.True(StandIn.Until(() => _f.Count("http mobileui.reportMobileUpdateResult") == 3));
                // The failed offer adds no folder, so there are still four.
                Assert.Equal(4, Directory.GetDirectories(launch).Length);
            }
        }
    }
}
