using System;
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;
using ReportModel;
using Xunit;

namespace Zenterix.Tests.OlderLibs
{
    /// <summary>024's pings, to a listener on loopback that the report base (setting str1) names.</summary>
    public class ReportServiceTests
    {
        [Fact]
        public void StartupPingsThenHeartbeatsAndEventsCarryTheMachineId()
        {
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:16350/");
                listener.Start();
                var urls = new BlockingCollection<string>();
                Task.Run(() =>
                {
                    while (true)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        urls.Add(ctx.Request.RawUrl);
                        ctx.Response.Close();
                    }
                });
                ReportModel.Properties.Settings.Default.str1 = "http://127.0.0.1:16350/c.gif?act=/event&pro=pcclient&dty=pas";
                ReportService service = ReportService.Instance();

                service.Startup("guid-1");
                Assert.True(urls.TryTake(out string startup, 15000));
                Assert.Equal("/c.gif?act=/event&pro=pcclient&dty=pas&mid=guid-1&eid=startup", startup);

                // The heartbeat runs every 5 minutes from the startup ping on; one tick is raised here.
                var timer = (DispatcherTimer)typeof(ReportService).GetField("_beatHeartTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
                Assert.True(timer.IsEnabled);
                Assert.Equal(TimeSpan.FromMinutes(5), timer.Interval);
                typeof(ReportService).GetMethod("BeatHeartTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { timer, EventArgs.Empty });
                Assert.True(urls.TryTake(out string beat, 15000));
                Assert.Equal("/c.gif?act=/event&pro=pcclient&dty=pas&mid=guid-1", beat);

                service.EventReport("eid", "click");
                Assert.True(urls.TryTake(out string click, 15000));
                Assert.Equal("/c.gif?act=/event&pro=pcclient&dty=pas&mid=guid-1&eid=click", click);
            }
        }
    }
}
