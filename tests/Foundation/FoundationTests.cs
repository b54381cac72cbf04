/*
 * Checks three pieces of the program's foundation from the outside: whether RensaNia detects the
 * test environment, whether a log line reaches its file, and whether the pipe server exchanges
 * length-prefixed frames in both directions. The switch test reruns this assembly as a separate
 * process through RensaNiaProbe, and the child's exit code carries the answer back: 2 means test,
 * 3 means not. Each case therefore runs in a fresh process with its own working directory. The log
 * test polls the log file until the line appears, and the pipe test connects two client pipes to
 * the server and traces one message each way.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using GarteNo;
using ModuleInterface;
using NamePipeCommunication;
using RensaNia;
using Wup.Jce;
using Xunit;

namespace Zenterix.Tests.Foundation
{
    public class FoundationTests
    {
        /// <summary>Runs this test assembly as a program (see RensaNiaProbe) with the given switches.</summary>
        private static bool IsTestWith(string args, string dir)
        {
            // CodeBase is a URI, so LocalPath turns it into a file path; StartInfo adds mono in
            // front where the runtime needs it.
            ProcessStartInfo info = RensaNiaProbe.StartInfo(new Uri(typeof(RensaNiaProbe).Assembly.CodeBase).LocalPath, args);
            info.WorkingDirectory = dir;
            info.RedirectStandardError = true;
            using (var p = Process.Start(info))
            {
                // Standard error is read to the end before waiting, so a child that writes a lot
                // to it cannot stall on a full pipe; the text becomes the assertion message when
                // the exit code is neither 2 nor 3.
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit(30000);
                Assert.True(p.ExitCode == 2 || p.ExitCode == 3, error);
                return p.ExitCode == 2;
            }
        }

        [Fact]
        public void RensaNiaSwitchOrder()
        {
            // A new empty directory for each run, so no config file is present until the test
            // writes one below.
            string dir = Path.Combine(Path.GetTempPath(), "rensania-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The expected order is as follows: with no config file the environment is off, -test
            // turns it on, and a later -notest wins over an earlier -test; once
            // ZenterixTestConfig.ini exists it is on without switches, and -notest still turns it
            // off.
            Assert.False(IsTestWith("", dir));
            Assert.True(IsTestWith("-test", dir));
            Assert.False(IsTestWith("-test -notest", dir));
            File.WriteAllText(Path.Combine(dir, "ZenterixTestConfig.ini"), "");
            Assert.True(IsTestWith("", dir));
            Assert.False(IsTestWith("-notest", dir));
        }

        [Fact]
        public void LogLineReachesTheFile()
        {
            // Relative paths then resolve against the output folder, which is where the test looks
            // for log/zenterix.log.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            string marker = "marker-" + Guid.NewGuid();
            LogUtility.MainLog.Info("{0} {1}", "hello", marker);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "zenterix.log");
            string text = "";
            // Polls up to 50 times, 100 ms apart (about five seconds), because the write may land
            // later; it stops as soon as the marker shows up.
            for (int i = 0; i < 50 && !text.Contains(marker); i++)
            {
                Thread.Sleep(100);
                if (File.Exists(file))
                {
                    // FileShare.ReadWrite lets the file be read while the logger still holds it
                    // open for writing.
                    using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var reader = new StreamReader(fs))
                    {
                        text = reader.ReadToEnd();
                    }
                }
            }
            // The expected text fixes the line layout: the level padded to five characters, the
            // logger name, then the formatted message.
            Assert.Contains("INFO  MainLog - hello " + marker, text);
        }

        [Fact]
        public void PipeServerCarriesFramedMessagesBothWays()
        {
            // Random pipe names keep repeated or parallel runs from colliding.
            string read = "zx-read-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string write = "zx-write-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var server = new moduleCommunicate(read, write);
            byte[] received = null;
            var got = new ManualResetEventSlim();
            // Waits for two connection callbacks, one per pipe, before any data is sent.
            var connected = new CountdownEvent(2);
            // The third callback receives the incoming payload as an object, which is cast to a
            // byte array, and releases the waiting test.
            Assert.True(server.Init((s, e) => connected.Signal(), (s, e) => { }, (s, data) => { received = (byte[])data; got.Set(); }));

            using (var toServer = new NamedPipeClientStream(".", read, PipeDirection.InOut))
            using (var fromServer = new NamedPipeClientStream(".", write, PipeDirection.InOut))
            {
                // The test writes to the server on the read pipe and reads the server's output on
                // the write pipe.
                toServer.Connect(10000);
                fromServer.Connect(10000);
                Assert.True(connected.Wait(10000));
                byte[] payload = Encoding.UTF8.GetBytes("hello engine");
                // The length prefix counts its own 4 bytes: the 12 bytes of "hello engine" go out
                // as 16, in the byte order BitConverter uses on this machine.
                toServer.Write(BitConverter.GetBytes(payload.Length + 4), 0, 4);
                toServer.Write(payload, 0, payload.Length);
                toServer.Flush();
                Assert.True(got.Wait(10000));
                // The callback gets only the payload, without the length prefix.
                Assert.Equal(payload, received);

                Assert.True(server.sendData(new StopLive(), (int)ProcessToCSharpTag.LIVE_STATE, 2000));
                var lengthBytes = ReadExactly(fromServer, 4);
                // Taking away the 4 prefix bytes leaves the size of the encoded PipeProtocol1.
                int length = BitConverter.ToInt32(lengthBytes, 0);
                var frame = new PipeProtocol1();
                frame.ReadFrom(new JceInputStream(ReadExactly(fromServer, length - 4)));
                Assert.Equal((int)ProcessToCSharpTag.LIVE_STATE, frame.iProtocolId);
                var os = new JceOutputStream();
                new StopLive().WriteTo(os);
                // vData holds the JCE bytes of StopLive as Base64 text in ASCII, not the raw
                // bytes.
                Assert.Equal(Convert.ToBase64String(os.toByteArray()), Encoding.ASCII.GetString(frame.vData.ToArray()));
            }
        }

        /// <summary>
        /// Loops because a pipe read may return fewer bytes than asked; a zero read means the other
        /// end closed, and it fails the test instead of looping forever.
        /// </summary>
        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                Assert.True(n > 0);
                read += n;
            }
            return buffer;
        }
    }

    /// <summary>
    /// The test assembly run as a program: exit code 2 when RensaNia reports the test environment, 3 when not;
    /// with "audience-signin" first, the audience client's sign-in (AudienceSignInProbe).
    /// </summary>
    public static class RensaNiaProbe
    {
        /// <summary>
        /// With "audience-signin" first, the second argument goes to the sign-in probe and its
        /// result becomes the exit code.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "audience-signin")
                return DaldeVio.AudienceSignInProbe.Run(args[1]);
            return RensaNiaServer.Instance().IsTest ? 2 : 3;
        }

        /// <summary>A program of the test run (this assembly or another) with its arguments, as this runtime starts one: under Mono, through mono.</summary>
        public static ProcessStartInfo StartInfo(string exe, string args)
        {
            // Mono is detected by its runtime type; there the assembly path is quoted and placed
            // in front of the arguments to mono, elsewhere the file itself is started.
            // UseShellExecute must be false for standard error to be redirected.
            bool mono = Type.GetType("Mono.Runtime") != null;
            return new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + args) { UseShellExecute = false };
        }
    }
}
