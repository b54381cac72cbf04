using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Threading;
using MelreTia;
using ReportModel;
using Xunit;
using Zenterix.Tests.Protocol;

namespace Zenterix.Tests.OlderLibs
{
    /// <summary>The stand-in server, where the reporters send their pings in test mode.</summary>
    public class ReportServer : StandIn
    {
        public ReportServer() : base(16440)
        {
        }
    }

    /// <summary>ReportModel's and MelreTia's pings in test mode: to the stand-in's HTTP port, whatever their settings name.</summary>
    [Collection("StandIn")]
    public class ReportServiceTests : IClassFixture<ReportServer>
    {
        private readonly ReportServer _server;

        public ReportServiceTests(ReportServer server)
        {
            _server = server;
        }

        [Fact]
        public void StartupPingsThenHeartbeatsAndEventsCarryTheMachineId()
        {
            ReportService service = ReportService.Instance();

            service.Startup("guid-1");
            // WaitFor waits up to 15 seconds for a logged line that contains this request.
            Assert.True(_server.WaitFor("ping /c.gif?act=/event&pro=pcclient&dty=pas&mid=guid-1&eid=startup", 15000));

            // The heartbeat runs every 5 minutes from the startup ping on; one tick is raised here.
            var timer = (DispatcherTimer)typeof(ReportService).GetField("_beatHeartTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            Assert.True(timer.IsEnabled);
            Assert.Equal(TimeSpan.FromMinutes(5), timer.Interval);
            typeof(ReportService).GetMethod("BeatHeartTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { timer, EventArgs.Empty });
            // The heartbeat line is matched only up to mid, so any parameters that follow it are
            // not checked.
            Assert.True(_server.WaitFor("ping /c.gif?act=/event&pro=pcclient&dty=pas&mid=guid-1", 15000));

            service.EventReport("eid", "click");
            Assert.True(_server.WaitFor("ping /c.gif?act=/event&pro=pcclient&dty=pas&mid=guid-1&eid=click", 15000));
        }

        [Fact]
        public void TheStatisticsReporterPingsTheStandIn()
        {
            Reporter.Instance().Startup("guid-2", 10001);

            // The expected mid is the lowercase hex MD5 of the UTF-8 machine guid: 16 bytes become
            // 32 hex characters.
            string mid = string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("guid-2")).Select(b => b.ToString("x2")));
            string startup = "ping /c.gif?act=/event&pro=zenterix_pcexe&dty=live&mid=" + mid + "&yyuid=10001&eid=startup&";
            // Lines is polled for a prefix, since more parameters may follow the trailing
            // ampersand.
            Assert.True(StandIn.Until(() => _server.Lines.Any(l => l.StartsWith(startup)), 15000));
        }
    }
}
