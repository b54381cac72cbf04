/*
 * Allows only one running process: the static constructor claims a named mutex, and any later
 * process that finds it already owned exits immediately.
 */
using System;
using System.Windows;
using System.Threading;

namespace WelviTo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Stored in a static field so the mutex stays referenced, and its ownership held, for the
        /// life of the process.
        /// </summary>
        private static Mutex mutex;
        static App()
        {
            mutex = new Mutex(true, "ZenterixUpdateStartMutex", out bool isSelfRun);
            if (true == isSelfRun) return;
            Environment.Exit(0);
        }
    }
}
