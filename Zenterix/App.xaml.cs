using GalaSoft.MvvmLight.Threading;
using System;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Zenterix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static App()
        {
            DispatcherHelper.Initialize();
        }
        public App()
        {
            Startup += App_Startup;
        }

        /// <summary>
        /// Held here so the named handle stays open while this copy runs.
        /// </summary>
        public EventWaitHandle ProgramStarted { get; set; }
        protected override void OnStartup(StartupEventArgs e)
        {

            bool bRet = false;

            // bRet is false when another process already created this named handle, so a copy is
            // running.
            ProgramStarted = new EventWaitHandle(false, EventResetMode.AutoReset, "huyapcexe_1.0_0xxx0", out bRet);
            if (!bRet)   //已存在进程 
            {
                ZalroVik.LibMessageBox.Show("程序已经启动",true);
                Current.Shutdown();
                // Without this the quitting copy would still raise Startup and connect.
                return;
            }

            base.OnStartup(e);   //Setting 默认的行为继续
        }

        private async void App_Startup(object sender, StartupEventArgs e)
        {
            // Init makes LoginServer's view model before its first wait, so before MainWindow, whose chat
            // board embeds the sign-in on it.
            Task login = VelraNor.LoginServer.Server.Init();

            // Connects on a pool thread so startup isn't blocked.
            await Task.Run(() =>
            {
                WpfNetService.WebSocketService.Init(RensaNia.RensaNiaServer.Instance().IsTest ? WpfNetService.WebSocketService.TestWsUri : ConfigurationManager.AppSettings["OwsWsUri"] ?? "ws://ows.api.example:80");
                WpfNetService.WebSocketService.Instance().StartConnect();
                return;
            });

            await login;

        }
    }
}
