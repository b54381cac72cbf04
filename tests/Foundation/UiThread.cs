using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using AlbeRen;
using GalaSoft.MvvmLight.Threading;
using Wup.Jce;
using Xunit;
using ZENTERIX;

namespace Zenterix.Tests
{
    /// <summary>
    /// The one UI thread of the test run, with MvvmLight's DispatcherHelper on it, as each program has one: Mono
    /// runs a single Dispatcher loop per process, so every fixture shares this one.
    /// </summary>
    public static class UiThread
    {
        private static readonly Lazy<Dispatcher> _ui = new Lazy<Dispatcher>(Start);

        public static Dispatcher Dispatcher => _ui.Value;

        private static Dispatcher Start()
        {
            Dispatcher ui = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                DispatcherHelper.Initialize();
                ui = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.Run();
            }) { IsBackground = true };
            // WPF's controls (the Windows-only tests) want a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return ui;
        }

        /// <summary>Runs call on the UI thread, in a UiContext, and returns what it returned.</summary>
        public static T Run<T>(Func<T> call)
        {
            var done = new TaskCompletionSource<T>();
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => new UiContext().Run(() =>
            {
                try { done.SetResult(call()); }
                catch (Exception e) { done.SetException(e); }
            })));
            Assert.True(done.Task.Wait(20000));
            return done.Task.Result;
        }

        /// <summary>
        /// A push as a connection hands it on, on the UI thread: Mono's Dispatcher lacks the BeginInvoke that
        /// DispatcherHelper uses from the connection's thread.
        /// </summary>
        public static void Push(NetService net, long uri, JceStruct msg)
        {
            var os = new JceOutputStream();
            msg.WriteTo(os);
            var push = new WSPushMessage { iUri = uri, sMsg = os.toByteArray().ToList() };
            var handlers = (EventHandler<WSPushMessage>)typeof(NetService).GetField("EventWSMsgPush", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(net);
            Run(() => { handlers(net, push); return 0; });
        }
    }

    /// <summary>
    /// What WPF's Dispatcher does on its UI thread and Mono's does not: continuations of the code started there
    /// come back to it, so DispatcherHelper runs their UI updates at once (Mono's Dispatcher lacks the
    /// BeginInvoke it uses from other threads).
    /// </summary>
    public sealed class UiContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            UiThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Run(() => d(state))));
        }

        /// <summary>Runs action on this (the UI) thread with this context current.</summary>
        public void Run(Action action)
        {
            SynchronizationContext old = Current;
            SetSynchronizationContext(this);
            try { action(); }
            finally { SetSynchronizationContext(old); }
        }
    }
}
