/*
 * Runs view models of the older client, loaded under the extern alias older, against the StandIn
 * server on port 16380. OlderClientServer writes four JSON answers into a new temp folder, points
 * the server at them and opens WebSocketService's singleton connection, which every test then
 * uses. Most tests call a view model's request method and check the lists it builds from those
 * answers. Two tests read the client's saved settings back through reflection and decode them as
 * Jce structs. The one WPF test builds a PlayPage on the UI thread and waits for the server to log
 * the channel registration.
 */
extern alias older;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using older::Zenterix;
using older::Zenterix.ViewModel;
using Wup.Jce;
using WpfNetService;
using Xunit;
using ZentaRa.Local;
using Zenterix.Tests.Protocol;

namespace Zenterix.Tests.OlderClient
{
    /// <summary>
    /// The stand-in with the data these tests need, and WebSocketService connected to it as App does.
    /// </summary>
    public class OlderClientServer : StandIn
    {
        public OlderClientServer() : base(16380)
        {
            // A new folder for each fixture, so files from an earlier run never answer.
            string dir = Path.Combine(Path.GetTempPath(), "olderclient_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Category Demo lists games 1 and 99, but the game table holds only game 1; the
            // category test expects 99 to be left out.
            File.WriteAllText(Path.Combine(dir, "getAllCategoryGame.json"),
                "{ \"tAllGameMd5Info\": { \"tMapGameFixInfo\": { \"mGameFixInfo\": { \"1\": { \"iGameId\": 1, \"sGameFullName\": \"Demo game\" } } } }," +
                " \"vCategoryInfo\": [ { \"sCategoryName\": \"Demo\", \"vCategoryGameList\": [ { \"iGameId\": 1 }, { \"iGameId\": 99 } ] } ] }");
            File.WriteAllText(Path.Combine(dir, "getMLiveList.json"),
                "{ \"vLives\": [ { \"lUid\": 10001, \"sNick\": \"Stand-in presenter\", \"lChannelId\": 2001, \"lSubchannel\": 2001, \"iGameId\": 1 } ] }");
            File.WriteAllText(Path.Combine(dir, "getResultByKeyWord.json"),
                "{ \"vGameInfo\": [ { \"iGameId\": 1, \"sGameName\": \"Demo game\" } ]," +
                " \"vPresenterInfo\": [ { \"lPresenterId\": 10001, \"sNickName\": \"Stand-in presenter\" } ]," +
                " \"vSubChannelInfo\": [ { \"lPuid\": 10001, \"sNick\": \"a\" }, { \"lPuid\": 10002, \"sNick\": \"b\" } ] }");
            // The image address has "&abc" after the path, and the prop test expects
            // GetPropImageUri to return it cut at the "&".
            File.WriteAllText(Path.Combine(dir, "getPropsList.json"),
                "{ \"vPropsItemList\": [ { \"iPropsId\": 4, \"sPropsName\": \"Stand-in gift\", \"vPropsIdentity\": [ { \"sPropsWeb\": \"http://img.example/4.png&abc\" } ] } ] }");
            Server.DataDir = dir;

            // TestWsUri is set before Init and StartConnect, so the service connects to this
            // server.
            WebSocketService.TestWsUri = WsUri;
            WebSocketService.Init(WsUri);
            WebSocketService.Instance().StartConnect();
            // The result of this wait is not checked here; the test class constructor asserts the
            // connection.
            Until(() => WebSocketService.Instance().bWsConnect, 5000);
        }
    }

    /// <summary>
    /// The older client's (Zenterix.exe) view models that load without PresentationFramework, on the stand-in.
    /// </summary>
    [Collection("StandIn")]
    public class OlderClientTests : IClassFixture<OlderClientServer>
    {
        private readonly OlderClientServer _server;

        public OlderClientTests(OlderClientServer server)
        {
            _server = server;
            Assert.True(StandIn.Until(() => WebSocketService.Instance().bWsConnect, 5000), "no connection");
        }

        private static string Setting(string name)
        {
            Type settings = typeof(LocalSaveViewModel).Assembly.GetType("Zenterix.Properties.Settings");
            // Reads a property of the older client's Settings.Default through reflection, by name,
            // as a string.
            return (string)settings.GetProperty(name).GetValue(settings.GetProperty("Default").GetValue(null));
        }

        [Fact]
        public async Task CategoriesBuildFromGetAllCategoryGame()
        {
            var vm = new ClassViewModel();
            await vm.reqData();

            var category = Assert.Single(vm.vCategoryInfo);
            Assert.Equal("Demo", category.CategoryName);
            // Game 99 is not in the game table: left out.
            Assert.Equal("Demo game", Assert.Single(category.vGameFixInfo).sGameFullName);
        }

