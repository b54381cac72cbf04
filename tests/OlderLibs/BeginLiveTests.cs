using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using HUYAIPCProtocol;
using IPCCommnunicateNameSpace;
using PresenterModel;
using TelriTia.moduleCom;
using VelraNor;
using Wup.Jce;
using WpfNetService;
using Xunit;
using Zenterix.Tests.Protocol;

namespace Zenterix.Tests.OlderLibs
{
    /// <summary>
    /// The stand-in server with a presenter's data (channel 301/302 in the Presenter_PCAuthInfo
    /// setting, a ticket, an accepted beginLive), WebSocketService connected to it, and the login
    /// on the sign-in stand-in.
    /// </summary>
    public class PresenterServer : StandIn, IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "olderlibs_" + Guid.NewGuid().ToString("N"));

        public PresenterServer() : base(16340)
        {
            Directory.CreateDirectory(Dir);
            var auth = new PresenterModel.LocalProtocol.PresenterChannelInfo { iAuth = 1, lTid = 301, lSid = 302 };
            var os = new JceOutputStream();
            auth.WriteTo(os);
            File.WriteAllText(Path.Combine(Dir, "getUserSetting.json"), "{ \"vItems\": [ { \"sKey\": \"Presenter_PCAuthInfo\", \"sValue\": \"" + Convert.ToBase64String(os.toByteArray()) + "\" } ] }");
            File.WriteAllText(Path.Combine(Dir, "getLiveTicket.json"), "{ \"sTicket\": \"ticket-1\" }");
            File.WriteAllText(Path.Combine(Dir, "beginLive.json"), "{ \"lLiveId\": 77, \"sUpStreamAddress\": \"rtmp://127.0.0.1/live\", \"iIsMultiStream\": 1, \"lMultiStreamFlag\": 1 }");
            Server.DataDir = Dir;

            WebSocketService.TestWsUri = WsUri;
            WebSocketService.Init(WsUri);
            WebSocketService.Instance().StartConnect();
            Until(() => WebSocketService.Instance().bWsConnect, 5000);
            // LoginServer.Init also builds the WPF login view model, which cannot load under Mono;
            // this is the rest of it: the sign-in stand-in raising LoginServer's own handlers.
            if (LoginServer.Server.login == null)
            {
                var sdk = new UdbLogin.LoginWrapper();
                sdk.InitWrapper();
                sdk.OnLoginSuccess += (Action<string, int, string, string, string, string, string, string, string>)Delegate.CreateDelegate(
                    typeof(Action<string, int, string, string, string, string, string, string, string>), LoginServer.Server, "OnLoginSuccess");
                sdk.OnLoginFailed += LoginServer.Server.OnLoginFailed;
                LoginServer.Server.login = sdk;
            }
        }

        public new void Dispose()
        {
            base.Dispose();
            Directory.Delete(Dir, true);
        }

        /// <summary>Logs in an account of stubs/UdbLogin/UdbLogin.accounts.txt; the stand-in answers on this thread.</summary>
        public void Login(string user, string password)
        {
            string token = LoginServer.Server.sToken;
            LoginServer.Server.Login(user, password, "", 0);
            // What OnLoginSuccess keeps, not EventLoginSuccess: under Mono the process's first OnLoginSuccess stops
            // before raising it, at SaveLoginSetting, whose LoginViewModel (PresentationCore) cannot load.
            Assert.True(LoginServer.Server.bLoginSucceed && LoginServer.Server.sToken != token, "no login");
        }
    }

    /// <summary>PresenterModel's presenter requests (NetFunc) and the hand-off to the engine (IPCCommunicate).</summary>
    [Collection("StandIn")]
    public class BeginLiveTests : IClassFixture<PresenterServer>
    {
        private readonly PresenterServer _server;

        public BeginLiveTests(PresenterServer server)
        {
            _server = server;
            Assert.True(StandIn.Until(() => WebSocketService.Instance().bWsConnect, 5000), "no connection");
        }

        /// <summary>
        /// PresenterViewModel cannot load under Mono (its Visibility fields are PresentationCore's), so
        /// its begin-live path runs here through the same pieces: authority, ticket, beginLive, the push
        /// code, and the push address and code sent to the engine as message 5 (StreamPushParam).
        /// </summary>
        [Fact]
        public async Task BeginLiveHandsTheStreamToTheEngine()
        {
            _server.Login("demo", "demo123");
            NetFunc net = NetFunc.Instance();
            Assert.True(await net.reqQcAuthAsync());
            Assert.Equal(302, net.PersenterAuthRsp.lSid);
            Assert.Equal("ticket-1", await net.reqLiveTicket());
            Assert.True(await net.reqBeginLiveAsync());
            Assert.True(_server.Has("ws liveui.beginLive"));
            string code = await net.reqRefreshStreamCodeAsync();
            Assert.StartsWith("301-302-" + (302L << 32) + "-" + (10001 * 2 + 123456) + "-10057-A-", code);
            // streamcode = URL-encoded Base64 of the zlib-compressed parameters.
            string streamcode = code.Split(new[] { "?streamcode=" }, StringSplitOptions.None)[1].Split('&')[0];
            byte[] zipped = Convert.FromBase64String(HttpUtility.UrlDecode(streamcode));
            using (var inflate = new StreamReader(new DeflateStream(new MemoryStream(zipped, 2, zipped.Length - 6), CompressionMode.Decompress)))
            {
                Assert.StartsWith("liveid=77&uid=10001&cid=301&scid=302&appid=10057&streamname=301-302-", inflate.ReadToEnd());
            }

            // The engine: a script that leaves its first argument (the pipe name) and its pid beside itself.
            string engine = Path.Combine(_server.Dir, "presenterModule.sh");
            File.WriteAllText(engine, "#!/bin/sh\necho $$ > \"$0.pid\"\necho \"$1\" > \"$0.pipe\"\nsleep 30\n");
            Process.Start("chmod", "+x \"" + engine + "\"").WaitForExit();
            Assert.True(IPCCommunicate.getIPCCommunicateInstance().init(engine));
            Assert.True(StandIn.Until(() => File.Exists(engine + ".pipe") && File.ReadAllText(engine + ".pipe").Trim().Length > 0));
            Assert.True(IPCCommunicate.getIPCCommunicateInstance().ProcessHandleValid());
            try
            {
                using (var pipe = new NamedPipeClientStream(".", File.ReadAllText(engine + ".pipe").Trim(), PipeDirection.InOut))
                {
                    pipe.Connect(5000);
                    var param = new StreamPushParam { url = net.BeginLiveRsp.sUpStreamAddress, code = code, translate = net.BeginLiveRsp.lMultiStreamFlag };
                    bool sent;
                    // Under Mono the process's first call cannot compile _SendData's restart branch (its PresenterViewModel
                    // is PresentationCore's) and throws; Mono compiles it on the next call, where that branch is not taken.
                    try { sent = await ModuleCommunicateInterface.SendStructData2Back(5L, param, false, 5000); }
                    catch (TypeLoadException) { sent = await ModuleCommunicateInterface.SendStructData2Back(5L, param, false, 5000); }
                    Assert.True(sent);
                    IPCCommand cmd = IPCServiceTests.ReadFrame(pipe);
                    Assert.Equal((int)IPCTopEvent_Define.IPC_SendTo_Back, cmd.iCmdType);
                    Assert.Equal(5, cmd.iSecPackType);
                    var got = new StreamPushParam();
                    got.ReadFrom(new JceInputStream(cmd.vData.ToArray()));
                    Assert.Equal("rtmp://127.0.0.1/live", got.url);
                    Assert.Equal(code, got.code);
                }
            }
            finally
            {
                Process.GetProcessById(int.Parse(File.ReadAllText(engine + ".pid").Trim())).Kill();
            }
        }

        /// <summary>The calls moved from WpfLoginModel to VelraNor: the request's tId is WebSocketService.UserId.</summary>
        [Fact]
        public async Task RequestsCarryTheSignedInUserUntilLogout()
        {
            _server.Login("demo", "demo123");
            NetFunc net = NetFunc.Instance();
            await net.reqQcAuthAsync();
            var id = WebSocketService.Instance().UserId;
            Assert.Equal(10001, id.lUid);
            Assert.Equal(LoginServer.Server.sToken, id.sToken);
            Assert.NotEmpty(id.sToken);
            await net.reqBeginLiveAsync();
            Assert.Equal(await LoginServer.Server.GetOTP(), id.sToken);
            Assert.Equal(1, id.iTokenType);

            LoginServer.Server.LoginOut();
            await net.reqQcAuthAsync();
            Assert.Equal(0, id.lUid);
            Assert.Equal("", id.sToken);
        }
    }
}
