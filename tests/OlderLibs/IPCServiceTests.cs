/*
 * Exercises ZenterixIPC.IPCService's named pipe with the test acting as the engine client. Frame
 * builds a packet as a Jce IPCCommand wrapping a Jce payload, prefixed with an int32 length that
 * counts the prefix itself; ReadFrame and Decode undo that framing. The test connects a
 * NamedPipeClientStream to the service's pipe name and waits for EventConnected. It then writes
 * three frames and expects EventRecv to hand them over one at a time, as whole frames and in
 * order. Finally it sends a frame through SendData and reads it back on the client side. ReadFrame
 * is public so BeginLiveTests can read the engine's side of a pipe the same way.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using HUYAIPCProtocol;
using PresenterModel.ZenterixIPC;
using Wup.Jce;
using Xunit;

namespace Zenterix.Tests.OlderLibs
{
    /// <summary>PresenterModel's pipe to the engine (ZenterixIPC.IPCService) with the engine's side played by the test.</summary>
    public class IPCServiceTests
    {
        /// <summary>An IPCCommand as the engine and PresenterWindow frame it: int32 length (counting itself), then the Jce.</summary>
        public static byte[] Frame(IPCCommandType type, IPCSecPackType sec, JceStruct data)
        {
            // The payload is serialized first because IPCCommand carries it only as the raw bytes
            // in vData.
            var payload = new JceOutputStream();
            data.WriteTo(payload);
            var cmd = new IPCCommand { iCmdType = (int)type, iSecPackType = (int)sec, vData = new List<byte>(payload.toByteArray()) };
            var os = new JceOutputStream();
            cmd.WriteTo(os);
            byte[] body = os.toByteArray();
            // The prefix is the body length plus its own four bytes: a 100-byte body gets the
            // prefix 104. BitConverter writes it in the machine's byte order.
            return BitConverter.GetBytes(body.Length + 4).Concat(body).ToArray();
        }

        /// <summary>Reads one frame from the pipe and returns its IPCCommand.</summary>
        public static IPCCommand ReadFrame(Stream pipe)
        {
            byte[] head = ReadExactly(pipe, 4);
            var cmd = new IPCCommand();
            // The prefix counts itself, so four is subtracted: a prefix of 104 means 100 more
            // bytes to read.
            cmd.ReadFrom(new JceInputStream(ReadExactly(pipe, BitConverter.ToInt32(head, 0) - 4)));
            return cmd;
        }

        private static byte[] ReadExactly(Stream pipe, int count)
        {
            byte[] buf = new byte[count];
            for (int read = 0; read < count;)
            {
                // Read may return fewer bytes than asked, so the loop keeps going until count
                // bytes have arrived. A return of 0 means the pipe ended, and the assertion fails
                // the test instead of looping forever.
                int n = pipe.Read(buf, read, count - read);
                Assert.True(n > 0, "pipe closed");
                read += n;
            }
            return buf;
        }

        private static IPCCommand Decode(byte[] frame)
        {
            // EventRecv must hand over exactly one whole frame, so the frame's own prefix has to
            // equal the array length. This is what shows the service split the stream at frame
            // boundaries.
            Assert.Equal(frame.Length, BitConverter.ToInt32(frame, 0));
            var cmd = new IPCCommand();
            cmd.ReadFrom(new JceInputStream(frame.Skip(4).ToArray()));
            return cmd;
        }

        [Fact]
        public void CarriesFramesBothWaysIncludingTwoInOneRead()
        {
            // A fresh name for each run keeps this pipe from meeting any other pipe.
            string name = "zenterix_test_" + Guid.NewGuid().ToString("N");
            // The events fill these collections, so the test can wait on them with a timeout
            // instead of sleeping.
            var frames = new BlockingCollection<byte[]>();
            var connected = new ManualResetEventSlim();
            var service = new IPCService();
            // Both handlers are attached before Init, so a connection or frame that arrives early
            // is not lost.
            service.EventConnected += (s, e) => connected.Set();
            service.EventRecv += (s, e) => frames.Add((byte[])e);
            service.Init(name);
            using (var engine = new NamedPipeClientStream(".", name, PipeDirection.InOut))
            {
                engine.Connect(5000);
                // Nothing is written until the service reports the connection.
                Assert.True(connected.Wait(5000));

                // Two frames in one write, then one larger than the 8192-byte read buffer.
                byte[] two = Frame(IPCCommandType.IPCCmd_ToPresenter, IPCSecPackType.kSecPackTypeConnectSuccess, new PresenterLaunch())
                    .Concat(Frame(IPCCommandType.IPCCmd_ToPresenter, IPCSecPackType.kSecPackTypeLaunchResult, new PresenterLaunch { iCode = 7 })).ToArray();
                // Both frames go out in a single write, so the service may receive them in one
                // read and must split them apart.
                engine.Write(two, 0, two.Length);
                // The 20000 one-byte characters make this frame larger than the 8192-byte read
                // buffer, so it has to be assembled from several reads.
                var big = new CmdChangeLiveInfo { iNewGameID = 3, sLiveDesc = new string('d', 20000) };
                byte[] large = Frame(IPCCommandType.IPCCmd_ToPresenter, IPCSecPackType.kSecPackTypeChangeLiveInfo, big);
                engine.Write(large, 0, large.Length);
                engine.Flush();

                // Frames must come out in the order they were written: first the connect success,
                // then the launch result with code 7, then the large one.
                Assert.True(frames.TryTake(out byte[] first, 5000));
                Assert.Equal((int)IPCSecPackType.kSecPackTypeConnectSuccess, Decode(first).iSecPackType);
                Assert.True(frames.TryTake(out byte[] second, 5000));
                IPCCommand result = Decode(second);
                Assert.Equal((int)IPCCommandType.IPCCmd_ToPresenter, result.iCmdType);
                var launch = new PresenterLaunch();
                launch.ReadFrom(new JceInputStream(result.vData.ToArray()));
                Assert.Equal(7, launch.iCode);
                Assert.True(frames.TryTake(out byte[] third, 5000));
                var change = new CmdChangeLiveInfo();
                change.ReadFrom(new JceInputStream(Decode(third).vData.ToArray()));
                Assert.Equal(20000, change.sLiveDesc.Length);
                Assert.Equal(3, change.iNewGameID);

                // And to the engine: BeginLive as PresenterWindow sends it.
                var begin = new CmdBeginlive();
                // liveMode and StreamInfo are used without being created here, so CmdBeginlive's
                // constructor must already have set them.
                begin.liveMode.iType = 2;
                begin.liveMode.hWnd = 0x1234;
                begin.StreamInfo.sStreamCode = "code-1";
                // SendData takes a complete frame built by Frame, and ReadFrame on the client must
                // find the same prefix and command in it.
                Assert.True(service.SendData(Frame(IPCCommandType.IPCCmd_ToLaunch, IPCSecPackType.kSecPackTypeBeginLive, begin)));
                IPCCommand sent = ReadFrame(engine);
                Assert.Equal((int)IPCSecPackType.kSecPackTypeBeginLive, sent.iSecPackType);
                var got = new CmdBeginlive();
                got.ReadFrom(new JceInputStream(sent.vData.ToArray()));
                Assert.Equal(0x1234, got.liveMode.hWnd);
                Assert.Equal("code-1", got.StreamInfo.sStreamCode);
                service.Dispose();
            }
        }
    }
}