        [Fact]
        public async Task AGamesListPagesOnWhilePagesComeFull()
        {
            var vm = new GameCategoryModel();
            // The data file holds one live, so each answer brings one entry. With 1 that page
            // counts as full, and increaseGameLive fetches another and appends it.
            await vm.reqData(1, 1);
            Assert.Single(vm.vLives);

            await vm.increaseGameLive();
            Assert.Equal(2, vm.vLives.Count);

            // Back to the first page when the view hides.
            vm.CleanPart();
            Assert.Single(vm.vLives);
        }

        [Fact]
        public async Task AShortPageEndsTheList()
        {
            var vm = new GameCategoryModel();
            // With 5 the one-entry answer is a short page, so increaseGameLive adds nothing.
            await vm.reqData(1, 5);
            await vm.increaseGameLive();
            Assert.Single(vm.vLives);
        }

        [Fact]
        public async Task ASearchFillsTheListsAndTheHistory()
        {
            var vm = SearchViewModel.Instance();
            await vm.reqData("older-client");

            Assert.Equal("Demo game", Assert.Single(vm.vGameInfo).sGameName);
            // The two subchannel entries fill both vSummaryLive and vLive.
            Assert.Equal(2, vm.vSummaryLive.Count);
            Assert.Equal(2, vm.vLive.Count);
            Assert.Equal("Stand-in presenter", Assert.Single(vm.vPresenter).sNickName);
            // The new keyword goes to the front of the history.
            Assert.Equal("older-client", vm.vHistory[0]);

            // The history is kept in the setting SearchHistory.
            var saved = new SearchHistory();
            // The setting holds a Base64 Jce SearchHistory, whose list must equal the view
            // model's.
            saved.ReadFrom(new JceInputStream(Convert.FromBase64String(Setting("SearchHistory"))));
            Assert.Equal(vm.vHistory, saved.vHistory);

            vm.Clean();
            Assert.Empty(vm.vLive);
        }

        [Fact]
        public void WatchHistoryRecordsByDayWithoutDuplicatesAndRoundTrips()
        {
            var vm = LocalSaveViewModel.Instance();
            // The view model is a singleton, so records from earlier runs are dropped before
            // counting.
            vm.vHistoryRecord = null;

            vm.InsertRecord(new PlayVideoMessage { Uid = 1, TopSid = 11, SubSid = 11, Nick = "one" });
            vm.InsertRecord(new PlayVideoMessage { Uid = 2, TopSid = 22, SubSid = 22, Nick = "two" });
            // A second visit by uid 1 replaces its first entry and moves it to the front with the
            // new nick.
            vm.InsertRecord(new PlayVideoMessage { Uid = 1, TopSid = 11, SubSid = 11, Nick = "one again" });

            DayRecord today = Assert.Single(vm.vHistoryRecord.vRecords);
            // "D" is the current culture's long date pattern; a day's records are grouped under
            // it.
            Assert.Equal(DateTime.Now.ToString("D"), today.sDate);
            Assert.Equal(new[] { "one again", "two" }, today.vDays.Select(r => r.sNick));

            var saved = new HistoryRecord();
            saved.ReadFrom(new JceInputStream(Convert.FromBase64String(Setting("HistoryRecord"))));
            Assert.Equal(new[] { 1L, 2L }, saved.vRecords.Single().vDays.Select(r => r.lUid));
        }

        /// <summary>A room opened while the player shows (MainWindow hands it to the shown PlayPage) registers its channel.</summary>
        [WpfFact]
        public async Task ASecondRoomFromThePlayerRegistersItsChannel()
        {
            // The lambda captures the room, so no static field of this class names PlayPage (which Mono cannot load).
            var room = new PlayVideoMessage { Uid = 10001, TopSid = 2101, SubSid = 2102 };
            // UiThread.Run returns the Task that EntryLiveChannelAsync starts on the UI thread
            // inside a UiContext, and the test awaits it from its own thread.
            await UiThread.Run(() => new PlayPage(new System.Windows.Window()) { PlayInfo = room }.EntryLiveChannelAsync(true));
            // The server logs the registration with the room's TopSid and SubSid.
            Assert.True(_server.WaitFor("register tid=2101 sid=2102 uid=0"));
        }

        [Fact]
        public async Task ThePropListGivesEachGiftItsImage()
        {
            await PropDataViewModel.Instance().ReqData();

            Assert.Equal("http://img.example/4.png", PropDataViewModel.Instance().GetPropImageUri(4));
            // A gift id that is not in the list gives an empty string.
            Assert.Equal("", PropDataViewModel.Instance().GetPropImageUri(5));
        }
    }
}
