using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Wup;
using Wup.Jce;
using WpfNetService;
using Xunit;
using ZENTERIX;

namespace Zenterix.Tests.Protocol
{
    public class WebSocketServiceServer : StandIn
    {
        public WebSocketServiceServer() : base(16320)
        {
            WebSocketService.TestWsUri = WsUri;
            var connected = new ManualResetEventSlim();
            // Subscribed before StartConnect, so a connection made at once still sets the event.
            WebSocketService.Instance().EventWSConnect += (s, e) => connected.Set();
            WebSocketService.Init(WsUri);
            WebSocketService.Instance().StartConnect();
            // A timeout here does not fail the fixture; the test constructor's bWsConnect check is
            // what reports a missing connection.
            connected.Wait(5000);
        }
    }

    /// <summary>WpfNetService's WebSocketService (a singleton) against the stand-in, called as Zenterix and PresenterModel call it.</summary>
    [Collection("StandIn")]
    public class WebSocketServiceTests : IClassFixture<WebSocketServiceServer>
    {
        private readonly WebSocketServiceServer _server;
        /// <summary>
        /// The same instance the fixture connected, since Instance() returns the singleton.
        /// </summary>
        private readonly WebSocketService _service = WebSocketService.Instance();

        public WebSocketServiceTests(WebSocketServiceServer server)
        {
            _server = server;
            // Also waits out a reconnect left running by an earlier test, such as the one after
            // CloseSessions in ReconnectReRegistersWithTheUid.
            Assert.True(StandIn.Until(() => _service.bWsConnect, 5000), "no connection");
        }

        [Fact]
        public async Task RegistersAndVerifiesToken()
        {
            await _service.RegisterChannelAsync(201, 202, 203);
            // WaitFor accepts a log line equal to this text, or this text followed by a space and
            // more fields.
            Assert.True(_server.WaitFor("register tid=201 sid=202 uid=203"));
            _service.VerifyZenterixToken("204", "token-204");
            Assert.True(_server.WaitFor("verify uid=204 token=token-204 type=1"));
            await _service.DeregisterChannelAsync();
            Assert.True(_server.WaitFor("deregister type=2"));
        }

        [Fact]
        public async Task ReqDataAsyncReturnsTheStandInsData()
        {
            var req = new GetPropsListReq();
            var rsp = await _service.ReqDataAsync<GetPropsListReq, GetPropsListRsp>(req, WebSocketService.Func_PropsList, false, WebSocketService.Const_PropsUIServant);
            Assert.Equal(4, rsp.vPropsItemList.Single().iPropsId);
            Assert.True(_server.Has("ws PropsUIServer.getPropsList"));
        }

        [Fact]
        public async Task PushesReachTheTypedEvents()
        {
            await _service.RegisterChannelAsync(211, 212, 213);
            Assert.True(_server.WaitFor("register tid=211 sid=212 uid=213"));
            var talk = new BlockingCollection<object>();
            var vip = new BlockingCollection<object>();
            var other = new BlockingCollection<object>();
            _service.EventTalk += (s, e) => talk.Add(e);
            _service.EventVipBar += (s, e) => vip.Add(e);
            _service.EventWupServerPushRspHandle += (s, e) => other.Add(e);

            // Uri 1400 is delivered as a MessageNotice to EventTalk.
            _server.Server.Push(1400, new MessageNotice { sContent = "hello 211" });
            Assert.True(talk.TryTake(out object notice, 5000));
            Assert.Equal("hello 211", ((MessageNotice)notice).sContent);

            // POST /push?uri=N with the JSON of the uri's struct.
            using (var http = new HttpClient())
            {
                var posted = await http.PostAsync("http://127.0.0.1:" + (_server.Port + 1) + "/push?uri=6210", new StringContent("{\"iTotal\":7}", Encoding.UTF8));
                Assert.True(posted.IsSuccessStatusCode);
            }
            Assert.True(vip.TryTake(out object bar, 5000));
            Assert.Equal(7, ((VipBarListRsp)bar).iTotal);

            // An unknown uri is handed on with a stream over its own payload.
            _server.Server.Push(424242, new MessageNotice { sContent = "other" });
            Assert.True(other.TryTake(out object args, 5000));
            // The unhandled push arrives as an object[] of the uri (a long) and a JceInputStream
            // over that push's own payload.
            var pair = (object[])args;
            Assert.Equal(424242L, pair[0]);
            Assert.Equal("other", WebSocketService.WS_ServerPush_Decode<MessageNotice>((JceInputStream)pair[1]).sContent);
        }

