/*
 * Drives NetService against an in-process StandIn server, with WebSocket on 16310 and HTTP on
 * 16311. Each test checks the client's events and the server's log lines. The fixture points the
 * static NetService.TestWsUri at this server before any test runs. Each test then opens its own
 * connection through Connected, which waits up to 5 s for EventWSConnected. Server-side checks use
 * WaitFor, which polls for up to 3 s, or Has, which looks once. Has appears only right after an
 * awaited request, when its log line is expected to be in already.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlbeRen;
using Wup;
using Wup.Jce;
using Xunit;
using ZENTERIX;

namespace Zenterix.Tests.Protocol
{
    public class NetServiceServer : StandIn
    {
        /// <summary>
        /// Port 16310 gives WebSocket on 16310 and HTTP on 16311. The base constructor also turns
        /// on test mode, sets WupHelper.Url to the HTTP port and starts the server.
        /// </summary>
        public NetServiceServer() : base(16310)
        {
            // This runs after the base constructor has started the server. It writes a static, so
            // it reaches every NetService in the process, which is why the StandIn collection runs
            // one class at a time.
            NetService.TestWsUri = WsUri;
        }
    }

    /// <summary>AlbeRen's NetService against the stand-in, called as DaldeVio/DravaTor call it.</summary>
    [Collection("StandIn")]
    public class NetServiceTests : IClassFixture<NetServiceServer>
    {
        private readonly NetServiceServer _server;

        public NetServiceTests(NetServiceServer server)
        {
            _server = server;
        }

        private NetService Connected(long tid = 0, long sid = 0, long uid = 0)
        {
            var net = new NetService { lTid = tid, lSid = sid, lSelfUid = uid };
            // The handler is attached before WSConnect, so a connection that opens at once still
            // sets the event.
            var opened = new ManualResetEventSlim();
            net.EventWSConnected += (s, e) => opened.Set();
            net.WSConnect(_server.WsUri);
            // A 5 s limit makes a failed connect fail the test with a message instead of hanging
            // it.
            Assert.True(opened.Wait(5000), "no connection");
            return net;
        }

        [Fact]
        public async Task RegistersOnOpenAndOnCall()
        {
            var net = Connected(101, 102, 103);
            Assert.True(net.IsWsConnected());
            // The ids set on the object before connecting are sent when the socket opens. WaitFor
            // matches this exact line, or this line followed by a space and more text.
            Assert.True(_server.WaitFor("register tid=101 sid=102 uid=103"));
            await net.Register(111, 112, 113);
            Assert.True(_server.WaitFor("register tid=111 sid=112 uid=113"));
            await net.Deregister();
            // Deregister appears in the log with type=2.
            Assert.True(_server.WaitFor("deregister type=2"));
        }

        [Fact]
        public async Task VerifiesToken()
        {
            var net = Connected();
            await net.VerifyZenterixToken(121, "token-121");
            Assert.True(_server.WaitFor("verify uid=121 token=token-121 type=0"));
            // Passing false as the third argument turns type=0 into type=1.
            await net.VerifyZenterixToken(122, "token-122", false);
            Assert.True(_server.WaitFor("verify uid=122 token=token-122 type=1"));
        }

        [Fact]
        public void DoLaunchFirstLaunch()
        {
            var net = Connected();
            var events = new BlockingCollection<string>();
            // The BlockingCollection lets the test wait with a timeout for an event that may be
            // raised on another thread.
            net.EventDoLaunch += (s, e) => events.Add(e);
            net.DoLaunch(131);
            Assert.True(events.TryTake(out string guid, 5000));
            // With no previous guid, the id and the server's guid are joined with '&', giving
            // "131&standin-guid-0001".
            Assert.Equal("131&standin-guid-0001", guid);
            Assert.Equal("standin-guid-0001", net.UserId.sGuid);
        }

        [Fact]
        public void DoLaunchChangedGuid()
        {
            var net = Connected();
            var events = new BlockingCollection<string>();
            net.EventDoLaunch += (s, e) => events.Add(e);
            net.DoLaunch(132, "older-guid");
            Assert.True(events.TryTake(out string guid, 5000));
            // With a different previous guid, the join character is '#', giving
            // "132#standin-guid-0001".
            Assert.Equal("132#standin-guid-0001", guid);
        }

        [Fact]
        public async Task ReqDataAsyncReturnsTheStandInsData()
        {
            var net = Connected();
            var replies = new ConcurrentQueue<UniPacket>();
            net.EventWSMsgReq += (s, p) => replies.Enqueue(p);

            var rsp = await net.ReqDataAsync<MGetLiveListReq, MGetLiveListRsp>(new MGetLiveListReq(), "getMLiveList", false);
            Assert.Equal("Stand-in presenter", rsp.vLives[0].sNick);
            // The server logs socket requests as "ws servant.function". Here the servant is
            // liveui, since no servant was passed.
            Assert.True(_server.Has("ws liveui.getMLiveList"));
            // Besides returning the decoded response, the reply packet is raised through
            // EventWSMsgReq with its function and servant names.
            Assert.Contains(replies, p => p.FuncName == "getMLiveList" && p.ServantName == "liveui");

            var home = await net.ReqDataAsync<MGetHomePageDataReq, MGetHomePageDataRsp>(new MGetHomePageDataReq(), "getMobileHomePageData");
            Assert.Equal("Stand-in picks", home.vHotRecThemes[0].sName);
        }

        [Fact]
        public async Task PushReachesEventWSMsgPush()
        {
            var net = Connected();
            // The test registers and waits for the log line before pushing, so the server already
            // knows this connection.
            await net.Register(141, 142, 143);
            Assert.True(_server.WaitFor("register tid=141 sid=142 uid=143"));
            var pushes = new BlockingCollection<WSPushMessage>();
            net.EventWSMsgPush += (s, p) => pushes.Add(p);

            _server.Server.Push(1400, new MessageNotice { sContent = "hello 141" });

            Assert.True(pushes.TryTake(out WSPushMessage push, 5000));
            Assert.Equal(1400, push.iUri);
            var notice = new MessageNotice();
            // The push carries the Jce-encoded body in sMsg, which is read back into a
            // MessageNotice.
            notice.ReadFrom(new JceInputStream(push.sMsg.ToArray()));
            Assert.Equal("hello 141", notice.sContent);
        }

        [Fact]
        public async Task ClosedSocketGoesOverHttp()
        {
            var net = Connected();
            var closed = new ManualResetEventSlim();
            net.EventWsDisconnected += (s, e) => closed.Set();
            net.WSDisconnect();
            Assert.True(closed.Wait(5000));

            // With the socket closed, the request is expected to go over HTTP to WupHelper.Url,
            // using the servant passed here.
            var rsp = await net.ReqDataAsync<GetPropsListReq, GetPropsListRsp>(new GetPropsListReq(), "getPropsList", true, "PropsUIServer");
            Assert.Equal("Stand-in gift", rsp.vPropsItemList.Single().sPropsName);
            Assert.True(_server.Has("http PropsUIServer.getPropsList"));
            Assert.False(_server.Has("ws PropsUIServer.getPropsList"));

            // A socket closed on purpose stays closed: no reconnect follows a second later.
            Thread.Sleep(2000);
            Assert.False(net.IsWsConnected());
        }

        [Fact]
        public async Task NegativeReturnCodeIsDropped()
        {
            var net = Connected();
            var replies = new ConcurrentQueue<UniPacket>();
            net.EventWSMsgReq += (s, p) => replies.Enqueue(p);

            // For an unknown function, the log shows a socket attempt followed by an HTTP attempt.
            // The result is null, and no EventWSMsgReq reply is raised for it.
            var rsp = await net.ReqDataAsync<MGetLiveListReq, MGetLiveListRsp>(new MGetLiveListReq(), "noSuchFunction");

            Assert.Null(rsp);
            Assert.True(_server.Has("ws liveui.noSuchFunction"));
            Assert.True(_server.Has("http liveui.noSuchFunction"));
            Assert.DoesNotContain(replies, p => p.FuncName == "noSuchFunction");
        }
    }
}
