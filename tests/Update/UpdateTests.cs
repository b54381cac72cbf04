/*
 * Tests the client's update check and its updater against a StandIn server on 16330, with HTTP on
 * 16331. Its getMobileUpdateInfo reply comes from a JSON file written by UpdateServer.Answer.
 * Start-up checks run in a separate UpdateProbe process, whose exit code 1 means the update window
 * would have opened. Click checks and downloads run in-process, with WupHelper.Url pointed at the
 * server. PackageServer serves package bytes on a free loopback port. These tests reassign
 * WupHelper.Url and the singleton's ShowUpdateWindow, so they join the StandIn collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ElvoNia;
using FentaTia;
using Xunit;
using Zenterix.Tests.Protocol;

namespace Zenterix.Tests.Update
{
    public class UpdateServer : StandIn
    {
        public UpdateServer() : base(16330)
        {
        }

        /// <summary>Makes the stand-in answer getMobileUpdateInfo with json; returns its HTTP address.</summary>
        public string Answer(string json)
        {
            // Each call uses a new temporary directory, so an answer written by an earlier test
            // cannot be served to a later one.
            Server.DataDir = Path.Combine(Path.GetTempPath(), "zx-update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Server.DataDir);
            File.WriteAllText(Path.Combine(Server.DataDir, "getMobileUpdateInfo.pc_exe.json"), json);
            // This is the same HTTP port the base constructor gave WupHelper.Url. Callers assign
            // it again because other tests point WupHelper.Url elsewhere.
            return "http://127.0.0.1:" + (Port + 1) + "/";
        }
    }

    /// <summary>Serves one package at Url (loopback) until disposed; other paths get 404.</summary>
    public sealed class PackageServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public string Url { get; }

        public PackageServer(string path, byte[] package)
        {
            // Port 0 lets the system pick a free port. The TcpListener is stopped so the
            // HttpListener can bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            _listener.Prefixes.Add(root);
            _listener.Start();
            Url = root + path;
            // The loop runs on a pool thread, and GetContext blocks until a request arrives. It
            // ends once Dispose closes the listener.
            Task.Run(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context = _listener.GetContext();
                    // Only the exact path is served. For example, "pkg/ZenterixSetup_9.0.0.0.exe"
                    // matches "/pkg/ZenterixSetup_9.0.0.0.exe", while the same URL with ".missing"
                    // appended gets a 404.
                    if (context.Request.Url.AbsolutePath == "/" + path)
                    {
                        context.Response.ContentLength64 = package.Length;
                        context.Response.OutputStream.Write(package, 0, package.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    [Collection("StandIn")]
    public class UpdateTests : IClassFixture<UpdateServer>
    {
        private const string Current = "{ \"iIsUpdate\": 0 }";
        private readonly UpdateServer _server;

        public UpdateTests(UpdateServer server)
        {
            _server = server;
        }

        private static string Offered(string url)
        {
            return "{ \"iIsUpdate\": 1, \"iIsUpdateType\": 1, \"iTipType\": 1, \"sNewVersion\": \"9.0.0.0\", \"sAppUrl\": \"" + url + "\" }";
        }

        /// <summary>Runs the client's start-up check as a program (UpdateProbe) against the stand-in; true when it opened the update window.</summary>
        private bool StartUpCheckOpensWindow(string json, string switches = "")
        {
            string url = _server.Answer(json);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateProbe.exe");
            // The arguments are the server URL and then any switches, as UpdateProbe expects.
            using (Process p = Process.Start(Foundation.RensaNiaProbe.StartInfo(exe, url + " " + switches)))
            {
                // The 30 s wait covers UpdateProbe's own limit of about 6.5 s, with room to spare.
                Assert.True(p.WaitForExit(30000));
                return p.ExitCode == 1;
            }
        }

        [Fact]
        public void StartUpCheckOpensTheWindowForAnOfferedUpdate()
        {
            Assert.True(StartUpCheckOpensWindow(Offered("http://127.0.0.1:1/ZenterixSetup.exe")));
        }

        [Fact]
        public void StartUpCheckStaysQuietForTheCurrentVersion()
        {
            Assert.False(StartUpCheckOpensWindow(Current));
        }

        [Fact]
        public void NoUpdateSwitchSkipsTheStartUpCheck()
        {
            // An update is offered, but the -noupdate switch is expected to keep the window shut.
            Assert.False(StartUpCheckOpensWindow(Offered("http://127.0.0.1:1/ZenterixSetup.exe"), "-noupdate"));
        }

        [Fact]
        public async Task CheckByClickOpensTheWindowWhenTheServerAnswers()
        {
            Wup.WupHelper.Url = _server.Answer(Current);
            int shown = 0;
            ZenterixUpdateServer.Instance().ShowUpdateWindow = () => shown++;
            await ZenterixUpdateServer.Instance().CheckAudienceUpdateByClickAsync();
            // A click check opens the window even when the reply says iIsUpdate 0.
            Assert.Equal(1, shown);

            // Clearing the stored reply makes sure the second check cannot reuse the first one.
            // Port 1 has no server, so the count is expected to stay at 1.
            UpdateViewModel.Instance().AudienceUpdateInfo = null;
            Wup.WupHelper.Url = "http://127.0.0.1:1/";
            await ZenterixUpdateServer.Instance().CheckAudienceUpdateByClickAsync();
            Assert.Equal(1, shown);
        }

        [Fact]
        public async Task UpdaterDownloadsThePackageTheReplyNames()
        {
            // This builds 300000 bytes whose values repeat 0 to 255, because the cast to byte
            // wraps.
            byte[] package = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            using (var packages = new PackageServer("pkg/ZenterixSetup_9.0.0.0.exe", package))
            {
                Wup.WupHelper.Url = _server.Answer(Offered(packages.Url));
                int last = 0;
                string file = null;
                // The progress callback keeps the highest percent reported, and the last callback
                // receives the saved file's path.
                await Updater.UpdateAsync("1.0.0.0", tip => { }, percent => last = Math.Max(last, percent), f => file = f);
                Assert.Equal(Path.Combine(Updater.DownloadFolder, "ZenterixSetup_9.0.0.0.exe"), file);
                Assert.Equal(package, File.ReadAllBytes(file));
                Assert.Equal(100, last);
                File.Delete(file);

                string said = null;
                // The ".missing" path gets a 404 from PackageServer. The failure text is expected,
                // and NotNull shows the file callback, which would set null, never ran.
                Wup.WupHelper.Url = _server.Answer(Offered(packages.Url + ".missing"));
                await Updater.UpdateAsync("1.0.0.0", tip => said = tip, percent => { }, f => file = null);
                Assert.Equal("更新失败", said);
                Assert.NotNull(file);
            }
        }

        [Fact]
        public void SecondCopyOfTheUpdaterDoesNotGetTheMutex()
        {
            // The first call takes the mutex and the second, in the same process, is refused. Only
            // the owner calls ReleaseMutex, in finally, so later runs can take the mutex again.
            Assert.True(Updater.IsFirstCopy(out Mutex first));
            try
            {
                Assert.False(Updater.IsFirstCopy(out Mutex second));
                second.Dispose();
            }
            finally
            {
                first.ReleaseMutex();
                first.Dispose();
            }
        }
    }
}
