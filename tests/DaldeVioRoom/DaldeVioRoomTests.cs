using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using AlbeRen;
using DaldeVio;
using DaldeVio.Audience;
using DaldeVio.Audience.SubLiveRoom;
using DaldeVio.Audience.SubLiveRoom.RoomBullet;
using DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP;
using DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.RoomManager.Views;
using DaldeVio.Audience.SubLiveRoom.RoomInfo;
using DaldeVio.ViewModel;
using DravaTor.SubLayout.ChatView.Expression;
using DravaTor.SubLayout.ChatView.RoomManager;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using VelraNor;
using Wup;
using Wup.Jce;
using Xunit;
using ZENTERIX;
using ZenterixModuleBase;
using Zenterix.Tests.Presenter;
using Zenterix.Tests.Protocol;
using LocalRecordItem = DaldeVio.LocalProtocol.LocalRecordItem;

namespace Zenterix.Tests.DaldeVioRoom
{
    /// <summary>
    /// Both test classes share one RoomFixture and the process-wide singletons (LiveRoomViewModel,
    /// CenterUtility, the settings), so this collection's tests never run alongside each other or
    /// alongside other collections.
    /// </summary>
    [CollectionDefinition("DaldeVioRoom", DisableParallelization = true)]
    public class DaldeVioRoomCollection : ICollectionFixture<RoomFixture>
    {
    }

    /// <summary>
    /// What the live room has in the program: the UI thread, and CenterUtility's connection to a protocol stand-in whose
    /// data is the stand-in's plus this folder's (data/), each test free to change it. The HTTP fallback's address, which
    /// the room's code reads, points here only during a test (Use): xunit may make the other collections' fixtures,
    /// which set it too, at the same time as this one.
    /// </summary>
    public class RoomFixture : StandIn
    {
        private static readonly string Own = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DaldeVioRoom", "data");
        /// <summary>
        /// Static because Keep fills it while the base constructor's arguments are evaluated, when
        /// no instance exists yet.
        /// </summary>
        private static string _urlBefore;

