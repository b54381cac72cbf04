using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using AlbeRen;
using DaldeVio;
using DaldeVio.Audience.SubClass;
using DaldeVio.Audience.SubGame;
using DaldeVio.Audience.SubHistory;
using DaldeVio.Audience.SubHome;
using DaldeVio.Audience.SubSearch;
using DaldeVio.Audience.SubSubscribe;
using DaldeVio.LocalProtocol;
using DaldeVio.Properties;
using DaldeVio.SubscNotifyWnd;
using DaldeVio.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json;
using Wup;
using Wup.Jce;
using Xunit;
using ZENTERIX;
using Zenterix.Tests.Protocol;

namespace Zenterix.Tests.DaldeVioPages
{
    /// <summary>
    /// Every class marked with this collection gets the same PagesServer, and none of them run in
    /// parallel. Data overwrites files in one folder, and the tests share Settings and Messenger,
    /// so tests running side by side would see each other's replies and records.
    /// </summary>
    [CollectionDefinition("DaldeVioPages", DisableParallelization = true)]
    public class DaldeVioPagesCollection : ICollectionFixture<PagesServer>
    {
    }

    /// <summary>
    /// What the pages have in the program: CenterUtility.ClientNet connected to the stand-in (here one with the data the
    /// tests write), its HTTP fallback (which ReqDataAsync races against the WebSocket) passing a recorder that keeps
    /// each request, and a UI thread with DispatcherHelper on it, as App sets up.
    /// </summary>
    public class PagesServer : StandIn, IDisposable
    {
        /// <summary>
        /// Holds every HTTP request that went through the recorder, decoded, in arrival order. It
        /// is never cleared, so tests count new requests from a "before" value.
        /// </summary>
        public readonly ConcurrentQueue<UniPacket> HttpRequests = new ConcurrentQueue<UniPacket>();
        private readonly HttpListener _recorder = new HttpListener();

