/*
 * Drives the live-room modules against the StandIn server on port 16360 the way the program does,
 * and checks what reaches their view models. ModulesServer is one fixture shared by the class. Its
 * constructor points the server at the data folder and starts an HttpListener recorder on 16362
 * that WupHelper posts to. It then opens the NetService socket and initializes PropSeverViewModel
 * and TorroRexServer with it. Pushes arrive over the socket. Requests from a client without a
 * socket go over HTTP, where the recorder decodes and queues them and forwards them to the server.
 * Replies and pushes land on other threads, so tests poll with StandIn.Until.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlbeRen;
using IxvaNix;
using IxvaNix.ViewModel;
using RenriTro.ViewModel;
using SevenZipNET;
using TorroRex;
using TorroRex.Model;
using TorroRex.ViewModel;
using VelraNor;
using Wup;
using Xunit;
using ZENTERIX;
using ZenterixModuleBase;
using Zenterix.Tests.Protocol;

namespace Zenterix.Tests.Modules
{
    /// <summary>
    /// The stand-in with this folder's data files, a NetService connected to it as the program's, and each module
    /// initialized with it as CenterUtility does. HTTP requests (the fallback) pass through a recorder that keeps each
    /// packet and hands it on to the stand-in.
    /// </summary>
    public class ModulesServer : StandIn, IDisposable
    {
        public readonly NetService Net = new NetService { lTid = 11, lSid = 12 };
        /// <summary>
        /// Every packet the recorder decoded, in arrival order; tests search it with Last, so
        /// earlier requests to the same function do no harm.
        /// </summary>
        public readonly ConcurrentQueue<UniPacket> HttpRequests = new ConcurrentQueue<UniPacket>();
        private readonly HttpListener _recorder = new HttpListener();

        /// <summary>
        /// The order matters: the data folder is set before any request, and TestWsUri and the
        /// recorder are set before anything connects or posts.
        /// </summary>
        public ModulesServer() : base(16360)
        {
            Server.DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "data");
            NetService.TestWsUri = WsUri;
            _recorder.Prefixes.Add("http://127.0.0.1:16362/");
            _recorder.Start();
            Task.Run(Record);
            // From here on, HTTP requests made through WupHelper reach the recorder and not the
            // server directly.
            WupHelper.Url = "http://127.0.0.1:16362/";

            var opened = new ManualResetEventSlim();
            // Subscribed before WSConnect, so a connection that opens at once still sets the
            // event.
            Net.EventWSConnected += (s, e) => opened.Set();
            Net.WSConnect(WsUri);
            Assert.True(opened.Wait(5000), "no connection");
            PropSeverViewModel.Instance().Initialize(Net);
            TorroRexServer.Instance().Initialize(Net);
        }

        /// <summary>
        /// Handles one request at a time: it decodes, queues, forwards and answers, then waits for
        /// the next. The body is read into memory once and used twice.
        /// </summary>
        private async Task Record()
        {
            while (_recorder.IsListening)
            {
                HttpListenerContext ctx = await _recorder.GetContextAsync();
                var body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                var packet = new UniPacket();
                packet.Decode(body.ToArray(), 0);
                // The packet is queued before the reply is written, so by the time the client has
                // its answer the test can already find the request.
                HttpRequests.Enqueue(packet);
                using (var http = new HttpClient())
                {
                    // The server answers HTTP on the port after its own. Its reply bytes are
                    // passed back unchanged.
                    byte[] reply = await (await http.PostAsync("http://127.0.0.1:" + (Port + 1) + "/", new ByteArrayContent(body.ToArray()))).Content.ReadAsByteArrayAsync();
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                }
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Because this class lists IDisposable itself, disposing it through that interface calls
        /// this method. It closes the recorder before StandIn shuts down.
        /// </summary>
        public new void Dispose()
        {
            _recorder.Close();
            base.Dispose();
        }
    }

    /// <summary>The live-room modules (RenriTro's gifts, IxvaNix's treasure boxes, TorroRex's quiz) as the program drives them.</summary>
    [Collection("StandIn")]
    public class ModulesTests : IClassFixture<ModulesServer>
    {
        private readonly ModulesServer _server;

        public ModulesTests(ModulesServer server)
        {
            _server = server;
        }

        /// <summary>
        /// Lowercase hex, two digits per byte, so always 32 characters; the tests compare it with
        /// cache file names and request signatures.
        /// </summary>
        private static string Md5(string text)
        {
            return string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        [WpfFact]
        public void RoomEntryLoadsTheGiftList()
        {
            // What DaldeVio's LiveRoomViewModel sends through CenterUtility on entering a room.
            PropSeverViewModel vm = PropSeverViewModel.Instance();
            ((IModuleInterface)vm).LiveEvent(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart, 300, 11, 12, 0);
            // The gift list arrives asynchronously after LiveEvent, so the test polls until
            // PropList is set.
            Assert.True(StandIn.Until(() => vm.PropList != null), "no gift list");
            Assert.Equal("Module gift", vm.GetPropName(4));
            // PropToBmp shows the image cached under AppData, named after the MD5 of its address.
            string cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenterixPc", "Cache", "RenriTro");
            // The expected cache path is the folder plus the 32-character hash of the image
            // address.
            Assert.Equal(Path.Combine(cache, Md5("http://127.0.0.1:16361/img/4.png")), vm.GetPropImageUri(4));
            // An id missing from the list gives an empty string.
            Assert.Equal("", vm.GetPropImageUri(99));
        }

        [WpfFact]
        public void GiftPushesReachTheBanners()
        {
            PropSeverViewModel vm = PropSeverViewModel.Instance();
            _server.Server.Push(6501, new SendItemSubBroadcastPacket { sSenderNick = "fan", iItemType = 4, iItemCount = 3 });
            SendItemSubBroadcastPacket gift = null;
            // The push comes back through the socket on another thread, so the test polls TryNext
            // until the effect is queued.
            Assert.True(StandIn.Until(() => vm.GiftEffectVM.TryNext(out gift)), "no gift effect");
            Assert.Equal("fan", gift.sSenderNick);
            Assert.Equal(3, gift.iItemCount);
            _server.Server.Push(6502, new SendItemNoticeWordBroadcastPacket());
            Assert.True(StandIn.Until(() => vm.GiftBannerVM.TryNext(out _)), "no world banner");
        }

        /// <summary>
        /// The login tests run beside these and sign in and out: the box view model stops hearing LoginServer, so that
        /// only this flow changes its boxes.
        /// </summary>
        private static void DetachFromLogin(object vm)
        {
            // Scans every private instance delegate field of the single LoginServer, whatever
            // event it backs. A null field yields an empty list.
            foreach (FieldInfo field in typeof(LoginServer).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                foreach (Delegate handler in ((Delegate)field.GetValue(LoginServer.Server))?.GetInvocationList() ?? new Delegate[0])
                {
                    if (handler.Target == vm)
                        field.SetValue(LoginServer.Server, Delegate.Remove((Delegate)field.GetValue(LoginServer.Server), handler));
                }
            }
        }

        [WpfFact]
        public async Task TreasureBoxFromBoxInfoToClaimedPrize()
        {
            // A client whose socket is closed: its requests go over HTTP, through the recorder.
            var net = new NetService { lTid = 21, lSid = 22 };
            // Uid 77 and channel 21/22 both go into the request signature checked below.
            net.UserId.lUid = 77;
            TreasureBoxViewModel vm = TreasureBoxViewModel.Instance();
            // Detached before IsLogin is set, so a sign-out in the login tests cannot reset it
            // mid-test.
            DetachFromLogin(vm);
            vm.IsLogin = true;
            IxvaNixServer.Instance().Initialize(net);
            try
            {
                // This NetService never connected, so IxvaNix sends over HTTP and every request
                // shows up in HttpRequests.
                IxvaNixServer.Instance().LiveEvent(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart, 300, 21, 22, 0);
                // The countdown starts once the six boxes are in.
                Assert.True(StandIn.Until(() => vm.IsTimeKeeping), "no box info");
                Assert.Equal(6, vm.ItemsInfo.Count);
                Assert.Equal(TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD, vm.ItemsInfo[0].TaskState);
                Assert.Equal(TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_UNCOMPLETE_WAIT, vm.ItemsInfo[1].TaskState);
                // Of the six boxes only the first is complete and unclaimed, so one award is open.
                Assert.Equal(1u, vm.CanAwardCount);

                // Claiming task 1 marks box 0 as awarded, fills in its prize and brings the open
                // count back to 0.
                await vm.ReqAwardBoxPrizeDataAsync(1);
                TreasureBoxItemInfo box = vm.ItemsInfo[0];
                Assert.Equal(TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED, box.TaskState);
                Assert.Equal(8, box.AwardType);
                Assert.Equal(100, box.AwardCount);
                Assert.Equal("pack://application:,,,/IxvaNix;Component/Image/silverpea.png", box.ImagePath);
                Assert.Equal(0u, vm.CanAwardCount);

                AwardBoxPrizeReq req = _server.HttpRequests.Last(p => p.FuncName == "awardBoxPrize").Get<AwardBoxPrizeReq>("tReq");
                Assert.Equal(1, req.iTaskId);
                Assert.Equal(21, req.lSid);
                // The fields are concatenated with no separator. So 77, 21, 22 and 1 give
                // "7721221", followed by the passport, "10", 1.0f formatted as "1", and the time.
                // The passport and time are taken from the request itself.
                Assert.Equal(Md5(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", 77, 21, 22, 1, req.sPassport, 10, 1.0f, req.sTime)), req.sMd5);
            }
            finally
            {
                // Ending play in finally leaves the module stopped even when an assertion fails.
                IxvaNixServer.Instance().LiveEvent(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayEnd, 0, 0, 0, 0);
            }
        }

        [WpfFact]
        public async Task BetRefusedWhenEmptyOrAboveBalanceAndSentOtherwise()
        {
            TorroRexServer.Instance().LiveEvent(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart, 300, 11, 12, 0);
            var bet = new BetViewModel();
            await bet.ReqWalletInfoAsync();
            Assert.Equal(100, bet.WalletInfo.iItemWhiteBeanCount);

            // The stake is trimmed first. Blank text gives 0, anything over the 100-bean balance
            // gives -1, and " 40 " gives 40.
            Assert.Equal(0, bet.CheckStake("  "));
            Assert.Equal(-1, bet.CheckStake("101"));
            Assert.Equal(40, bet.CheckStake(" 40 "));

            BuyBetRsp rsp = await bet.ReqBuyBetAsync(21, 15, 40);
            Assert.NotNull(rsp);
            Assert.Equal(40, rsp.iSuccessExchangeAmount);
            // The server's log must show that the bet went over the socket, not through the HTTP
            // recorder.
            Assert.True(_server.WaitFor("ws gameui.buyBet"));
        }

        /// <summary>A quiz push becomes the room's current quiz (the end of play drops it); a settlement push fills the list the result window reads, on the UI thread.</summary>
        [WpfFact]
        public void QuizAndSettlementPushesFillThePanelAndTheResults()
        {
            GambleViewModel vm = GambleViewModel.Instance();
            // The program's UI thread, where DispatcherHelper hands the settlement.
            Assert.NotNull(UiThread.Dispatcher);
            TorroRexServer.Instance().LiveEvent(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart, 300, 11, 12, 0);
            _server.Server.Push(GambleViewModel.GambleInfoUri, new LocalGambleInfo { UnitAId = 31, UnitAName = "Red", UnitAOdd = 15, UnitBId = 32, UnitBName = "Blue", GambleState = 1 });
            Assert.True(StandIn.Until(() => vm.CurGambleInfo != null), "no quiz");
            Assert.Equal("Red", vm.CurGambleInfo.UnitAName);
            // Looking up either unit id returns the same quiz object.
            Assert.Same(vm.CurGambleInfo, vm.GetGambleInfoByUnitID(32));
            Assert.True(vm.IsBetExisted(31));
            Assert.False(vm.IsBetExisted(32));
            // Ending play clears the current quiz at once, so no polling is needed here.
            TorroRexServer.Instance().LiveEvent(ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayEnd, 0, 0, 0, 0);
            Assert.Null(vm.CurGambleInfo);

            // The list is emptied on the UI thread first, so a count of 1 can only come from the
            // push below.
            UiThread.Run(() => { vm.CleanSettleInfoList(); return 0; });
            _server.Server.Push(GambleViewModel.GambleSettleUri, new LocalSettleInfo { WinnerNick = "", GambleTime = 3600, BetType = (int)EBetType.EBetType_Bad });
            // SettleInfoList is filled on the UI thread, so each poll reads its count there
            // through UiThread.Run.
            Assert.True(StandIn.Until(() => UiThread.Run(() => vm.SettleInfoList.Count) == 1), "no settlement");
            Assert.Equal(3600, vm.SettleInfoList[0].GambleTime);
            Assert.Equal((int)EBetType.EBetType_Bad, vm.SettleInfoList[0].BetType);
        }
    }

    public class SevenZipTests
    {
        /// <summary>A gift's 7z package unpacks through the SevenZipNET replacement.</summary>
        [Fact]
        public void SevenZipPackageUnpacks()
        {
            // A new folder for each run, so files from an earlier extraction cannot pass the
            // checks.
            string dir = Path.Combine(Path.GetTempPath(), "banner-" + Guid.NewGuid().ToString("N"));
            new SevenZipExtractor(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "data", "banner.7z")).ExtractAll(dir, false, true);
            Assert.Equal("banner", File.ReadAllText(Path.Combine(dir, "banner.txt")));
            // A nested file is checked too, to show the package's folder structure survives
            // extraction.
            Assert.Equal("frame1", File.ReadAllText(Path.Combine(dir, "anim", "frame1.txt")));
        }
    }
}
