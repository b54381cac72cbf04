using System;
using System.Threading;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;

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
            new Thread(() =>
            {
                DispatcherHelper.Initialize();
                ui = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.Run();
            }) { IsBackground = true }.Start();
            ready.Wait();
            return ui;
        }
    }
}