        public PagesServer() : base(16400)
        {
            // Under Mono the settings go to a user.config of their own, outside the home folder.
            if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("XDG_DATA_HOME") == null)
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "daldevio-" + Guid.NewGuid().ToString("N")));
            // A new folder each run, so only replies written by Data are found there.
            Server.DataDir = Path.Combine(Path.GetTempPath(), "daldevio-pages-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Server.DataDir);
            // The recorder is started before WupHelper.Url is pointed at it, so the first HTTP
            // request already has a listener.
            _recorder.Prefixes.Add("http://127.0.0.1:16402/");
            _recorder.Start();
            // Runs for the fixture's lifetime; it ends when Dispose closes the listener.
            Task.Run(Record);
            WupHelper.Url = "http://127.0.0.1:16402/";

            NetService.TestWsUri = WsUri;
            var opened = new ManualResetEventSlim();
            // Kept in a variable so it can be removed after the wait, leaving no handler on the
            // shared ClientNet that later reconnects would fire.
            EventHandler onOpened = (s, e) => opened.Set();
            CenterUtility.ClientNet.EventWSConnected += onOpened;
            CenterUtility.ClientNet.WSConnect(WsUri);
            Assert.True(opened.Wait(5000), "no connection");
            CenterUtility.ClientNet.EventWSConnected -= onOpened;
        }

        private async Task Record()
        {
            using (var http = new HttpClient())
            {
                while (_recorder.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContextAsync throws once the listener is closed, and that ends the loop
                    // instead of failing the task.
                    try { ctx = await _recorder.GetContextAsync(); }
                    catch (Exception) { return; }
                    // The body is copied because it is needed twice: once to decode and once to
                    // forward.
                    var body = new MemoryStream();
                    ctx.Request.InputStream.CopyTo(body);
                    var packet = new UniPacket();
                    packet.Decode(body.ToArray(), 0);
                    HttpRequests.Enqueue(packet);
                    byte[] reply = await (await http.PostAsync("http://127.0.0.1:" + (Port + 1) + "/", new ByteArrayContent(body.ToArray()))).Content.ReadAsByteArrayAsync();
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
            }
        }

        /// <summary>The stand-in's reply to function from now on.</summary>
        public void Data(string function, JceStruct rsp)
        {
            // The reply file is named "<function>.json" and replaces any earlier one, so every
            // later request for that function gets rsp.
            File.WriteAllText(Path.Combine(Server.DataDir, function + ".json"), JsonConvert.SerializeObject(rsp));
        }

        /// <summary>The requests of function that came over HTTP, in order.</summary>
        public List<T> Requests<T>(string function)
        {
            // Picks packets by FuncName and reads their "tReq" field as T; for example,
            // getRecListByGame requests are read as UserRecListReq.
            return HttpRequests.Where(p => p.FuncName == function).Select(p => p.Get<T>("tReq")).ToList();
        }

        /// <summary>Runs call on the UI thread (the pages' handlers run there) and returns what it returned.</summary>
        public T OnUi<T>(Func<T> call) => UiThread.Run(call);

        /// <summary>
        /// Declared with "new", but the class lists IDisposable itself, so disposal through the
        /// interface reaches this method. Closing the recorder first makes Record's pending wait
        /// throw and return.
        /// </summary>
        public new void Dispose()
        {
            _recorder.Close();
            base.Dispose();
        }

        /// <summary>
        /// Settings hold Jce bytes as base64; this reads them back into a new T so tests can check
        /// what was saved.
        /// </summary>
        public static T Decode<T>(string base64) where T : JceStruct, new()
        {
            var t = new T();
            t.ReadFrom(new JceInputStream(Convert.FromBase64String(base64)));
            return t;
        }
    }

    /// <summary>Home: banners, themes and activities from the platform, the banner rotation and a room from a banner.</summary>
    [Collection("DaldeVioPages")]
    public class HomePageTests
    {
        /// <summary>
        /// The collection's single fixture, handed in by xunit.
        /// </summary>
        private readonly PagesServer _s;

        public HomePageTests(PagesServer s)
        {
            _s = s;
        }

        /// <summary>HomePage's load: six banner slots (the rooms, then defaults), the hot themes, 4 recommended themes, 3 activities.</summary>
        [WpfFact]
        public async Task HomeDataFillsBannersThemesAndActivities()
        {
            // Only two rooms, so four of the six banner slots must fall back to defaults.
            _s.Data("getWebRecLiveList", new GetWebRecLiveListRsp { vWebRecLive = new List<WebRecLiveInfo> {
                new WebRecLiveInfo { lUid = 10001, lChannel = 2001, lLiveChannel = 2002, sPic = "http://127.0.0.1:16401/pic/1" },
                new WebRecLiveInfo { lUid = 10002, lChannel = 2003, lLiveChannel = 2004, sPic = "http://127.0.0.1:16401/pic/2" } } });
            _s.Data("getMobileHomePageData", new MGetHomePageDataRsp { vHotRecThemes = new List<MHotRecTheme> {
                new MHotRecTheme { iId = 1, sName = "英雄联盟" }, new MHotRecTheme { iId = 1663, sName = "星秀" } } });
            // Five themes are sent; the view model is expected to show four of them.
            _s.Data("getRecThemeList", new HotRecommendRsp { vThemes = Enumerable.Range(0, 5).Select(i => new HotRecommendTheme()).ToList() });
            // The test expects only entries 1, 4 and 5, each cut at "&": the ftp URL and the one
            // without "&" are left out, and only three are kept, so entry 6 is dropped.
            _s.Data("getOfficalActivityInfo", new GetOfficalActivityInfoRsp { vActivity = new[] {
                "http://127.0.0.1:16401/act/1.png&t=1", "ftp://127.0.0.1/act/2.png&t=2", "http://127.0.0.1:16401/act/3.png",
                "http://127.0.0.1:16401/act/4.png&t=4", "http://127.0.0.1:16401/act/5.png&t=5", "http://127.0.0.1:16401/act/6.png&t=6" }
                .Select(u => new OfficalActivityInfo { sImageUrl = u }).ToList() });

            var vm = new HomeViewModel();
            // Parts of the page fill after this await returns, so the next line polls until all
            // four conditions hold at once.
            await vm.GetHomePageData();
            Assert.True(StandIn.Until(() => vm.vOfficalActivity.Count == 3 && vm.vHotRec.Count == 4 && vm.ViewIndicator == 2 && vm.vHomeBanner.Count == 6));

            // The rooms' uids come first; default slots carry uid 0.
            Assert.Equal(new long[] { 10001, 10002, 0, 0, 0, 0 }, vm.vHomeBanner.Select(b => b.PresenterUid));
            // The second room's SubChannelId is 2004, its lLiveChannel, not its lChannel of 2003.
            Assert.Equal(2004, vm.vHomeBanner[1].SubChannelId);
            Assert.All(vm.vHomeBanner.Skip(2), b => Assert.EndsWith("banneritemdefault.jpg", b.ImageUrl));
            // After loading, the first slot is the one shown.
            Assert.Same(vm.vHomeBanner[0], vm.CurItemModel);
            Assert.Equal(new[] { "英雄联盟", "星秀" }, vm.vHotRecTheme.Select(t => t.sName));
            Assert.Equal(new[] { "http://127.0.0.1:16401/act/1.png", "http://127.0.0.1:16401/act/4.png", "http://127.0.0.1:16401/act/5.png" },
                vm.vOfficalActivity.Select(a => a.sImageUrl));
        }

        /// <summary>HomeBannerCtrl's arrows and timer wrap round the slots; a click opens the shown room, never a default slot.</summary>
        [Fact]
        public void BannerRotatesAndOpensOnlyARealRoom()
        {
            var vm = new HomeViewModel();
            // Three slots; the third has no presenter and stands for a default slot.
            vm.vHomeBanner = new ObservableCollection<HomeBannerModel> {
                new HomeBannerModel { Index = 0, PresenterUid = 10001, ChannelId = 2001, SubChannelId = 2002 },
                new HomeBannerModel { Index = 1, PresenterUid = 10002, ChannelId = 2003, SubChannelId = 2004 },
                new HomeBannerModel { Index = 2 } };
            var opened = new List<GameLiveInfo>();
            // Collects every GameLiveInfo sent while registered; EnterLiveRoom opens a room by
            // sending one.
            Messenger.Default.Register<GameLiveInfo>(this, opened.Add, true);
            try
            {
                // Slot 2 is the last of three, so "next" wraps round to slot 0.
                vm.ShowBannerItemByIndex(2);
                vm.ShowNextBannerItem();
                Assert.Equal(0, vm.CurIndex);
                // An index of 6 with three slots is expected to end on slot 0.
                vm.ShowBannerItemByIndex(6);
                Assert.Same(vm.vHomeBanner[0], vm.CurItemModel);

                // From slot 0, "next" moves to slot 1, so the room opened is the second
                // presenter's.
                vm.ShowNextBannerItem();
                vm.EnterLiveRoom();
                GameLiveInfo room = Assert.Single(opened);
                Assert.Equal(10002, room.lUid);
                // The slot's ChannelId and SubChannelId go to lChannelId and lSubchannel.
                Assert.Equal(2003, room.lChannelId);
                Assert.Equal(2004, room.lSubchannel);

                // Slot 2 has uid 0, so entering sends nothing and the list still holds one room.
                vm.ShowBannerItemByIndex(2);
                vm.EnterLiveRoom();
                Assert.Single(opened);
            }
            finally
            {
                // Stops later tests' GameLiveInfo messages from reaching this list.
                Messenger.Default.Unregister(this);
            }
        }
    }

    /// <summary>Categories: the list from the platform with its filter and paging; favourites with their limit.</summary>
    [Collection("DaldeVioPages")]
    public class ClassPageTests
    {
        private readonly PagesServer _s;

        public ClassPageTests(PagesServer s)
        {
            _s = s;
        }

        /// <summary>ClassPage's load shows the first category, 24 games at a time; a category radio shows another one.</summary>
        [Fact]
        public async Task CategoriesLoadPageOnAndFilter()
        {
            // Thirty games, with 24 shown at a time: the first page shows 24, the next adds 6.
            List<int> games = Enumerable.Range(1, 30).ToList();
            _s.Data("getAllCategoryGame", new GetAllCategoryGameRsp
            {
                tAllGameMd5Info = new AllGameMd5Info { tMapGameFixInfo = new MapGameFixInfo {
                    mGameFixInfo = games.Concat(new[] { 101, 102 }).ToDictionary(i => i, i => new GameFixInfo { iGameId = i, sGameFullName = "game " + i }) } },
                vCategoryInfo = new List<CategoryInfo> {
                    // 999 has no entry in the game map: it is left out.
                    new CategoryInfo { sCategoryName = "网游竞技", vCategoryGameList = games.Concat(new[] { 999 }).Select(i => new GameChangeInfo { iGameId = i }).ToList() },
                    new CategoryInfo { sCategoryName = "单机热游", vCategoryGameList = new[] { 101, 102 }.Select(i => new GameChangeInfo { iGameId = i }).ToList() } }
            });
            var vm = new ClassViewModel();
            // Run on the UI thread, where the page's handlers run; the Task it returns is awaited.
            await _s.OnUi(() => vm.GetAllCategory());

            Assert.Equal(new[] { "网游竞技", "单机热游" }, vm.vClassMark);
            Assert.Equal("网游竞技", vm.sSelectedMark);
            // Only the selected category is listed, and it shows games 1 to 24.
            Assert.Equal(games.Take(24), Assert.Single(vm.vCategoryTag).vGameFixInfo.Select(g => g.iGameId));
            vm.IncreaseClassItems();
            // The second call finds nothing more to add; 999 has no game info, so the list stays
            // at 30.
            vm.IncreaseClassItems();
            Assert.Equal(games, vm.vCategoryTag[0].vGameFixInfo.Select(g => g.iGameId));

            vm.sSelectedMark = "单机热游";
            // Switching to the second category replaces the list and shows only games 101 and 102.
            vm.ClassCateChange();
            Assert.Equal("单机热游", Assert.Single(vm.vCategoryTag).CategoryName);
            Assert.Equal(new[] { 101, 102 }, vm.vCategoryTag[0].vGameFixInfo.Select(g => g.iGameId));

            // A name that is no category leaves the one shown.
            vm.sSelectedMark = "no such category";
            vm.ClassCateChange();
            Assert.Equal("单机热游", Assert.Single(vm.vCategoryTag).CategoryName);
        }

        /// <summary>Add and remove in edit mode: newest first, no twice the same game, the 11th refused with its message; finish saves.</summary>
        [WpfFact]
        public void FavouritesKeepTenAndRefuseTheEleventh()
        {
            // Both are singletons shared with other tests, so the favourites list is cleared
            // before counting.
            MainViewModel main = MainViewModel.Instance();
            ClassViewModel vm = ClassViewModel.Instance();
            main.vUsedClass.Clear();
            for (int id = 1; id <= 10; id++)
            {
                // An empty string means the add was accepted.
                Assert.Equal("", vm.AddUsedList(id, "game " + id));
            }
            // The newest is first, so game 10 leads after ten adds.
            Assert.Equal(10, main.vUsedClass[0].iGameId);

            // The eleventh is refused with the limit message and the count stays at ten.
            Assert.Equal("最多添加10个常用分类，请将不常用的移除后再添加。", vm.AddUsedList(11, "game 11"));
            Assert.Equal(10, main.vUsedClass.Count);
            vm.DelUsedList(5);
            // Removing game 5 frees a place, but game 3 is already listed and is refused as a
            // duplicate.
            Assert.Equal("不能添加相同的游戏分类。", vm.AddUsedList(3, "game 3"));
            Assert.Equal("", vm.AddUsedList(11, "game 11"));

            main.SaveUsedList();
            LocalGameItemList saved = PagesServer.Decode<LocalGameItemList>(Settings.Default.UsedClassList);
            // The saved order is newest first, with 5 gone and 11 in front.
            Assert.Equal(new[] { 11, 10, 9, 8, 7, 6, 4, 3, 2, 1 }, saved.vGameItems.Select(g => g.iGameId));
        }
    }

    /// <summary>A game's page: its recommended list, banners and tags, the tag filter and the paging cursor.</summary>
    [Collection("DaldeVioPages")]
    public class GamePageTests
    {
        private readonly PagesServer _s;

        public GamePageTests(PagesServer s)
        {
            _s = s;
        }

        /// <summary>
        /// Builds a reply with cursor {7, 7}, three banners and five tags. Two tags have an empty
        /// parent, so they are top-level; "area" has two children, and "north" has one.
        /// </summary>
        private static UserRecListRsp Page(params UserRecItem[] items)
        {
            return new UserRecListRsp
            {
                vContext = new List<byte> { 7, 7 },
                vItems = items.ToList(),
                vBanners = Enumerable.Range(0, 3).Select(i => new BannerItem { sUrl = "http://127.0.0.1:16401/banner/" + i }).ToList(),
                vChildFilterTags = new List<FilterTag> {
                    new FilterTag { sId = "hot", sParentTagId = "", sName = "热门" },
                    new FilterTag { sId = "area", sParentTagId = "", sName = "大区" },
                    new FilterTag { sId = "north", sParentTagId = "area", sName = "北区" },
                    new FilterTag { sId = "north-1", sParentTagId = "north", sName = "一区" },
                    new FilterTag { sId = "south", sParentTagId = "area", sName = "南区" } }
            };
        }

        /// <summary>
        /// The channel ids come from sAction's query string, and the trace id comes from the corner
        /// mark at position 4.
        /// </summary>
        private static readonly UserRecItem LiveA = new UserRecItem { iContentType = 1, sNickName = "A", sAction = "live?channelid=2001&subid=2002&liveuid=10001",
            vCornerMarks = new List<CornerMark> { new CornerMark { iPos = 4, sText = "trace-a" } } };
        /// <summary>
        /// Content type 2 is expected to be left out of the live list.
        /// </summary>
        private static readonly UserRecItem Advert = new UserRecItem { iContentType = 2, sNickName = "an advert" };
        /// <summary>
        /// channelid "x" is not a number, so the test expects lChannelId 0 while subid and liveuid
        /// still parse.
        /// </summary>
        private static readonly UserRecItem LiveB = new UserRecItem { iContentType = 1, sNickName = "B", sAction = "live?channelid=x&subid=3002&liveuid=10002" };

        /// <summary>A tag's list replaces the shown one; the next page goes on from the reply's cursor, with the same tag.</summary>
        [Fact]
        public async Task TagFilterAndPagingByCursor()
        {
            _s.Data("getRecListByGame", Page(LiveA, Advert, LiveB));
            // The request queue is shared and never cleared, so new requests are counted from
            // here.
            int before = _s.Requests<UserRecListReq>("getRecListByGame").Count;
            var vm = new GameViewModel { iClassId = 1 };

            // ReqDataAsync races the WebSocket against HTTP; the test waits until the HTTP request
            // has been recorded.
            await _s.OnUi(() => vm.ReqMGetLiveListByTagIdAsync("hot"));
            Assert.Equal(new[] { "A", "B" }, vm.vGameLive.Select(l => l.sNick));
            GameLiveInfo a = vm.vGameLive[0], b = vm.vGameLive[1];
            Assert.Equal(new long[] { 2001, 2002, 10001 }, new[] { a.lChannelId, a.lSubchannel, a.lUid });
            Assert.Equal("trace-a", a.sTraceId);
            Assert.Equal(new long[] { 0, 3002, 10002 }, new[] { b.lChannelId, b.lSubchannel, b.lUid });
            Assert.True(StandIn.Until(() => _s.Requests<UserRecListReq>("getRecListByGame").Count == before + 1));
            UserRecListReq first = _s.Requests<UserRecListReq>("getRecListByGame").Last();
            Assert.Equal(1, first.iGameId);
            Assert.Equal("hot", first.sFilterTagId);
            // A first page for a tag goes out with an empty cursor.
            Assert.Empty(first.vContext);

            // The tag already shown asks nothing.
            await _s.OnUi(() => vm.ReqMGetLiveListByTagIdAsync("hot"));
            // Gives a request that should not happen time to arrive before counting.
            Thread.Sleep(300);
            Assert.Equal(before + 1, _s.Requests<UserRecListReq>("getRecListByGame").Count);

            // The next page is appended, so the same reply gives A, B, A, B. The request sends
            // back the reply's cursor {7, 7} with the tag still selected.
            await _s.OnUi(() => vm.IncreaseLiveAsync());
            Assert.Equal(new[] { "A", "B", "A", "B" }, vm.vGameLive.Select(l => l.sNick));
            Assert.True(StandIn.Until(() => _s.Requests<UserRecListReq>("getRecListByGame").Count == before + 2));
            UserRecListReq next = _s.Requests<UserRecListReq>("getRecListByGame").Last();
            Assert.Equal(new byte[] { 7, 7 }, next.vContext);
            Assert.Equal("hot", next.sFilterTagId);
        }

        /// <summary>GamePage's load for "id#name": banners with their neighbours, the top tags (a parent opens its sub-tags), the list.</summary>
        [WpfFact]
        public async Task GamePageLoadsBannersTagsAndList()
        {
            _s.Data("getRecListByGame", Page(LiveA, Advert));
            // ReqGamePageDataAsync reads the game from this "id#name" setting.
            Settings.Default.ClassIdUp = "1#英雄联盟";
            var vm = new GameViewModel();
            await vm.ReqGamePageDataAsync();
            Assert.True(StandIn.Until(() => vm.ViewIndicator == 2));

            Assert.Equal(1, vm.iClassId);
            Assert.Equal("英雄联盟", vm.sClassName);
            Assert.Equal("A", Assert.Single(vm.vGameLive).sNick);
            Assert.Equal(3, vm.vBanners.Count);
            // For the first of three banners, Item1 is expected to be banner 2 and Item2 banner 1,
            // so the neighbours wrap round the ends.
            Assert.EndsWith("/banner/2", vm.vBanners[0].Item1.sUrl);
            Assert.EndsWith("/banner/1", vm.vBanners[0].Item2.sUrl);
            Assert.Equal(new[] { "hot", "area" }, vm.vFirstTags.Select(t => t.TagId));
            // "hot" has no children and gets type 1; "area" is a parent and gets type 2.
            Assert.Equal(new[] { 1, 2 }, vm.vFirstTags.Select(t => t.TagType));
            Assert.Equal("hot", vm.SelTagId);

            // Choosing a parent tag fills the second row with its children, and each child carries
            // its own sub-tags.
            vm.ChangeSelectedTag("area", 2);
            Assert.Equal("area", vm.SelTagId);
            Assert.Equal(new[] { "north", "south" }, vm.vSecondTags.Select(t => t.TagId));
            Assert.Equal("north-1", Assert.Single(vm.vSecondTags[0].vChildTagInfos).TagId);

            // A parameter without "#" loads nothing.
            Thread.Sleep(300);
            int before = _s.Lines.Count(l => l.Contains("getRecListByGame"));
            Settings.Default.ClassIdUp = "no-separator";
            var none = new GameViewModel();
            await none.ReqGamePageDataAsync();
            Thread.Sleep(300);
            // Without "#" the view model stays at indicator 0 and sends no request.
            Assert.Equal(0, none.ViewIndicator);
            Assert.Equal(before, _s.Lines.Count(l => l.Contains("getRecListByGame")));
        }
    }

    /// <summary>Search: the results of getResultByKeyWord and the keyword history of 7 in the settings.</summary>
    [Collection("DaldeVioPages")]
    public class SearchTests
    {
        private readonly PagesServer _s;

        public SearchTests(PagesServer s)
        {
            _s = s;
        }

        [WpfFact]
        public async Task SearchFillsTheListsAndKeepsSevenKeywords()
        {
            // The two totals of 40 add up to the 80 that iSearchCount is expected to show.
            _s.Data("getResultByKeyWord", new GetResultByKeyWordRsp
            {
                iLiveTotalNum = 40,
                iPresentTotalNum = 40,
                vGameInfo = new List<SSGameInfo> { new SSGameInfo { iGameId = 1, sGameName = "英雄联盟" } },
                vPresenterInfo = Enumerable.Range(1, 40).Select(i => new SSPresenterInfo { lPresenterId = i }).ToList(),
                vSubChannelInfo = Enumerable.Range(1, 40).Select(i => new LiveChannelInfo { lPuid = i }).ToList()
            });
            // Starts from an empty keyword history.
            Settings.Default.SearchRecord = "";
            var vm = new SearchViewModel();

            await vm.SearchAsync("k1");
            Assert.Equal(80, vm.iSearchCount);
            Assert.Single(vm.vGameInfo);
            // The summary lists take 15 presenters and 6 channels; the full lists start at 30
            // presenters and 24 channels.
            Assert.Equal(15, vm.vSummaryPresenterInfo.Count);
            Assert.Equal(6, vm.vSummarySubChannelInfo.Count);
            Assert.Equal(30, vm.vPresenterInfo.Count);
            Assert.Equal(24, vm.vSubChannelInfo.Count);
            // Each call adds 12 channels: 24 → 36, then 40, which is all there are.
            vm.increaseLiveData();
            Assert.Equal(36, vm.vSubChannelInfo.Count);
            vm.increaseLiveData();
            vm.increasePresenterData();
            Assert.Equal(Enumerable.Range(1, 40).Select(i => (long)i), vm.vSubChannelInfo.Select(l => l.lPuid));
            Assert.Equal(Enumerable.Range(1, 40).Select(i => (long)i), vm.vPresenterInfo.Select(p => p.lPresenterId));

            // Together with k1 this makes eight keywords; only the seven newest are kept, so k1
            // drops out.
            for (int i = 2; i <= 8; i++)
            {
                await vm.SearchAsync("k" + i);
            }
            Assert.Equal(new[] { "k8", "k7", "k6", "k5", "k4", "k3", "k2" }, vm.SearchRecord.vSearch);
            // A keyword searched again moves to the front and is not listed twice.
            await vm.SearchAsync("k5");
            Assert.Equal(new[] { "k5", "k8", "k7", "k6", "k4", "k3", "k2" }, vm.SearchRecord.vSearch);
            // An empty keyword is searched for but not recorded.
            await vm.SearchAsync("");
            Assert.Equal("k5", vm.SearchRecord.vSearch[0]);
            Assert.Equal(7, vm.SearchRecord.vSearch.Count);
            // The history is also saved in Settings as base64 Jce, and the saved copy matches the
            // shown one.
            Assert.Equal(vm.SearchRecord.vSearch, PagesServer.Decode<LocalSearchRecord>(Settings.Default.SearchRecord).vSearch);

            // The history popup's delete.
            vm.DeleteRecord("k5");
            Assert.Equal(new[] { "k8", "k7", "k6", "k4", "k3", "k2" }, PagesServer.Decode<LocalSearchRecord>(Settings.Default.SearchRecord).vSearch);
        }
    }

    /// <summary>Watch history: per user and day, 6 days of 15 items, a repeated presenter moved up, a day deleted.</summary>
    [Collection("DaldeVioPages")]
    public class HistoryTests
    {
        private static LocalRecordItem Item(long uid)
        {
            // tid and sid are derived from uid; for example, uid 1 gives 2001 and 3001. A non-zero
            // tid is what makes an item recordable.
            return new LocalRecordItem { lUid = uid, lTid = 2000 + uid, lSid = 3000 + uid, sPresenter = "p" + uid };
        }

        private static LocalRecordDay Day(string date, params long[] uids)
        {
            return new LocalRecordDay { sDate = date, vItems = new ObservableCollection<LocalRecordItem>(uids.Select(Item)) };
        }

        private static LocalRecordUser User(long uid, params LocalRecordDay[] days)
        {
            return new LocalRecordUser { uid = uid, vDays = new ObservableCollection<LocalRecordDay>(days) };
        }

        /// <summary>A room entered (LiveRoomViewModel sends its LocalRecordItem) is recorded under the user and today.</summary>
        [WpfFact]
        public void ViewsAreRecordedPerUserAndDay()
        {
            // Clears the saved history so no earlier run's record is loaded.
            Settings.Default.HistoryRecord = "";
            var vm = new HistoryViewModel { CurUid = 10001 };
            try
            {
                // Six days already, day 1 first; a new day for today pushes out the last one, day
                // 6.
                vm.vHistoryRecord = new LocalHistoryRecord { vRecords = new ObservableCollection<LocalRecordUser> {
                    User(10001, Enumerable.Range(1, 6).Select(i => Day("day " + i, 100 + i)).ToArray()) } };
                // Sends 1, 2, 1, and after each one waits until that uid heads today's list under
                // today's date.
                foreach (long uid in new long[] { 1, 2, 1 })
                {
                    Messenger.Default.Send(Item(uid));
                    Assert.True(StandIn.Until(() => vm.CurUserHistoryList?.FirstOrDefault()?.vItems?.FirstOrDefault()?.lUid == uid
                        && vm.CurUserHistoryList[0].sDate == DateTime.Now.ToString("D")));
                }
                // Today first, the oldest day dropped; the repeated presenter moved up, not listed twice.
                Assert.Equal(new[] { DateTime.Now.ToString("D"), "day 1", "day 2", "day 3", "day 4", "day 5" }, vm.CurUserHistoryList.Select(d => d.sDate));
                Assert.Equal(new long[] { 1, 2 }, vm.CurUserHistoryList[0].vItems.Select(i => i.lUid));
                // The hover list is expected to take the first six distinct presenters across
                // days: 1 and 2 from today, then 101 to 104.
                Assert.Equal(new long[] { 1, 2, 101, 102, 103, 104 }, vm.vHoverList.Select(i => i.lUid));

                // 15 a day.
                for (long uid = 3; uid <= 16; uid++)
                {
                    Messenger.Default.Send(Item(uid));
                    Assert.True(StandIn.Until(() => vm.CurUserHistoryList[0].vItems[0].lUid == uid));
                }
                Assert.Equal(15, vm.CurUserHistoryList[0].vItems.Count);
                Assert.Equal(1, vm.CurUserHistoryList[0].vItems.Last().lUid);

                // Without a room (tid 0) nothing is recorded.
                Messenger.Default.Send(new LocalRecordItem { lUid = 99, lTid = 0, lSid = 1 });
                Thread.Sleep(300);
                Assert.DoesNotContain(vm.CurUserHistoryList[0].vItems, i => i.lUid == 99);

                // Another user (logged out: 0) has a record of its own.
                vm.CurUid = 0;
                Messenger.Default.Send(Item(7));
                Assert.True(StandIn.Until(() => vm.vHistoryRecord.vRecords.Count == 2));
                Assert.Equal(7, Assert.Single(Assert.Single(vm.CurUserHistoryList).vItems).lUid);
                Assert.True(StandIn.Until(() => Settings.Default.HistoryRecord.Length > 0
                    && PagesServer.Decode<LocalHistoryRecord>(Settings.Default.HistoryRecord).vRecords.Count == 2));
            }
            finally
            {
                // Unregisters the view model from Messenger, so later tests' LocalRecordItem
                // messages do not reach it.
                vm.Cleanup();
            }
        }

        /// <summary>HistoryPage's delete: the user's day goes, the hover list (6 distinct presenters) and the setting follow.</summary>
        [Fact]
        public void DeletingADayRefreshesTheListsAndTheSetting()
        {
            Settings.Default.HistoryRecord = "";
            var vm = new HistoryViewModel();
            try
            {
                // Two users: 10001 with two days, 0 with one. In "day 2", presenter 2 repeats one
                // from "day 1".
                vm.vHistoryRecord = new LocalHistoryRecord { vRecords = new ObservableCollection<LocalRecordUser> {
                    User(10001, Day("day 1", 1, 2), Day("day 2", 2, 3, 4, 5, 6, 7, 8)),
                    User(0, Day("day 1", 9)) } };
                vm.CurUid = 10001;

                // An unknown date removes nothing.
                vm.DeleteRecordByDate("no such day");
                Assert.Equal(2, vm.vHistoryRecord.vRecords[0].vDays.Count);

                vm.DeleteRecordByDate("day 1");
                Assert.Equal(new[] { "day 2" }, vm.CurUserHistoryList.Select(d => d.sDate));
                // With "day 1" gone, the first six distinct presenters of "day 2" are 2 to 7; 8
                // falls past six.
                Assert.Equal(new long[] { 2, 3, 4, 5, 6, 7 }, vm.vHoverList.Select(i => i.lUid));
                // Only the current user's day is removed; user 0's "day 1" stays.
                Assert.Single(vm.vHistoryRecord.vRecords[1].vDays);
                Assert.True(StandIn.Until(() => Settings.Default.HistoryRecord.Length > 0));
                LocalHistoryRecord saved = PagesServer.Decode<LocalHistoryRecord>(Settings.Default.HistoryRecord);
                Assert.Equal(new[] { "day 2" }, saved.vRecords[0].vDays.Select(d => d.sDate));
                Assert.Equal(new[] { "day 1" }, saved.vRecords[1].vDays.Select(d => d.sDate));
            }
            finally
            {
                vm.Cleanup();
            }
        }
    }

    /// <summary>Subscriptions: the list with the live ones counted, and the live-start notice push.</summary>
    [Collection("DaldeVioPages")]
    public class SubscribeTests
    {
        private readonly PagesServer _s;

        public SubscribeTests(PagesServer s)
        {
            _s = s;
        }

        /// <summary>SubscribePage's load: live entries from their room, offline ones from the profile; an empty reply keeps the list.</summary>
        [Fact]
        public async Task SubscriptionListLoads()
        {
            // One live entry, built from tLive, and one offline entry, built from the user
            // profile.
            _s.Data("getSubscribeToUserList", new SubscribeToUserListRsp { vSubscribers = new List<SubscribeUserItem> {
                new SubscribeUserItem { bLiving = true, tLive = new GameLiveInfo { lUid = 10001, lChannelId = 2001, lSubchannel = 2002, iAttendeeCount = 42, sNick = "A" } },
                new SubscribeUserItem { bLiving = false, tUserProfile = new UserProfile { tUserBase = new UserBase { lUid = 10002, sNickName = "B", sSign = "away" } } } } });
            var vm = new SubscribeViewModel();
            await _s.OnUi(() => vm.GetSubscribeList());

            // Only living entries are counted, here one, and that count goes into the tip.
            Assert.Equal(1, vm.iCount);
            Assert.Equal("我订阅的有1个主播正在直播", vm.sLivingTip);
            SubscribeItem live = vm.vSubscribe[0], away = vm.vSubscribe[1];
            Assert.Equal(new long[] { 10001, 2001, 2002 }, new[] { live.lUid, live.lTid, live.lSid });
            Assert.Equal("42", live.sCount);
            // An offline entry has tid and sid 0 and shows its signature as the live text.
            Assert.Equal(new long[] { 10002, 0, 0 }, new[] { away.lUid, away.lTid, away.lSid });
            Assert.Equal("away", away.sLiveDesc);
            Assert.Equal(new[] { "A", "B" }, vm.vSubscribe.Select(i => i.sNick));

            // An empty reply leaves the two entries in place.
            _s.Data("getSubscribeToUserList", new SubscribeToUserListRsp());
            await _s.OnUi(() => vm.GetSubscribeList());
            Assert.Equal(2, vm.vSubscribe.Count);
        }

        /// <summary>
        /// Push 1024000 from the platform, and no other, raises the notice (SubscribeNotifyWnd shows it for 30 s) with the
        /// presenter's live text. Windows only: the push comes on the connection's thread, and Mono's Dispatcher lacks the
        /// BeginInvoke that DispatcherHelper uses from there.
        /// </summary>
        [WpfFact]
        public void LiveStartPushRaisesTheNotice()
        {
            // Built before the pushes, so it is already listening when they arrive.
            var vm = new SubscribeNotifyViewModel();
            // The program's UI thread, where DispatcherHelper hands the notice.
            Assert.NotNull(UiThread.Dispatcher);
            var shown = new BlockingCollection<string>();
            // Only strings sent with the WSBeginLivePopupMsg type as token reach this collection.
            Messenger.Default.Register<string>(this, typeof(WSBeginLivePopupMsg), shown.Add, true);
            try
            {
                // A push with another id is expected to raise nothing within a second.
                _s.Server.Push(1024001, new WSBeginLivePopupMsg { lPid = 10002 });
                Assert.False(shown.TryTake(out _, 1000));

                // The expected live text wraps sLiveDesc in quotes inside a fixed message.
                _s.Server.Push(1024000, new WSBeginLivePopupMsg { lPid = 10001, lSid = 2001, lSubSid = 2002, sNickName = "A", sLiveDesc = "开播啦" });
                Assert.True(shown.TryTake(out string cmd, 5000));
                Assert.Equal("ShowSubsNotifyWnd", cmd);
                Assert.Equal(10001, vm.PopupMsg.lPid);
                Assert.Equal("在播\"开播啦\"，快抢个板凳坐好！", vm.sLiveDesc);
            }
            finally
            {
                // Stops later sends with this token from reaching the collection.
                Messenger.Default.Unregister(this);
            }
        }
    }
}