        /// <summary>
        /// Keep runs before StandIn's constructor and saves WupHelper.Url, so the first statement
        /// here puts the address back as it stood then; this fixture points it at itself only
        /// inside Use.
        /// </summary>
        public RoomFixture() : base(Keep(16420))
        {
            WupHelper.Url = _urlBefore;
            // Under Mono with no XDG_DATA_HOME, points it at a new temp folder, so the settings
            // the tests save stay in a folder of this process's own.
            if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("XDG_DATA_HOME") == null)
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "daldevio-" + Guid.NewGuid().ToString("N")));
            string dir = Path.Combine(Path.GetTempPath(), "daldevio-room-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Server.DataDir).Concat(Directory.GetFiles(Own)))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            }
            Server.DataDir = dir;
            // CenterUtility's start checks for an update: here no window opens.
            ElvoNia.ZenterixUpdateServer.Instance().ShowUpdateWindow = () => { };
            // The handler is attached before WSConnect, so a connection that opens at once still
            // sets the event; the fixture fails if none comes within 5 seconds.
            var opened = new ManualResetEventSlim();
            CenterUtility.ClientNet.EventWSConnected += (s, e) => opened.Set();
            CenterUtility.ClientNet.WSConnect(WsUri);
            Assert.True(opened.Wait(5000), "no connection");
            // The room's view model lives on the UI thread, as the page creates it there.
            OnUi(() => LiveRoomViewModel.Instance());
        }

        /// <summary>
        /// Only records the current address and hands the port through unchanged.
        /// </summary>
        private static int Keep(int port)
        {
            _urlBefore = WupHelper.Url;
            return port;
        }

        /// <summary>Points the HTTP fallback and the reconnect address here until disposed, then back.</summary>
        public IDisposable Use()
        {
            string url = WupHelper.Url, ws = NetService.TestWsUri;
            WupHelper.Url = "http://127.0.0.1:" + (Port + 1) + "/";
            NetService.TestWsUri = WsUri;
            // Overlapping Use calls have to be disposed in reverse order, since each one restores
            // what it found.
            return new Restore(() =>
            {
                WupHelper.Url = url;
                NetService.TestWsUri = ws;
            });
        }

        /// <summary>
        /// Turns the undo closure into an IDisposable, so a test class can keep it in a field and
        /// release it in its own Dispose.
        /// </summary>
        private sealed class Restore : IDisposable
        {
            private readonly Action _undo;

            public Restore(Action undo)
            {
                _undo = undo;
            }

            public void Dispose()
            {
                _undo();
            }
        }

        /// <summary>The stand-in's reply to function from now on; without json, this folder's file again.</summary>
        public void Data(string function, string json = null)
        {
            // The file is rewritten in the fixture's shared copy, so the change lasts into later
            // tests; that is why tests that change a reply restore it in finally or set it at
            // their start. With json null the reply is read from this folder, which throws when
            // data/ has no file for that function.
            File.WriteAllText(Path.Combine(Server.DataDir, function + ".json"), json ?? File.ReadAllText(Path.Combine(Own, function + ".json")));
        }

        public int Count(string function)
        {
            // Matches the name between a dot and a space, so a call to a longer name that starts
            // with it is not counted. The log grows for the fixture's whole life, so tests take a
            // count before an action and compare against it afterwards.
            return Lines.Count(l => l.Contains("." + function + " "));
        }

        /// <summary>Runs call on the UI thread, in a UiContext, and returns what it returned.</summary>
        public T OnUi<T>(Func<T> call) => UiThread.Run(call);

        /// <summary>Signs in on the sign-in stand-in (stubs/UdbLogin), as the title bar's login does; Windows only (LoginServer.Init needs PresentationCore).</summary>
        public void LogIn()
        {
            // The sign-in lives in LoginServer.Server for the whole process, so only the first
            // caller actually signs in.
            if (LoginServer.Server.bLoginSucceed)
                return;
            // Init runs on the UI thread only while login is still null; OnUi hands back its Task,
            // which is waited on for up to 10 seconds.
            if (LoginServer.Server.login == null)
                Assert.True(OnUi(() => LoginServer.Server.Init()).Wait(10000));
            // The lambda returns 0 only because OnUi needs a result.
            OnUi(() => { LoginServer.Server.Login("demo", "demo123", "", 0); return 0; });
            Assert.True(Until(() => CenterUtility.lUid == 10001, 10000), "no login");
        }

        /// <summary>A push as CenterUtility's connection hands it on, on the UI thread.</summary>
        public void Push(long uri, JceStruct msg) => UiThread.Push(CenterUtility.ClientNet, uri, msg);
    }

    /// <summary>The gift banner as the chat drives it, recorded.</summary>
    internal sealed class RecordedBanner : DravaTor.SubLayout.ChatView.IBannerFlyout
    {
        /// <summary>
        /// One space-joined string per InsertAnim call, in the order of its parameters: effect,
        /// prop, count, nick, user id, combo, noble level. A blocking collection, so a test can
        /// wait for a banner with Take.
        /// </summary>
        public readonly BlockingCollection<string> Inserted = new BlockingCollection<string>();

        /// <summary>
        /// Does nothing, so anything inserted stays recorded.
        /// </summary>
        public void Clear()
        {
        }

        public void InsertAnim(int iEffectType, int iPropId, int iPropCount, string sNick, uint iUserid = 0, int iComboCount = 0, int iNobleLevel = 0)
        {
            Inserted.Add(string.Join(" ", iEffectType, iPropId, iPropCount, sNick, iUserid, iComboCount, iNobleLevel));
        }
    }

    /// <summary>The live room's view models on the protocol stand-in.</summary>
    [Collection("DaldeVioRoom")]
    public class DaldeVioRoomTests : IDisposable
    {
        private readonly RoomFixture _f;
        /// <summary>
        /// xunit makes a new instance for each test, so every test runs with the addresses switched
        /// to this fixture and puts them back on Dispose.
        /// </summary>
        private readonly IDisposable _use;

        public DaldeVioRoomTests(RoomFixture f)
        {
            _f = f;
            _use = f.Use();
        }

        public void Dispose()
        {
            _use.Dispose();
        }

        /// <summary>
        /// The process-wide instance that the fixture created on the UI thread; every test here
        /// shares its state, including the handlers tests assign to it.
        /// </summary>
        private static LiveRoomViewModel Vm => LiveRoomViewModel.Instance();

        /// <summary>Loads the room 2001/2002 of presenter 10001 as the page does; the URLs the player was given.</summary>
        private async Task<BlockingCollection<string>> Load(bool living = true)
        {
            var played = new BlockingCollection<string>();
            // Replaces the player hook, so each URL the room hands to the player is recorded in
            // order.
            Vm.PlayAtion = played.Add;
            // The request starts on the UI thread and is awaited from there; its result has to
            // match living, so an offline load is asked for with living false.
            Assert.Equal(living, await _f.OnUi(() => Vm.reqLivingInfoAsync(2001, 2002, 10001)));
            return played;
        }

        internal static string Take(BlockingCollection<string> items)
        {
            // Waits up to 10 seconds for the next item and fails with "nothing came" when none
            // arrives.
            Assert.True(items.TryTake(out string item, 10000), "nothing came");
            return item;
        }

        /// <summary>Decoration data as the platform sends it: the value at tag 0, padded past 10 bytes.</summary>
        private static List<byte> Padded(int value)
        {
            // The value goes at tag 0 and a string at tag 9 only adds bytes, so Padded(5) yields a
            // buffer over 10 bytes that carries 5.
            var os = new JceOutputStream();
            os.Write(value, 0);
            os.Write("decoration padding", 9);
            return os.toByteArray().ToList();
        }

        [Fact]
        public async Task RoomLoadsPicksTheWeightedLineAndBuildsBothUrlForms()
        {
            // Restores this folder's reply, since an earlier test may have left another one.
            _f.Data("getLivingInfo");
            BlockingCollection<string> played = await Load();

            // Line -1 (AL) is left out; the draw passes OLD_YY (weight 0) and lands on WS (weight 100), at the default bitrate.
            Assert.Equal(new[] { "线路0：", "线路1：" }, Vm.vLineStreamInfo.Select(l => l.sLineName));
            Assert.Equal(new[] { "OLD_YY_0", "OLD_YY_2000", "OLD_YY_500" }, Vm.vLineStreamInfo[0].vStreamRateInfo.Select(r => r.sCheckTag));
            // The check tag is the CDN type and the bitrate joined by an underscore, so the WS
            // line at the default 2000 gives WS_2000.
            Assert.Equal("WS_2000", Vm.PlayingStreamInfo.sCheckTag);
            Assert.Equal("http://127.0.0.1:16421/flv/room7_2000.flv?wsSecret=standin&wsTime=0&uuid=10001", Take(played));
            Assert.Equal("超清", Vm.sPlayingRateName);

            // The fixed form: an OLD_YY quality (test mode: appid 10060; a rate under 1000 gets a leading 0).
            _f.OnUi(() => { Vm.PlayStream(Vm.vLineStreamInfo[0].vStreamRateInfo[2]); return 0; });
            // Test mode's appid 10060 followed by the rate written with four digits: 500 becomes
            // 0500, giving 100600500 both in the file name and in appid.
            Assert.Equal("http://hls.stream.example/2001_2002_100600500.flv?uuid=0&appid=100600500", Take(played));
            Assert.Equal("OLD_YY_500", Vm.sPlayingCheckTag);
        }

        [Fact]
        public async Task ACodecTypeOneEntryZeroesTheRateOnTheOldYyLineOnly()
        {
            // A reply whose first quality entry has iCodecType 1 and a bitrate of 4000; the
            // asserts show which rates each line keeps.
            _f.Data("getLivingInfo", "{\"bIsLiving\": 1, \"tNotice\": {\"lPresenterUid\": 10001, \"iPCDefaultBitRate\": 2000, "
                + "\"vMultiStreamInfo\": [{\"iBitRate\": 4000, \"iCodecType\": 1, \"sDisplayName\": \"蓝光\"}, {\"iBitRate\": 2000, \"sDisplayName\": \"超清\"}, {\"iBitRate\": 500, \"sDisplayName\": \"流畅\"}], "
                + "\"vStreamInfo\": [{\"sCdnType\": \"OLD_YY\", \"iPCPriorityRate\": 0}, {\"sCdnType\": \"WS\", \"iPCPriorityRate\": 100, \"sStreamName\": \"room7\", \"sFlvUrl\": \"http://127.0.0.1:16421/flv\"}]}}");
            BlockingCollection<string> played = await Load();

            Assert.Equal(new[] { "OLD_YY_0", "OLD_YY_500" }, Vm.vLineStreamInfo[0].vStreamRateInfo.Select(r => r.sCheckTag));
            Assert.Equal(new[] { "WS_2000", "WS_500" }, Vm.vLineStreamInfo[1].vStreamRateInfo.Select(r => r.sCheckTag));
            Assert.Equal("http://127.0.0.1:16421/flv/room7_2000.flv?wsSecret=standin&wsTime=0&uuid=0", Take(played));
        }

        /// <summary>The stand-in's own room (its shipped data): the token reply names the asked stream, so the address has its name and bitrate.</summary>
        [Fact]
        public async Task TheShippedRoomPlaysItsStreamAtItsBitrateWithTheAntiCode()
        {
            _f.Data("getLivingInfo", File.ReadAllText(Path.Combine(new ZenterixServer.StandInServer().DataDir, "getLivingInfo.json")));
            BlockingCollection<string> played = await Load();
            // The port 16259, stream name and uuid 20001 all come from that shipped reply.
            Assert.Equal("http://127.0.0.1:16259/flv/room2001_2000.flv?wsSecret=standin&wsTime=0&uuid=20001", Take(played));
        }

        [Fact]
        public async Task RoomLoadShowsItsDetailsGuestsAndRecordsTheVisit()
        {
            _f.Data("getLivingInfo");
            var records = new BlockingCollection<LocalRecordItem>();
            var recipient = new object();
            // Messenger.Default is process-wide, so the recorder is unregistered in finally;
            // otherwise it would keep collecting records from later tests.
            Messenger.Default.Register<LocalRecordItem>(recipient, records.Add);
            try
            {
                await Load();
                Assert.True(Vm.IsLiving);
                Assert.Equal("Room presenter", Vm.sLiveNick);
                Assert.Equal(42, Vm.lPopularity);
                // The presenter and a guest without a channel are left out.
                Assert.Equal(new[] { 30001L }, Vm.LinkMicPresenterInfo.vLMPresenterInfos.Select(g => g.lUid));
                Assert.True(records.TryTake(out var record, 5000));
                // The visit record carries the presenter and the room numbers that Load passed in.
                Assert.Equal(new[] { 10001L, 2001, 2002 }, new[] { record.lUid, record.lTid, record.lSid });
                Assert.Equal("Demo game", record.sGameName);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }
        }

        [Fact]
        public async Task OfflineRoomShowsTheRecentLiveAndThreeRecommendations()
        {
            _f.Data("getLivingInfo", "{ \"bIsLiving\": 0, \"tNotice\": { \"lPresenterUid\": 10001 } }");
            try
            {
                await Load(living: false);
                Assert.False(Vm.IsLiving);
                Assert.Equal("Last night's live", Vm.sLiveDesc);
                Assert.Equal(1700000000, Vm.LastStartTime);
                Assert.Equal(new[] { 40001L, 40002, 40003 }, Vm.vRecommendLive.Select(l => l.lUid));
                Assert.Equal(3, Vm.RecommendLiveCount);
            }
            finally
            {
                // Puts the live reply back so that later tests load a live room.
                _f.Data("getLivingInfo");
            }
        }

        [Fact]
        public async Task EndOfLiveStopsAndRecommendsAndTheCountFollowsItsPush()
        {
            _f.Data("getLivingInfo");
            await Load();
            int stops = 0;
            // Counts how often the room asks the player to stop, from this point on.
            Vm.StopAtion = () => stops++;

            // Another presenter's end changes nothing here.
            _f.Push(8001, new EndLiveNotice { lPresenterUid = 99999 });
            Assert.Equal(0, stops);
            Assert.True(Vm.IsLiving);

            _f.Push(8001, new EndLiveNotice { lPresenterUid = 10001 });
            Assert.True(StandIn.Until(() => Vm.RecommendLiveCount == 3, 10000), "no recommendations");
            Assert.Equal(1, stops);
            Assert.False(Vm.IsLiving);

            // The attendee count push sets the popularity shown in the room.
            _f.Push(8006, new AttendeeCountNotice { iAttendeeCount = 1234 });
            Assert.Equal(1234, Vm.lPopularity);
        }

        [Fact]
        public void ChatPushBecomesALineWithItsDecorations()
        {
            // The chat view model is created on the UI thread, where its message list is also
            // read.
            var chat = _f.OnUi(() => new ChatAndVipViewModel());
            // Each decoration's value shows up in the line: the 10200 entry's 5 as the noble
            // level, the 10100 entry's 2 as the room manager type.
            _f.Push(1400, new MessageNotice
            {
                iShowMode = 0,
                sContent = "hi/{dx你好",
                tUserInfo = new SenderInfo { lUid = 20002, sNickName = "viewer", lImid = 30003 },
                vDecorationPrefix = new List<DecorationInfo>
                {
                    new DecorationInfo { iAppId = 10400, vData = Padded(1) },
                    new DecorationInfo { iAppId = 10300, vData = Padded(1) },
                    new DecorationInfo { iAppId = 10200, vData = Padded(5) },
                    new DecorationInfo { iAppId = 10100, vData = Padded(2) },
                },
            });
            // A bullet-only message (show mode 2) is no chat line.
            _f.Push(1400, new MessageNotice { iShowMode = 2, sContent = "only on screen", tUserInfo = new SenderInfo { lUid = 20004 }, vDecorationPrefix = new List<DecorationInfo>() });

            // Single also shows that the show-mode 2 push added no line.
            PublicMessage line = _f.OnUi(() => chat.PublicMsg.Single());
            Assert.True(line.IsTalk);
            Assert.Equal(new object[] { "viewer", 20002L, 30003L }, new object[] { line.Nick, line.Uid, line.YYImid });
            Assert.False(line.IsContent);
            // The content is split around the emoji code into three parts: text, emoji, text.
            Assert.Equal(new[] { "hi", "/{dx", "你好" }, line.vContent.Select(c => c.IsText ? c.sContent : c.sEmoji));
            Assert.True(line.IsHasFans && line.IsHasGuard && line.IsHasNoble);
            Assert.Equal(5, line.Noble.iLevel);
            Assert.Equal(2, line.RoomMgrType);
        }

        [Fact]
        public void GiftPushInsertsALineAndABannerWithTheNobleLevel()
        {
            var banner = new RecordedBanner();
            // Swaps the chat's banner for the recorder before any gift arrives.
            var chat = _f.OnUi(() => new ChatAndVipViewModel { _flyoutCtrl = banner });
            _f.Push(6501, new SendItemSubBroadcastPacket
            {
                iColorEffectType = 1, iItemType = 4, iItemCount = 10, iItemGroup = 2, lSenderUid = 20005, sSenderNick = "giver",
                sExpand = "<x nobel_level=\"6\"/>",
            });
            // Traced: effect 1, item 4, count 10, nick giver, sender 20005, then iItemGroup 2 in
            // the combo place and 6 taken from the nobel_level attribute of sExpand.
            Assert.Equal("1 4 10 giver 20005 2 6", Take(banner.Inserted));
            PublicMessage line = _f.OnUi(() => chat.PublicMsg.Single());
            Assert.True(line.IsGift);
            Assert.Equal(new object[] { "giver", 4, 10 }, new object[] { line.Nick, line.PropId, line.PropCount });

            // No effect: a chat line only.
            _f.Push(6501, new SendItemSubBroadcastPacket { iColorEffectType = -1, iItemType = 4, iItemCount = 1, sSenderNick = "quiet" });
            // Two lines: the first gift's and this one's; the empty collection shows that an
            // effect of -1 inserts no banner.
            Assert.Equal(2, _f.OnUi(() => chat.PublicMsg.Count));
            Assert.Empty(banner.Inserted);
        }

        [Fact]
        public async Task RoomEntryLoadsTheInfoAndSubscribingChangesTheCount()
        {
            // Made before the enter event so it is already listening when the event is sent.
            var info = _f.OnUi(() => new InfoViewModel());
            // The info view model takes its presenter from the room view model; later a presenter
            // of 0 counts as being out of a room.
            _f.OnUi(() => { Vm.lPresenterUid = 10001; CenterUtility.MsgTo(ZenterixLiveEventType.ENTER_ROOM_SCENE_LOADED, 10001, 2001, 2002, 1); return 0; });
            Assert.True(StandIn.Until(() => info.sSubscribeCount == 41, 10000), "no subscriber count");
            Assert.Equal("Live every night at eight", info.sLiveAnnouncement);
            Assert.False(info.bSubscribe);

            await _f.OnUi(() => info.SubscribeHandle());
            Assert.True(info.bSubscribe);
            Assert.Equal(42, info.sSubscribeCount);
            await _f.OnUi(() => info.UnSubscribeHandle());
            Assert.False(info.bSubscribe);
            Assert.Equal(41, info.sSubscribeCount);

            // Out of a room nothing is asked.
            int asked = _f.Count("addSubscribe");
            // With no presenter the handler sends no addSubscribe, so both the request count and
            // the subscriber count stay as they were.
            await _f.OnUi(() => { Vm.lPresenterUid = 0; return info.SubscribeHandle(); });
            Assert.Equal(asked, _f.Count("addSubscribe"));
            Assert.Equal(41, info.sSubscribeCount);
        }

        [Fact]
        public void BulletSettingsRaiseTheirOwnNamesAndMinimisingPausesReceiving()
        {
            BulletViewModel bullets = _f.OnUi(() => BulletViewModel.Instance());
            var names = new List<string>();
            bullets.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            // Each setting is flipped to whichever value it doesn't have, so a change happens
            // whatever earlier tests left behind; exactly the two names are raised, in this order.
            bullets.ViewMode = bullets.ViewMode == BulletViewMode.Mode_Full ? BulletViewMode.Mode_Half : BulletViewMode.Mode_Full;
            bullets.TransparentMode = bullets.TransparentMode == BulletTransparentMode.Alpha_Hig ? BulletTransparentMode.Alpha_Low : BulletTransparentMode.Alpha_Hig;
            Assert.Equal(new[] { "ViewMode", "TransparentMode" }, names);
            // Each choice goes to the settings, which MainViewModel saves on every change.
            Assert.Equal((int)bullets.ViewMode, global::DaldeVio.Properties.Settings.Default.BulletMode);
            Assert.Equal((int)bullets.TransparentMode, global::DaldeVio.Properties.Settings.Default.BulletTransparency);
            bullets.bRecvFlag = !bullets.bRecvFlag;
            Assert.Equal(bullets.bRecvFlag, global::DaldeVio.Properties.Settings.Default.ShowBullet);

            // The title bar's minimise stops the bullets; the restore brings back the viewer's choice.
            bullets.bRecvFlag = true;
            _f.OnUi(() => { CenterUtility.MsgTo(ZenterixLiveEventType.NOTIFY_Min); return 0; });
            Assert.False(bullets.bRecvFlag);
            _f.OnUi(() => { CenterUtility.MsgTo(ZenterixLiveEventType.ON_APP_RESTORE); return 0; });
            Assert.True(bullets.bRecvFlag);
        }
    }

    /// <summary>
    /// The live room's parts whose path loads WPF: the bullet control, and the room manager (a module, whose
    /// interface names a Window). A class of their own, so that the other tests' class loads under Mono.
    /// </summary>
    [Collection("DaldeVioRoom")]
    public class DaldeVioRoomWpfTests : IDisposable
    {
        private readonly RoomFixture _f;
        private readonly IDisposable _use;

        public DaldeVioRoomWpfTests(RoomFixture f)
        {
            _f = f;
            _use = f.Use();
        }

        public void Dispose()
        {
            _use.Dispose();
        }

        private static string Take(BlockingCollection<string> items) => DaldeVioRoomTests.Take(items);

        /// <summary>The bullet control in a shown window (it listens while visible; its height gives the rows).</summary>
        [WpfFact]
        public void ChatPushBecomesABulletRow()
        {
            YYEmojiSource.Instance().Initialize();
            // The emoji table loads asynchronously; the bullet's content conversion below depends
            // on its 10 entries being there.
            Assert.True(StandIn.Until(() => YYEmojiSource.Instance().EmojiList?.Count == 10), "no emoji table");
            var window = _f.OnUi(() =>
            {
                // A shown window with a fixed size: the control listens only while it is visible,
                // and its height sets the number of rows.
                var w = new System.Windows.Window { Width = 800, Height = 450, ShowInTaskbar = false, Content = new BulletCtrl() };
                w.Show();
                w.UpdateLayout();
                return w;
            });
            try
            {
                var bullets = _f.OnUi(() => (BulletCtrl)window.Content);
                // The show mode 1 push is not expected to produce a row; the show mode 0 push with
                // a red font is expected to.
                _f.Push(1400, new MessageNotice { iShowMode = 1, sContent = "chat only", tUserInfo = new SenderInfo { lUid = 20004 }, tBulletFormat = new BulletFormat() });
                _f.Push(1400, new MessageNotice { iShowMode = 0, sContent = "hi/{dx", tUserInfo = new SenderInfo { lUid = 20002 }, tBulletFormat = new BulletFormat { iFontColor = 0xFF0000 } });
                BulletOwnDrawInfo row = _f.OnUi(() => bullets._bulletOwnDrawInfoList.Single());
                // The emoji code is replaced by the table's text form, and the font color from the
                // push is kept unchanged.
                Assert.Equal("hi{\\/大笑}", row.Content);
                Assert.Equal(0, row.CurRowIndex);
                Assert.Equal(0xFF0000u, row.FontColor);
            }
            finally
            {
                // Closing the window stops this control from taking pushes in later tests.
                _f.OnUi(() => { window.Close(); return 0; });
            }
        }

        /// <summary>In the room 2001/2002 of presenter 10001, signed in, with the role the stand-in gives.</summary>
        private void EnterSignedIn(int role)
        {
            _f.LogIn();
            // Reads the room manager's private connection field through reflection; the manager
            // has joined only once that field is set.
            Assert.True(StandIn.Until(() => typeof(RoomMgrViewModel).GetField("_clientNet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RoomMgrViewModel.Instance()) != null), "room manager not joined");
            Assert.True(CenterUtility.ClientNet.Register(2001, 2002, 10001).Wait(5000));
            // The role reply is written before the play-start event, so the role request that the
            // event sets off receives it; the same reply carries the mute tip and popup time.
            _f.Data("getAuditorRole", "{ \"lUid\": 10001, \"lSubcid\": 2002, \"iUserType\": " + role + ", \"bSendMessagePopUp\": true, \"sSendMessageTips\": \"muted for 30 minutes\", \"iSendMessagePopUpAmtTime\": 1800 }");
            _f.OnUi(() => { CenterUtility.MsgTo(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart, 10001, 2001, 2002, 1); return 0; });
            // Finishes only once the room manager holds the requested role, or fails after 10
            // seconds.
            Assert.True(StandIn.Until(() => (int)RoomMgrViewModel.Instance().UserRole == role, 10000), "no role");
        }

        /// <summary>A room opened and left: the audience page's heartbeat and channel-enter event on its load, the heartbeat and the deregister on the leave.</summary>
        [WpfFact]
        public void RoomEntryAndLeaveReachTheAudiencePresence()
        {
            _f.Data("getLivingInfo");
            _f.LogIn();
            // The audience page with the room page in its live frame, as the program shows a room; its home frame loads
            // nothing here (that page is found through the program's own resources).
            var window = _f.OnUi(() =>
            {
                var audience = new AudiencePage();
                // The home frame's load is stopped, so that only the live frame's room page takes
                // part in the test.
                audience.audienceFrame.StopLoading();
                audience.liveFrame.Navigate(new LiveRoomPage());
                var w = new System.Windows.Window { Width = 1000, Height = 600, ShowInTaskbar = false, Content = audience };
                w.Show();
                return w;
            });
            try
            {
                // Frame navigation completes later, so the test waits until the room page is the
                // frame's content.
                Assert.True(StandIn.Until(() => _f.OnUi(() => ((AudiencePage)window.Content).liveFrame.Content is LiveRoomPage)), "no room page");
                // Counts taken before entering, since the log already holds calls from earlier
                // tests.
                int beats = _f.Count("OnUserHeartBeat"), enters = _f.Count("OnUserEvent");
                _f.OnUi(() => { CenterUtility.NavToPlay(new GameLiveInfo { lUid = 10001, lChannelId = 2001, lSubchannel = 2002 }); return 0; });
                Assert.True(StandIn.Until(() => _f.Count("OnUserHeartBeat") > beats && _f.Count("OnUserEvent") > enters, 10000), "no presence on entry");

                // The title bar's back leaves the room: its page hides.
                beats = _f.Count("OnUserHeartBeat");
                int deregisters = _f.Lines.Count(l => l.StartsWith("deregister"));
                // Turning bLiveRoom off is the leave; the deregister and a further heartbeat have
                // to follow within 10 seconds.
                _f.OnUi(() => { MainViewModel.Instance().bLiveRoom = false; return 0; });
                Assert.True(StandIn.Until(() => _f.Lines.Count(l => l.StartsWith("deregister")) > deregisters && _f.Count("OnUserHeartBeat") > beats, 10000), "still registered after the leave");
            }
            finally
            {
                // The page is unregistered from Messenger before the window closes, so it stops
                // handling room messages in later tests.
                _f.OnUi(() => { Messenger.Default.Unregister(window.Content); window.Close(); return 0; });
            }
        }

        /// <summary>The room's load asks for the VIP panel's week rank and fan groups.</summary>
        [WpfFact]
        public void RoomEntryAsksForTheVipWeekRank()
        {
            _f.Data("getLivingInfo");
            // Counts taken first, since earlier tests may already have asked for these lists.
            int ranks = _f.Count("getWeekRankList"), fans = _f.Count("getFansSupportList");
            var room = _f.OnUi(() => new LiveRoomPage());
            // PlayAsync is started but not awaited; the test waits for the requests instead.
            _f.OnUi(() => { room.PlayAsync(new GameLiveInfo { lUid = 10001, lChannelId = 2001, lSubchannel = 2002 }); return 0; });
            Assert.True(StandIn.Until(() => _f.Count("getWeekRankList") > ranks && _f.Count("getFansSupportList") > fans, 10000), "no VIP ranks asked");
        }

        /// <summary>From a live room to an offline one: the quiz's stakes go to the new room.</summary>
        [WpfFact]
        public async Task AnOfflineRoomBecomesTheQuizStakeTarget()
        {
            TorroRex.ViewModel.GambleViewModel quiz = TorroRex.ViewModel.GambleViewModel.Instance();
            _f.Data("getLivingInfo");
            Assert.True(await _f.OnUi(() => LiveRoomViewModel.Instance().reqLivingInfoAsync(2001, 2002, 10001)));
            // A live room's load makes that room's channel the quiz's stake target.
            Assert.Equal(2001, quiz.ChanTopSid);

            // The offline reply names only the presenter; the channel and subchannel the quiz ends
            // up with come from the GameLiveInfo passed to PlayAsync.
            _f.Data("getLivingInfo", "{ \"bIsLiving\": 0, \"tNotice\": { \"lPresenterUid\": 10002 } }");
            try
            {
                var room = _f.OnUi(() => new LiveRoomPage());
                _f.OnUi(() => { room.PlayAsync(new GameLiveInfo { lUid = 10002, lChannelId = 3001, lSubchannel = 3002 }); return 0; });
                Assert.True(StandIn.Until(() => quiz.ChanTopSid == 3001, 10000), "the stake still goes to the previous room");
                Assert.Equal(new long[] { 10002, 3001, 3002 }, new[] { quiz.PresenterUid, quiz.ChanTopSid, quiz.ChanSubSid });
            }
            finally
            {
                _f.Data("getLivingInfo");
            }
        }

        [WpfFact]
        public async Task SendingChatIsRefusedWithTheTipWhileMutedAndSentOtherwise()
        {
            var tips = new BlockingCollection<string>();
            var recipient = new object();
            // The typeof(EAuditorUserType) token limits the recorder to string messages sent with
            // that token, which is how the mute tip arrives.
            Messenger.Default.Register<string>(recipient, typeof(EAuditorUserType), tips.Add);
            try
            {
                EnterSignedIn((int)EAuditorUserType.EAUT_MUTE);
                var chat = _f.OnUi(() => new ChatAndVipViewModel());
                int sent = _f.Count("sendMessage");
                // The call returns true even when the message is refused; the refusal shows only
                // as the tip and an unchanged sendMessage count.
                Assert.True(await _f.OnUi(() => chat.SendPublicMessage("hello")));
                Assert.Equal("muted for 30 minutes", Take(tips));
                Assert.Equal(sent, _f.Count("sendMessage"));

                // Entering again with the common role rewrites the role reply and waits until the
                // room manager has taken it.
                EnterSignedIn((int)EAuditorUserType.EAUT_COMMON);
                Assert.True(await _f.OnUi(() => chat.SendPublicMessage("hello")));
                Assert.Equal(sent + 1, _f.Count("sendMessage"));
                Assert.Empty(tips);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }
        }

        [WpfFact]
        public async Task A905ReplyAsksForTheMobileBindWindow()
        {
            var asks = new BlockingCollection<string>();
            var recipient = new object();
            // Listens only for string messages sent with the SendMessageRsp token.
            Messenger.Default.Register<string>(recipient, typeof(SendMessageRsp), asks.Add);
            try
            {
                EnterSignedIn((int)EAuditorUserType.EAUT_COMMON);
                var chat = _f.OnUi(() => new ChatAndVipViewModel());
                // A reply with status 905 has to make the chat ask for the mobile bind window.
                _f.Data("sendMessage", "{ \"iStatus\": 905 }");
                Assert.True(await _f.OnUi(() => chat.SendPublicMessage("hello")));
                Assert.Equal("ShowMobileBindWnd", Take(asks));

                // The next message sets the profile first.
                _f.Data("sendMessage", "{ \"iStatus\": 0 }");
                // After the 905 reply the next send calls setUserProfile once before sending.
                int profiles = _f.Count("setUserProfile");
                Assert.True(await _f.OnUi(() => chat.SendPublicMessage("hello again")));
                Assert.Equal(profiles + 1, _f.Count("setUserProfile"));
                Assert.Empty(asks);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
                // Leaves sendMessage with an empty reply for later tests.
                _f.Data("sendMessage", "{}");
            }
        }

        [WpfFact]
        public async Task RoomManagerRoleAndListLoadAndAMuteIsSentWithTheChosenTime()
        {
            EnterSignedIn((int)EAuditorUserType.EAUT_ADMIN);
            RoomMgrViewModel mgr = RoomMgrViewModel.Instance();
            Assert.True(StandIn.Until(() => mgr.IsUserInAuditorList(20003), 10000), "no list");
            Assert.True(mgr.IsRoomManager());

            // The role-change push: the new role, its notice in the room's chat.
            var chat = _f.OnUi(() => LiveRoomViewModel.Instance().ResetChatVipViewModel());
            // The notice is addressed to the signed-in user and this subchannel, so it applies
            // here.
            _f.Push(10041, new AuditorRoleChangeNotice { lUid = 10001, lSubcid = 2002, iNewUserType = (int)EAuditorUserType.EAUT_COMMON, bPopUp = true, sSystemTips = "no longer a room manager" });
            Assert.True(StandIn.Until(() => mgr.UserRole == EAuditorUserType.EAUT_COMMON, 10000));
            Assert.Equal("no longer a room manager", _f.OnUi(() => chat.PublicMsg.Single(m => m.IsRoomMgrNotice).SpeakContent));

            // The mute window's three days, sent as the window's OK does.
            int forbidTime = _f.OnUi(() =>
            {
                var wnd = new ForbidSpeakWnd();
                wnd.ThreeDayRadio.IsChecked = true;
                // ForbidTime is private; it is read through reflection after the three-day choice,
                // as the window's OK would send it.
                return (int)typeof(ForbidSpeakWnd).GetField("ForbidTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wnd);
            });
            // Three days in seconds: 3 × 24 × 3600 = 259200.
            Assert.Equal(3 * 24 * 3600, forbidTime);
            int mutes = _f.Count("muteRoomUser");
            Assert.NotNull(await _f.OnUi(() => mgr.ReqMuteRoomUserAsync(20002, "spam", forbidTime, EMutedAction.MUTED_ADD, 1, "")));
            Assert.True(_f.Count("muteRoomUser") > mutes);
        }
    }
}
