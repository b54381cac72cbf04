/*
 * Sets up the WPF application: it upgrades saved settings once, caps how many copies of the client
 * run at a time, reports crashes, and starts the network and login services. The static
 * constructor runs first, then OnStartup, then the Startup handler. Both crash handlers write a
 * minidump to the Temp folder and start ZenterixRepair.exe with the dump path, a report flag, the
 * version and a UI mode.
 */
using GalaSoft.MvvmLight.Threading;
using DaldeVio.TitleBar.SubMore;
using ZalroVik;
using GarteNo;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace DaldeVio
{
	public partial class App : Application
	{
		public static Semaphore sem;
		/// <summary>
		/// Runs once before any App instance exists, so settings are upgraded before the dispatcher
		/// helper is initialized; any exception here is swallowed.
		/// </summary>
		static App()
		{
			try
			{
				App.UpgradeSettingsIfNecessary();

				DispatcherHelper.Initialize();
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
				Process[] exists = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
				// The count includes the current process, so when five copies already run, the
				// sixth shows the limit message and exits with code 1.
				if (null != exists && exists.Length >= 6)
				{
					LibMessageBox.ShowWithNoParent("每台机器最多能同时打开五个直播客户端！");
					Environment.Exit(1);
					return;
				}
				// Crash handlers are hooked only when the instance check passes, and before
				// base.OnStartup raises Startup.
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
				Application.Current.DispatcherUnhandledException += Application_DispatcherUnhandledException;
			}
			catch { }
			base.OnStartup(e);  
		}

		
		void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			try
			{
				string path = Environment.GetEnvironmentVariable("Temp");
				string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
				string curDate = DateTime.Now.ToString("yyyyMMddHHmmss");
				// The dump is named like Temp\client_<version>_<yyyyMMddHHmmss>.dmp, so dumps
				// taken in different seconds do not overwrite each other.
				string filePath = path + "\\client_" + version + "_" + curDate + ".dmp";
				MiniDump.TryDump(filePath, MiniDump.Option.Normal);

				string reportError = DaldeVio.Properties.Settings.Default.ShowRepairWnd;
                // reportError keeps the value read before the reset, so this crash still passes
                // "1". Any later dispatcher crash passes "0".
                if (reportError == "1")
                {
                    DaldeVio.Properties.Settings.Default.ShowRepairWnd = "0";
                    DaldeVio.Properties.Settings.Default.Save();
                }
                
                string fileName = "ZenterixRepair.exe";
				string arguments = string.Format("\"{0}\" {1} {2} {3}", filePath, reportError, version, "UI");

				Process.Start(fileName, arguments);

				if (null != e && null != e.Exception)
				{
					LogUtility.MainLog.Error(e.Exception.Message);
					if (e.Exception.InnerException != null)
						LogUtility.MainLog.Error(e.Exception.InnerException.ToString());
				}
			}
			catch (Exception) { }
			// Set even when reporting fails, so the UI thread keeps running instead of
			// terminating.
			e.Handled = true;
		}

		void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				string path = Environment.GetEnvironmentVariable("Temp");
				string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
				string curDate = DateTime.Now.ToString("yyyyMMddHHmmss");
				string filePath = path + "\\client_" + version + "_" + curDate + ".dmp";
				MiniDump.TryDump(filePath, MiniDump.Option.Normal);

				string fileName = "ZenterixRepair.exe";
				// Always passes "1" and "NoUI". This event cannot stop the process from
				// terminating.
				string arguments = string.Format("\"{0}\" {1} {2} {3}", filePath, "1", version, "NoUI");

				Process.Start(fileName, arguments); 
			}
			catch (Exception)
			{ }
		}

		async void App_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				// Connects the socket on a thread pool thread. Login init and settings init then
				// run in that order, and any failure is only logged.
				await Task.Run(() =>
				{
					//测试
					if (RensaNia.RensaNiaServer.Instance().IsTest)
						CenterUtility.ClientNet.WSConnect(AlbeRen.NetService.TestWsUri);
					else
						CenterUtility.ClientNet.WSConnect(AlbeRen.NetService.OwsWsUri);
				});

				await VelraNor.LoginServer.Server.Init();

				await SettingViewModel.Instance().Init();
			}
			catch (Exception ex)
			{
				LogUtility.MainLog.Error(ex.ToString());
			}
		}

		//update
		static void UpgradeSettingsIfNecessary()
		{
			try
			{
				// Upgrade pulls values from the previous version's settings. Clearing and saving
				// the flag makes this happen only once per upgrade.
				if (DaldeVio.Properties.Settings.Default.NeedSettingUpgrade)
				{
					DaldeVio.Properties.Settings.Default.Upgrade();
					DaldeVio.Properties.Settings.Default.NeedSettingUpgrade = false;
					DaldeVio.Properties.Settings.Default.Save();
				}
			}
			catch (Exception) { }
		}
	}
}
