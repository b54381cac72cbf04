using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using RensaNia;
using Wup;
using Xunit;
using ZenterixServer;

namespace Zenterix.Tests.Protocol
{
    /// <summary>
    /// The protocol tests share statics (NetService/WebSocketService test addresses, WupHelper.Url,
    /// test mode), so they run one class at a time.
    /// </summary>
    [CollectionDefinition("StandIn", DisableParallelization = true)]
    public class StandInCollection
    {
    }

    /// <summary>The stand-in server on loopback, in-process, with its log lines; WebSocket on Port, HTTP on Port + 1.</summary>
    public abstract class StandIn : IDisposable
    {
        public readonly StandInServer Server = new StandInServer();
        public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
        public readonly int Port;

        protected StandIn(int port)
        {
            Port = port;
            // Test mode: a dropped socket reconnects to the stand-in on this machine, never elsewhere.
            RensaNiaServer.Instance().IsTest = true;
            WupHelper.Url = "http://127.0.0.1:" + (port + 1) + "/";
            Server.Logged += Lines.Enqueue;
            Server.Start(port);
        }

        public string WsUri => "ws://127.0.0.1:" + Port;

        /// <summary>True once a log line equal to or starting with line has arrived.</summary>
        public bool WaitFor(string line, int ms = 3000)
        {
            return Until(() => Has(line), ms);
        }

        public bool Has(string line)
        {
            return Lines.Any(l => l == line || l.StartsWith(line + " "));
        }

        public static bool Until(Func<bool> done, int ms = 3000)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > ms)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
