using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DravaTor;
using ModuleInterface;
using NamePipeCommunication;
using Wup;
using Wup.Jce;
using Xunit;
using ZENTERIX;
using Zenterix.Tests.Protocol;

namespace Zenterix.Tests.Presenter
{
    /// <summary>The presenter's pipes and process (PipeAndProcess) with the engine stand-in (stubs/PresenterModule).</summary>
    public class PipeAndProcessTests
    {
        /// <summary>What the engine sent, as ModuleEventHandle unpacks it: (pipe protocol, inner tag, inner data).</summary>
        private readonly BlockingCollection<Tuple<int, int, byte[]>> _received = new BlockingCollection<Tuple<int, int, byte[]>>();

        private void OnData(object sender, object data)
        {
            var packet = new UniPacket();
            packet.Decode((byte[])data);
            PipeProtocol p = packet.Get<PipeProtocol>("tRsp");
            int tag = 0;
            byte[] inner = p.vData.ToArray();
            if (p.iProtocolId == (int)PipeProtocolTag.PipeProtocol_ProcessToCSharp)
            {
                var msg = Read(new ProcessToCSharp(), inner);
                tag = msg.iProtocolId;
                inner = msg.vData.ToArray();
            }
            _received.Add(Tuple.Create(p.iProtocolId, tag, inner));
        }

        /// <summary>The next message the engine sent with that tag (ProcessToCSharp) or pipe protocol (otherwise).</summary>
        private byte[] Next(ProcessToCSharpTag tag)
        {
            return Next((int)PipeProtocolTag.PipeProtocol_ProcessToCSharp, (int)tag);
        }

        private byte[] Next(int protocol, int tag = 0)
        {
            var sw = Stopwatch.StartNew();
            while (_received.TryTake(out Tuple<int, int, byte[]> m, TimeSpan.FromSeconds(15) - sw.Elapsed))
            {
                if (m.Item1 == protocol && m.Item2 == tag)
                {
                    return m.Item3;
                }
            }
            throw new TimeoutException("the engine did not send " + protocol + "/" + tag);
        }

        private static T Read<T>(T msg, byte[] data) where T : JceStruct
        {
            msg.ReadFrom(new JceInputStream(data));
            return msg;
        }

        /// <summary>Pipes of a name of their own, served as the panel serves them, for the engine stand-in; their drops go to dropped.</summary>
        private PipeAndProcess Pipes(string name, BlockingCollection<string> dropped)
        {
            var pipes = new PipeAndProcess();
            pipes.ModuleParam.sPipe1 = pipes.ModuleParam.sPipe2 = name;
            pipes.ModuleParam.lTid = 700;
            pipes.ModuleParam.lSid = 701;
            pipes.ModuleDisconnectEvent += (s, pipe) => dropped.Add(pipe as string);
            pipes.DataEvent += OnData;
            Assert.True(pipes.initPipe(name + "1", name + "2"));
            pipes.presenterModulePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "presenterModule.exe");
            return pipes;
        }

        private static void Kill(PipeAndProcess pipes)
        {
            ((Process)typeof(NamePipeCommunication.ProcessModule).GetField("_process", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pipes.processModule)).Kill();
        }

        [Fact]
        public void EngineStandInTalksOverThePipesAndTheyTakeANewEngineAfterItExits()
        {
            string name = "zx-engine-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var dropped = new BlockingCollection<string>();
            var pipes = Pipes(name, dropped);

            Assert.True(pipes.startPresenterModule());
            Next(ProcessToCSharpTag.GET_USER_INFO);
            Assert.Equal(0, Read(new GetToken(), Next(ProcessToCSharpTag.GET_TOKEN)).tokenType);

            // USER_INFO reaches the engine: it asks for that user's profile, to be relayed to the server.
            Assert.True(pipes.sendProcessToCPlus(new userInfo { uid = 10001, sNick = "demo" }, ProcessToCPlusTag.USER_INFO));
            var relay = Read(new TafReq(), Next((int)PipeProtocolTag.PipeProtocol_TafReq));
            Assert.Equal((int)ReqModeTag.ReqMode_Http, relay.iReqMode);
            var request = new UniPacket();
            request.Decode(relay.vData.ToArray());
            Assert.Equal("getUserProfile", request.FuncName);
            Assert.Equal(10001L, request.Get<GetUserProfileReq>("tReq").lUid);

            // With its user the engine goes live and registers its channel; STOP_LIVE stops it, LOGIN_STATE 1
            // starts it again.
            Assert.Equal(1, Read(new LiveState(), Next(ProcessToCSharpTag.LIVE_STATE)).state);
            var reg = Read(new RegChannelMsg(), Next(ProcessToCSharpTag.REG_CHANNEL_MSG));
            Assert.Equal(new long[] { 700, 701, 1 }, new long[] { reg.lTid, reg.lSid, reg.iRegState });
            Assert.True(pipes.sendProcessToCPlus(new StopLive(), ProcessToCPlusTag.STOP_LIVE));
            Assert.Equal(0, Read(new LiveState(), Next(ProcessToCSharpTag.LIVE_STATE)).state);
            pipes.LoginState(1);
            Assert.Equal(1, Read(new LiveState(), Next(ProcessToCSharpTag.LIVE_STATE)).state);

            // The engine goes away: the read pipe's drop is reported (LiveLayout restarts on it), and a new start
            // (here the test's own) connects to the same pipes again.
            Kill(pipes);
            Assert.True(StandIn.Until(() => dropped.Contains(name + "1"), 10000));
            Assert.True(pipes.startPresenterModule());
            Next(ProcessToCSharpTag.GET_USER_INFO);
            pipes.LoginState(1);
            Assert.Equal(1, Read(new LiveState(), Next(ProcessToCSharpTag.LIVE_STATE)).state);
            pipes.LoginState(0);
            Assert.Equal(0, Read(new LiveState(), Next(ProcessToCSharpTag.LIVE_STATE)).state);
        }

        [Fact]
        public void AfterALogoutResetsThePipesANewEnginesLiveStateArrives()
        {
            string name = "zx-engine-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var dropped = new BlockingCollection<string>();
            var pipes = Pipes(name, dropped);
            Assert.True(pipes.startPresenterModule());
            Next(ProcessToCSharpTag.GET_USER_INFO);

            // The engine exits, then the presenter logs out: LiveLayout sends LOGIN_STATE 0, and the pipes are reset.
            Kill(pipes);
            Assert.True(StandIn.Until(() => dropped.Contains(name + "1"), 10000));
            pipes.LoginState(0);
            Assert.True(StandIn.Until(() => pipes.processModule == null, 10000));

            // The next login's engine.
            Assert.True(pipes.startPresenterModule());
            Next(ProcessToCSharpTag.GET_USER_INFO);
            pipes.LoginState(1);
            Assert.Equal(1, Read(new LiveState(), Next(ProcessToCSharpTag.LIVE_STATE)).state);
        }
    }
}
