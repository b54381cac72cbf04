/*
 * Sets up the WPF application. It installs crash handlers that write a minidump to the temp folder
 * and start a repair tool with the dump's path. At startup it initializes the environment, opens
 * the client WebSocket to a test or live endpoint, then awaits login and settings initialization
 * in that order. OnStartup attaches the handlers before base.OnStartup raises Startup, so
 * App_Startup's work already runs under them.
 */
using System;
using System.Threading.Tasks;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Animation;
using RenriTro.Json;
using GalaSoft.MvvmLight.Command;
using VelraNor;
using ZenterixModuleBase;


namespace DaldeVio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Runs on the thread that first touches App, the UI thread, so DispatcherHelper captures
        /// the UI dispatcher before any view model marshals work through it.
        /// </summary>
        static App()
        {
            try
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();
            }
            catch { }
        }
        public App()
        {
            try
            {
                this.Startup += App_Startup;
            }
            catch { }
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                //注册异常捕获机制
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.Current.DispatcherUnhandledException += Application_DispatcherUnhandledException;
            
            }
            catch
            {
            }
            base.OnStartup(e);
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                string tempPath = System.Environment.GetEnvironmentVariable("Temp");
                string s_version = Assembly.GetEntryAssembly().GetName().Version.ToString();
                string s_time = DateTime.Now.ToString("yyyyMMddHHmmss");
                // The name joins the entry assembly version and a 14-digit local timestamp, so
                // crashes in different seconds write different files.
                string s_txt = tempPath + "\\zenterix_" + s_version + "_" + s_time + ".dmp";
                MiniDump.TryDump(s_txt, MiniDump.Option.Normal);
                System.Diagnostics.Process.Start("ZenterixRepair.exe", s_txt);
            }
            catch (Exception)
            {
            }
            // Marks the UI-thread exception handled, so the application keeps running after the
            // dump instead of terminating.
            e.Handled = true;
        }

        /// <summary>
        /// Covers exceptions from any thread; unlike the dispatcher handler it cannot mark them
        /// handled, so the process still ends after the dump and the repair launch.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                string tempPath = System.Environment.GetEnvironmentVariable("Temp");
                string s_version = Assembly.GetEntryAssembly().GetName().Version.ToString();
                string s_time = DateTime.Now.ToString("yyyyMMddHHmmss");
                string s_txt = tempPath + "\\zenterix_" + s_version + "_" + s_time + ".dmp";
                MiniDump.TryDump(s_txt, MiniDump.Option.Normal);
                System.Diagnostics.Process.Start("ZenterixRepair.exe", s_txt);
            }
            catch (Exception)
            {
            }
        }

        private async void App_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Environment init and the connect call run on a pool thread; reading
                // CenterUtility.ClientNet here runs CenterUtility's static constructor if nothing
                // used it earlier.
                await Task.Run(() =>
                {
                    var env = RensaNia.RensaNiaServer.Instance();
                    env.Init();
                    if (env.IsTest)
                    {
                        //测试环境
                        CenterUtility.ClientNet.WSConnect("ws://203.0.113.10:16258");
                    }
                    else
                    {
                        //正式环境
                        CenterUtility.ClientNet.WSConnect("ws://live.service.example");
                    }
                });

                // These steps start only after the connect call has returned, and each is awaited
                // before the next; any failure skips the rest and is only traced.
                await LoginServer.Server.Init();
                await TitleBar.SubMore.SettingViewModel.Instance().Init();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
        }
    }
}
