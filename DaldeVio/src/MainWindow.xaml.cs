/*
 * Hosts the main borderless window and keeps a separate owned content window laid exactly over its
 * ContentLayout area. ArrangeCtrl moves that content window again on every move, resize or state
 * change. At start-up the window reads the screen DPI scale, binds the shared MainViewModel and
 * restores the saved launch record on a worker task. Window_Loaded then reports a launch, creates
 * the content and notice windows and hands itself to CenterUtility as the parent. Launch reports
 * are sent again after each login success and whenever the server forces one, and a logout ends
 * the report for that user's guid. Almost every handler swallows its exceptions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

using System.Runtime.InteropServices;
using Wup.Jce;
using System.Threading.Tasks;

using DaldeVio.TitleBar;
using DaldeVio.LocalProtocol;
using DaldeVio.ViewModel;
using DaldeVio.SubscNotifyWnd;
using GarteNo;
using System.Collections.Generic;

namespace DaldeVio
{
    public partial class MainWindow : NoTitleWindowBase
    {
        MainViewModel vm = MainViewModel.Instance();
        TitleViewModel titleVm = TitleViewModel.Instance();
        /// <summary>
        /// The saved per-user launch record. It is null until InitDoLaunch restores it or a worker
        /// in reqDoLaunch or ClientNet_EventDoLaunch creates an empty one, and it is read and
        /// written from several Task.Run workers.
        /// </summary>
        private LocalDolaunchRecord LocalDoLaunch = null;
        private SubscribeNotifyWnd SubsNotifyWnd = null;
        /// <summary>
        /// Separate window stacked over ContentLayout. It is null until Window_Loaded, and
        /// ArrangeCtrl does nothing while it is null.
        /// </summary>
        private ContentWindow contentWin = null;

        const int WM_SYSCOMMAND = 0x112;
        const int SC_CLOSE = 0xF060;

        public MainWindow()
        {
            InitializeComponent();
            try
            {
                LogUtility.MainLog.Info("Zenterix PC Start...");
                // The screen's device context gives the DPI. The GetDeviceCaps value divided by 96
                // is the scale, for example 144 / 96 = 1.5, and ArrangeCtrl divides screen pixels
                // by it. The DC is released right after this one query.
                IntPtr ptrSrcContext1 = Win32.GetDC(IntPtr.Zero);
                if (ptrSrcContext1 != IntPtr.Zero)
                {
                    int nCapsLogpixelsx = Win32.GetDeviceCaps(ptrSrcContext1, 88);
                    Win32.ReleaseDC(IntPtr.Zero, ptrSrcContext1);
                    CenterUtility.dDpiScale = nCapsLogpixelsx / 96.0;
                }
                LogUtility.MainLog.Info("Win32 Ok...");
                DataContext = MainViewModel.Instance();
                MainViewModel.Instance().MainWin = this;
                LogUtility.MainLog.Info("MainVM Ok...");
                // InitDoLaunch returns before the saved record is read, because the read runs on a
                // worker task.
                InitDoLaunch();
                LogUtility.MainLog.Info("InitDoLaunch Ok...");
                LogUtility.MainLog.Info("Navigate AudiPage Ok...");

                CenterUtility.ClientNet.EventDoLaunch += ClientNet_EventDoLaunch;
                CenterUtility.LoginServer.EventLoginSuccess += LoginServer_EventLoginSuccess;
                CenterUtility.LoginServer.EventLoginOut += LoginServer_EventLoginOut;


                // The close hook needs the window handle, which only exists once SourceInitialized
                // fires.
                SourceInitialized += MainWindow_SourceInitialized;
            }
            catch
            {}
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr ptr = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(ptr).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Setting handled stops the default close, so a system close command ends the app only
            // through the title bar's exit path. Every other message passes on with handled left
            // false.
            if (msg == WM_SYSCOMMAND && (int)wParam == SC_CLOSE)
            {  //按下alt+F4

                TitleBarCtrl.ExitApp();
                handled = true;
            }

            return IntPtr.Zero;
        }

        private void ClientNet_EventDoLaunch(object sender, string e)
        {
            try
            {
                // Runs off the UI thread. The server payload e is applied to the record, the whole
                // record is stored in the DoLaunch setting as Base64, and a true result from Apply
                // triggers an immediate new report.
                Task.Run(() =>
                    {
                        if (LocalDoLaunch == null)
                            LocalDoLaunch = new LocalDolaunchRecord();

                        bool bForce = LocalDoLaunch.Apply(e);
                        Properties.Settings.Default.DoLaunch = LocalDoLaunch.ToBase64();
                        if (bForce) //强制提交
                            reqDoLaunch();

	                    string logStr = "EventDoLaunch " + e;
                        LogUtility.MainLog.Info(logStr);
                    });
            }
            catch
            {}
        }

        private void InitDoLaunch()
        {
            try
            {
                Task.Run(() =>
                    {
                        try
                        {
                            // An empty setting means there is no earlier record, so LocalDoLaunch
                            // stays as it is. A payload that fails to decode clears the setting,
                            // so the next start does not hit the same failure.
                            string strLocalDl = Properties.Settings.Default.DoLaunch;
                            if (strLocalDl.Length > 0)
                            {
                                this.LocalDoLaunch = LocalDolaunchRecord.FromBase64(strLocalDl);
                            }
                        }
                        catch
                        {
                            Properties.Settings.Default.DoLaunch = "";
                            LogUtility.MainLog.Fatal("Exception:InitDoLaunch()");
                        }
                    });
            }
            catch
            {
                // This outer catch only covers a failure to start the task itself.
                Properties.Settings.Default.DoLaunch = "";
                LogUtility.MainLog.Fatal("Exception:InitDoLaunch()");
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reported at load time, so the uid is 0 unless a login has already succeeded.
                reqDoLaunch();

                contentWin = new ContentWindow();
                contentWin.Loaded += ContentWin_Loaded;
                // In full screen the keyboard is in the content window: Esc gets the same handling.
                contentWin.KeyDown += Window_KeyDown;
                // Owning keeps the content window above this one and minimises it together with
                // it.
                contentWin.Owner = this;
                contentWin.Visibility = Visibility.Visible;

                double dWidth1 = SystemParameters.PrimaryScreenWidth;
                double dHeight1 = SystemParameters.PrimaryScreenHeight;
                // On these three screen sizes the window and its minimum are forced to 1220 x 720.
                // On any other size the XAML values stay.
                if ((dWidth1 == 1400 && dHeight1 == 1050) || (dWidth1 == 1366 && dHeight1 == 768) || (dWidth1 == 1440 && dHeight1 == 900))
                {
                    this.MinWidth = 1220;
                    this.MinHeight = 720;
                    this.Width = 1220;
                    this.Height = 720;
                }

                SubsNotifyWnd = new SubscribeNotifyWnd();
                SubsNotifyWnd.Owner = this;
                // The live-room modules open their windows over this one.
                CenterUtility.SetParentWnd(this);
            }
            catch
            {}
        }

        private void ContentWin_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ArrangeCtrl();
            }
            catch
            {}
        }

        void LoginServer_EventLoginOut(object sender, object e)
        {
            try
            {
                long iUid = 0;
                // e carries the user id as text, and a non-numeric value does nothing. The first
                // record item with that uid gives the guid whose report is ended. No match leaves
                // the guid empty, and then nothing is sent. A null LocalDoLaunch throws, and the
                // catch swallows it.
                if (Int64.TryParse(e.ToString(), out iUid))
                {
                    string guid = "";
                    foreach (LocalDoLaunchItem item in LocalDoLaunch.vDoLaunchList)
                    {
                        if (item.lUid == iUid)
                        {
                            guid = item.sGuid;
                            break;
                        }
                    }
                    if (guid.Length > 0)
	                {
		                CenterUtility.Reporter.EndUp(guid);
	                }
                }
            }
            catch
            {}
        }

        void LoginServer_EventLoginSuccess(object sender, object e)
        {
            try
            {
                reqDoLaunch();
            }
            catch
            {}
        }

        private void reqDoLaunch()
        {
            try
            {
                // Reports one launch on a worker task. Without a login the uid is 0, and the guid
                // comes from the record for that uid while the record is locked. The report key is
                // the uid as text, or the guid when the uid is 0. For example, uid 1234 gives
                // "1234", and a guest gives its guid.
                Task.Run(() =>
                    {
                        if (LocalDoLaunch == null)
                            LocalDoLaunch = new LocalDolaunchRecord();

                        if (LocalDoLaunch.vDoLaunchList == null)
                            LocalDoLaunch.vDoLaunchList = new List<LocalDoLaunchItem>();

                        long luid = 0;
                        string guid = "";
                        if (CenterUtility.LoginServer.bLoginSucceed)
                        {
                            luid = CenterUtility.LoginServer.lUid;
                        }
                        lock (LocalDoLaunch)
                        {
                            guid = LocalDoLaunch.GetGuid(luid);
                        }

                        CenterUtility.ClientNet?.DoLaunch(luid, guid);

                        string key = luid == 0 ? guid : luid.ToString();
                        CenterUtility.Reporter?.Startup(key, luid); //DoLaunch通知服务器

                        string logStr = "reqDoLaunch() Uid=" + luid + " Guid=" + guid;
                        LogUtility.MainLog.Info(logStr);
                    });
            }
            catch
            {
                LogUtility.MainLog.Fatal("Exception: reqDoLaunch()");
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click on the window background moves focus from the search box to its button,
                // so the box loses focus.
                if (TitleBarCtrl.searchCtrl.tbSearch.IsFocused)
                {
                    TitleBarCtrl.searchCtrl.SearchBtn.Focus();
                }
            }
            catch
            {}
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                TitleBarCtrl?.Window_Closing();
            }
            catch
            { }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                LogUtility.MainLog.Info("Zenterix PC Exit \n\n\n");
                // Closing the main window ends the whole application, including the owned content
                // and notice windows.
                Application.Current.Shutdown();
            }
            catch
            {}
        }

        internal void Window_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape only acts in window mode 2, and then it calls FullScreen on the view
                // model.
                if (e.Key == Key.Escape && ViewModel.MainViewModel.Instance().iWinMode == 2)
                {
	                ViewModel.MainViewModel.Instance().FullScreen();
                }
            }
            catch (Exception)
            {}
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                ArrangeCtrl();
            }
            catch
            {}
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (WindowState == WindowState.Maximized)
                {
                    // When maximised, the 15-unit margin around the window is dropped so the
                    // window fills the work area. Any other state restores the margin.
                    titleVm.MainVM.WinThickness = new Thickness(0);
                    titleVm.IsMaxState = true;
                }
                else
                {
                    titleVm.MainVM.WinThickness = new Thickness(15);
                    titleVm.IsMaxState = false;
                }
                // Back from a minimise (the taskbar or the tray) the content shows again.
                if (WindowState != WindowState.Minimized)
                {
                    TitleBarCtrl.ShowContent();
                }
            }
            catch
            {}
        }

        private void NoTitleWindowBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                ArrangeCtrl();
            }
            catch
            {}
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                ArrangeCtrl();
            }
            catch
            {}
        }

        /// <summary>
        /// Sizes the content window to ContentLayout and puts its top-left corner at
        /// ContentLayout's screen origin. PointToScreen gives device pixels while Left and Top take
        /// DPI-independent units, so the point is divided by the scale. At a scale of 1.5, the
        /// screen point (300, 150) becomes Left 200, Top 100.
        /// </summary>
        public void ArrangeCtrl()
        {
            if (contentWin != null)
            {
                contentWin.Width = ContentLayout.ActualWidth;
                contentWin.Height = ContentLayout.ActualHeight;
                if (Window.GetWindow(this).WindowState == WindowState.Maximized)
                {
                    System.Windows.Point p = ContentLayout.PointToScreen(new System.Windows.Point(0, 0));

                    contentWin.Left = (p.X/CenterUtility.dDpiScale);
                    contentWin.Top = (p.Y/CenterUtility.dDpiScale);
                }
                else
                {
                    contentWin.Left = ContentLayout.PointToScreen(new System.Windows.Point(0, 0)).X/CenterUtility.dDpiScale;
                    contentWin.Top = ContentLayout.PointToScreen(new System.Windows.Point(0, 0)).Y/CenterUtility.dDpiScale;
                }
                // Called after every placement so the live room's tool window, through
                // MoveWinAction, follows the content window.
                contentWin.UpdateLayout();
                // The live room's tool window follows the same moves.
                vm.MoveWinAction?.Invoke();
            }
        }
    }
}