        [Fact]
        public async Task WithoutSocketReqDataGoesOverHttp()
        {
            _service.bWsConnect = false;
            try
            {
                var rsp = await _service.ReqData<GetPropsListReq, GetPropsListRsp>(new GetPropsListReq(), WebSocketService.Func_PropsList, 6, false, WebSocketService.Const_PropsUIServant);
                Assert.Equal("Stand-in gift", rsp.vPropsItemList.Single().sPropsName);
                Assert.True(_server.Has("http PropsUIServer.getPropsList"));
            }
            finally
            {
                // Restored before DoLaunchAsync and before later tests, which expect the socket
                // path.
                _service.bWsConnect = true;
            }
            await _service.DoLaunchAsync();
            Assert.True(_server.Has("http launch.doLaunch"));
            // The launch reply's guid is stored in UserId, which later requests carry.
            Assert.Equal("standin-guid-0001", _service.UserId.sGuid);
        }

        [Fact]
        public async Task TheSocketAnswersWhenHttpFails()
        {
            // Kept so the finally block can restore the static URL the whole collection relies on.
            string url = WupHelper.Url;
            // No HTTP path: each post fails at once, before the socket's reply is in.
            WupHelper.Url = "";
            try
            {
                // A factory, so each request below sends a packet of its own rather than one
                // packet twice.
                Func<UniPacket> packet = () =>
                {
                    var p = new UniPacket { ServantName = WebSocketService.Const_PropsUIServant, FuncName = WebSocketService.Func_PropsList };
                    p.Put("tReq", new GetPropsListReq());
                    return p;
                };
                // A pass-through request takes an id of its own range (40000 up), where its reply is matched.
                UniPacket reply = await _service.ReqDataAsync(packet(), false);
                Assert.Equal(4, reply.Get("tRsp", new GetPropsListRsp()).vPropsItemList.Single().iPropsId);

                // The first path to end with null leaves the answer to the other one.
                Assert.NotNull(await _service.ReqDataAsync(packet(), true));
                // The typed overload goes through the same socket-or-HTTP race and still gets the
                // socket's answer.
                var rsp = await _service.ReqDataAsync<GetPropsListReq, GetPropsListRsp>(new GetPropsListReq(), WebSocketService.Func_PropsList, true, WebSocketService.Const_PropsUIServant);
                Assert.Equal(4, rsp.vPropsItemList.Single().iPropsId);
            }
            finally
            {
                WupHelper.Url = url;
            }
        }

        [Fact]
        public async Task NegativeReturnCodeIsDropped()
        {
            var handed = new BlockingCollection<string>();
            // Element 0 of the handed-on pair is the function name of the reply.
            _service.EventWupRequsetRspHandle += (s, e) => handed.Add((string)((object[])e)[0]);

            // Replies come back in order on the one socket: the unknown function's (code -1) first.
            await _service.ReqData<GetPropsListReq, GetPropsListRsp>(new GetPropsListReq(), "noSuchFunction", 7, false, WebSocketService.Const_PropsUIServant);
            await _service.ReqData<GetPropsListReq, GetPropsListRsp>(new GetPropsListReq(), WebSocketService.Func_PropsList, 8, false, WebSocketService.Const_PropsUIServant);

            // The first reply handed on is the gift list's, so the earlier reply with code -1
            // never reached the event.
            Assert.True(handed.TryTake(out string function, 5000));
            Assert.Equal(WebSocketService.Func_PropsList, function);
            Assert.True(_server.Has("ws PropsUIServer.noSuchFunction"));
            // When the only answer carries a negative code, the typed request returns null.
            Assert.Null(await _service.ReqDataAsync<GetPropsListReq, GetPropsListRsp>(new GetPropsListReq(), "noSuchFunction", true, WebSocketService.Const_PropsUIServant));
        }

        [Fact]
        public async Task ReconnectReRegistersWithTheUid()
        {
            await _service.RegisterChannelAsync(221, 222, 223);
            Assert.True(_server.WaitFor("register tid=221 sid=222 uid=223"));
            // Empties the log so the WaitFor below can only match the registration sent after the
            // reconnect.
            while (_server.Lines.TryDequeue(out _))
            {
            }

            // Closing the sessions on the server side makes the client reconnect and register its
            // channel again with the same tid, sid and uid.
            _server.Server.CloseSessions();

            Assert.True(_server.WaitFor("register tid=221 sid=222 uid=223", 5000));
            Assert.True(StandIn.Until(() => _service.bWsConnect, 5000));

            // The reconnect ran Init again: still one heartbeat handler on the timer.
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            object timer = typeof(WebSocketService).GetField("heartBeatTimer", Private).GetValue(_service);
            // Reads the timer's private Elapsed delegate; a second Init that added its handler
            // again would leave two entries here.
            var elapsed = (Delegate)typeof(System.Timers.Timer).GetField("onIntervalElapsed", Private).GetValue(timer);
            Assert.Single(elapsed.GetInvocationList());
        }
    }
}
