/*
 * Main window code-behind. The constructor reads the screen DPI and hooks the native window
 * procedure, so a maximized window fills the current monitor's work area, or the whole monitor
 * when iWinMode is 2. It then binds MainViewModel, loads the saved DoLaunch record and shows the
 * audience page. A "ModePage" message switches between the audience and anchor pages, each created
 * once and reused. The DoLaunch record maps user ids to guids. ClientNet's DoLaunch events update
 * it and store it Base64-encoded in settings. reqDoLaunch sends the current user's guid on load,
 * login, logout and after '&'-separated events. The window also handles its own resize strips
 * along the right and bottom edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media;
using DaldeVio.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Wup.Jce;
using LocalProtocol = DaldeVio.LocalProtocol;

namespace DaldeVio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region dll import

        /// <summary>
        /// Used to send WM_SYSCOMMAND sizing commands to the window's own handle.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Width, in device-independent units, of the resize strips along the right and bottom
        /// edges.
        /// </summary>
        const int iDix = 4;
        /// <summary>
        /// Null until SourceInitialized; the resize code takes the window handle from it.
        /// </summary>
        public HwndSource _HwndkaifaSource;
        const int WM_SYSCOMMAND = 0x112;

        #endregion


        /// <summary>
        /// Screen DPI over 96, read once in the constructor; stays 1.0 if the screen DC cannot be
        /// obtained.
        /// </summary>
        double dDpiScale = 1.0;
        /// <summary>
        /// Created once and reused on each switch, so navigating back returns the same page
        /// instance.
        /// </summary>
        Audience.AudiencePage audiPage = new Audience.AudiencePage();
        Anchor.AnchorPage anchorPage = new Anchor.AnchorPage();
        MainViewModel vm = MainViewModel.Instance();

        //记录本地是否存储了过Exe相关的信息
        LocalProtocol.LocalDolaunchRecord LocalDoLaunch = null;
        /// <summary>
        /// InitializeComponent runs outside the try; every later step shares one catch, so a
        /// failing step silently skips all the steps after it.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            try
            {
                GarteNo.LogUtility.MainLog.Info("Zenterix PC Start...");
                //获取DPI
                IntPtr analyzeICHandle = Win32.GetDC(IntPtr.Zero);
                if (analyzeICHandle != IntPtr.Zero)
                {
                    // The DC is released as soon as the horizontal DPI is read; at 144 DPI the
                    // scale becomes 144 / 96 = 1.5, which is also shared through CenterUtility.
                    int dpiX = Win32.GetDeviceCaps(analyzeICHandle, (int)(Win32.DeviceCap.LOGPIXELSX));
                    Win32.ReleaseDC(IntPtr.Zero, analyzeICHandle);
                    dDpiScale = (double)dpiX / 96.0;
                    CenterUtility.dDpiScale = dDpiScale;
                }




                //窗口全屏处理
                SourceInitialized += new EventHandler((sender, e) =>
                {
                    // The HwndSource exists only from SourceInitialized on, so the hook is
                    // attached here rather than directly in the constructor.
                    _HwndkaifaSource = PresentationSource.FromVisual((Visual)sender) as HwndSource;
                    if (_HwndkaifaSource != null)
                    {
                        _HwndkaifaSource.AddHook(new HwndSourceHook(WndProc));
                    }
                });

                GarteNo.LogUtility.MainLog.Info("Win32 Ok...");
                this.DataContext = MainViewModel.Instance();
                MainViewModel.Instance().MainWin = this;
                GarteNo.LogUtility.MainLog.Info("MainVM Ok...");
                //安装Dolaunch
                InitDoLaunch();
                GarteNo.LogUtility.MainLog.Info("InitDoLaunch Ok...");

                rootFrame.Navigate(audiPage);
                GarteNo.LogUtility.MainLog.Info("Navigate AudiPage Ok...");
                // Only the two known page types switch pages; null or any other type is ignored.
                Messenger.Default.Register<Type>(this, "ModePage",//按名匹配
                   new Action<Type>(args =>
                   {
                       try
                       {
                           if (args == null)
                           {
                               return;
                           }
                           if (args == typeof(Audience.AudiencePage))
                           {
                               rootFrame.Navigate(audiPage);
                           }
                           else if (args == typeof(Anchor.AnchorPage))
                           {
                               rootFrame.Navigate(anchorPage);
                           }
                       }
                       catch { }
                   }));

                // With these handlers, each login, each logout and each '&' event sends a fresh
                // DoLaunch request.
                CenterUtility.ClientNet.EventDoLaunch += ClientNet_EventDoLaunch;
                CenterUtility.LoginServer.EventLoginSuccess += LoginServer_EventLoginSuccess;
                CenterUtility.LoginServer.EventLoginOut += LoginServer_EventLoginOut;
            }
            catch { }
        }

        /// <summary>
        /// The payload is a uid and a guid joined by one separator; '&amp;' is chosen whenever it
        /// occurs anywhere, else '#' is used.
        /// </summary>
        private void ClientNet_EventDoLaunch(object sender, String e)
        {
            try
            {
                Task.Run(() =>
                {
                    //从左往右查找
                    char charSeparator = '#';
                    if (e.Contains('&'))
                    {
                        charSeparator = '&';
                    }
                    // For "123&abcd" the split is at index 3, giving uid 123 and guid "abcd", and
                    // a request is sent. "123#abcd" gives the same values but only updates the
                    // record. If neither character occurs, IndexOf returns -1 and Substring throws
                    // inside the task, so nothing is stored.
                    int iSeparator = e.IndexOf(charSeparator);

                    long lUid = long.Parse(e.Substring(0, iSeparator));
                    string sGuid = e.Substring(iSeparator + 1);

                    if (LocalDoLaunch == null)
                    {
                        LocalDoLaunch = new LocalProtocol.LocalDolaunchRecord();
                    }

                    if (LocalDoLaunch.vDoLaunchList == null)
                    {
                        LocalDoLaunch.vDoLaunchList = new List<LocalProtocol.LocalDoLaunchItem>();
                    }

                    //保存数据到内存
                    var bHasUidValue = false;
                    // An existing entry for the uid gets the new guid, so this handler never adds
                    // a second entry for a uid already in the list.
                    foreach (LocalProtocol.LocalDoLaunchItem item in LocalDoLaunch.vDoLaunchList)
                    {
                        if(item.lUid == lUid)
                        {
                            bHasUidValue = true;
                            item.sGuid = sGuid;
                            break;
                        }
                    }

                    if (bHasUidValue == false)
                    {
                        LocalProtocol.LocalDoLaunchItem localItem = new LocalProtocol.LocalDoLaunchItem();
                        localItem.lUid = lUid;
                        localItem.sGuid = sGuid;
                        LocalDoLaunch.vDoLaunchList.Add(localItem);
                    }

                    //保存数据到本地
                    JceOutputStream jos = new JceOutputStream();
                    LocalDoLaunch.WriteTo(jos);
                    byte[] result = jos.toByteArray();
                    string sBase64 = Convert.ToBase64String(result);
                    Properties.Settings.Default.DoLaunch = sBase64;

                    // Only '&' events trigger a request right away; '#' events just record the
                    // guid for the next request.
                    if (charSeparator == '&')
                    {
                        reqDoLaunch();
                    }
                    string sInfo = "EventDoLaunch Uid=" + lUid.ToString() + " Guid=" + sGuid + " keyword" + charSeparator;

                    GarteNo.LogUtility.MainLog.Info(sInfo);
                });
            }
            catch { }
        }

        //窗口全屏处理
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,
            ref bool handled)
        {
            try
            {
                // Only WM_GETMINMAXINFO is handled; every other message passes on with handled
                // left false.
                switch (msg)
                {
                    case 0x0024:
                        {
                            /* WM_GETMINMAXINFO: http://msdn.microsoft.com/en-us/library/windows/desktop/ms632605%28v=vs.85%29.aspx */
                            WmGetMinMaxInfo(hwnd, lParam);
                            handled = true;
                            break;
                        }
                }
                return IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        //窗口全屏处理
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Reads the MINMAXINFO the system passed and changes its max size, max position and
            // min track size. It then writes the structure back so the system uses the new values.
            try
            {
                /* http://msdn.microsoft.com/en-gb/library/dd145062%28v=VS.85%29.aspx */
                Win32.MINMAXINFO mmi = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));

                /* http://msdn.microsoft.com/en-us/library/windows/desktop/dd145071%28v=vs.85%29.aspx */
                WindowInteropHelper wih = new WindowInteropHelper(this);
                // The monitor nearest the window is used, so on several screens the size matches
                // the one the window is on.
                IntPtr hMonitor = Win32.MonitorFromWindow(wih.Handle, Win32.MONITOR_DEFAULTTONEAREST);

                Win32.MONITORINFOEX mi = new Win32.MONITORINFOEX();
                mi.cbSize = Marshal.SizeOf(mi);
                Win32.GetMonitorInfo(new HandleRef(this, hMonitor), mi);

                /* Get the window's current DPI from its HwndSource */
                HwndSource _hty = HwndSource.FromHwnd(wih.Handle);
                // Without a source or composition target, the structure is left as the system sent
                // it.
                if (_hty == null) { return; }
                if (_hty.CompositionTarget == null) { return; }
                Matrix dpiMatrix = _hty.CompositionTarget.TransformFromDevice;

                /* Size the Maximized window to fit in the work area of the current
                 * monitor and place it on top of the task bar.
                 * The system uses the MINMAXINFO to determine the maximized size and position.
                 * Note that the values are in device coordinates, so they take into account
                 * your display's current DPI.
                 */
                Win32.RECT frame = DaldeVio.ViewModel.MainViewModel.Instance().iWinMode == 2 ? mi.rcMonitor : mi.rcWork;

                // The frame is the whole monitor when iWinMode is 2, else the work area without
                // the taskbar. Its device size is converted to DIPs, then multiplied back by
                // dDpiScale. When both scales are 1.5, a 1920x1040 area becomes about 1280x693 and
                // then 1920x1040 again.
                Point maxPosition = dpiMatrix.Transform(new Point(
                    (double)(frame.Right - frame.Left),
                    (double)(frame.Bottom - frame.Top)
                ));

                Point minSize = _hty.CompositionTarget.TransformToDevice.Transform(new Point(this.MinWidth, this.MinHeight));

       
                //窗口最大化
                mmi.ptMaxSize.x = (int)(maxPosition.X * dDpiScale);
                mmi.ptMaxSize.y = (int)(maxPosition.Y * dDpiScale);

                //窗口最大化起点坐标
                mmi.ptMaxPosition.x = 0;
                mmi.ptMaxPosition.y = 0;
                
                // MinWidth and MinHeight are in DIPs, so they are converted to device pixels, the
                // units the structure uses.
                mmi.ptMinTrackSize.x = (int)minSize.X;
                mmi.ptMinTrackSize.y = (int)minSize.Y;

                // The values above were changed on a managed copy; without this write-back the
                // system never sees them.
                Marshal.StructureToPtr(mmi, lParam, true);
            }
            catch
            {
            }
        }

        //初始化LocalDolaunch
        private void InitDoLaunch()
        {
            // Decodes the saved record on a pool thread. An empty setting leaves LocalDoLaunch
            // null, and reqDoLaunch and the DoLaunch handler then create it on demand.
            try
            {
                //从本地读取数据
                Task.Run(() =>
                {
                    var sLaunch = Properties.Settings.Default.DoLaunch;
                    if (sLaunch.Length > 0)
                    {
                        var tLocalDoLaunch = new LocalProtocol.LocalDolaunchRecord();
                        JceInputStream jis = new JceInputStream(Convert.FromBase64String(sLaunch));
                        tLocalDoLaunch.ReadFrom(jis);
                        LocalDoLaunch = tLocalDoLaunch;
                    }
                });
                
            }
            catch
            {    //error : 存储太多数据
                Properties.Settings.Default.DoLaunch = "";
                GarteNo.LogUtility.MainLog.Fatal("异常:InitDoLaunch()");
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // First request after the window loads, using whatever record is in memory at that
                // moment.
                reqDoLaunch();
            }
            catch { }
        }

        private void LoginServer_EventLoginOut(object sender, object e)
        {
            try
            {
                reqDoLaunch();
            }
            catch { }
        }

        private void LoginServer_EventLoginSuccess(object sender, object e)
        {
            try
            {
                reqDoLaunch();
            }
            catch { }
        }

        /// <summary>
        /// Looks up the guid for the logged-in uid, or for uid 0 when not logged in, and sends
        /// both. With no entry for that uid, sGuid stays "" and the request still goes out; for
        /// example, logged out with no uid-0 entry sends (0, "").
        /// </summary>
        private void reqDoLaunch()
        {
            try
            {
                //向服务器发送DoLaunch请求
                Task.Run(() =>
                {
                    if (LocalDoLaunch == null)
                    {
                        LocalDoLaunch = new LocalProtocol.LocalDolaunchRecord();
                    }
                    if (LocalDoLaunch.vDoLaunchList == null)
                    {
                        LocalDoLaunch.vDoLaunchList = new List<LocalProtocol.LocalDoLaunchItem>();
                    }
                    
                    long lUid = 0;
                    string sGuid = "";
                    if (CenterUtility.LoginServer.bLoginSucceed)
                    {
                        lUid = CenterUtility.LoginServer.lUid;
                    }
                    lock (LocalDoLaunch)
                    {
                        foreach (LocalProtocol.LocalDoLaunchItem item in LocalDoLaunch.vDoLaunchList)
                        {
                            if (item.lUid == lUid)
                            {
                                sGuid = item.sGuid;
                                break;
                            }
                        }
                    }

                    // Null-conditional call: with no ClientNet nothing is sent, but the log line
                    // is still written.
                    CenterUtility.ClientNet?.DoLaunch(lUid, sGuid);
                    string sInfo = "reqDoLaunch() Uid=" + lUid.ToString() + " Guid=" + sGuid;

                    GarteNo.LogUtility.MainLog.Info(sInfo);
                });
            }
            catch
            {
                GarteNo.LogUtility.MainLog.Fatal("异常: reqDoLaunch()");
            }
        }

        //拖动窗口
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Moving focus to the search button makes the search box lose focus when the user
                // clicks elsewhere on the window.
                if (TitleBarCtrl.searchCtrl.tbSearch.IsFocused)
                {
                    TitleBarCtrl.searchCtrl.SearchBtn.Focus();
                }
                // DragMove throws unless the left button is down; the catch absorbs that for other
                // buttons.
                DragMove();
            }
            catch
            {
            }
        }

        #region window resize
        //窗口大小调整

        private enum ResizeDirection
        {
            /// <summary>
            /// The values equal the low digits of the sizing commands sent below: Right 2, Bottom
            /// 6, BottomRight 8.
            /// </summary>
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8,
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Point p = e.GetPosition(this);

                //右边拖拽
                Rect rtTR = new Rect(this.Width - iDix, 0, this.Width, this.Height);
                //下边拖拽
                Rect rtBottom = new Rect(0, this.Height - iDix, this.Width, this.Height);
                //右下拖拽
                Rect rtBR = new Rect(this.Width - iDix, this.Height - iDix, this.Width, this.Height);

                // Each Rect is (x, y, width, height) and reaches past the window, so only the last
                // iDix units inside the right or bottom edge count. The corner is tested first
                // because it lies in both strips. In an 800x600 window, (798, 598) falls in all
                // three and starts a corner resize, while (798, 300) is only in the right strip.
                if (rtBR.Contains(p))
                {
                    // 0xF000 plus a ResizeDirection value (8 here, 2 and 6 below) asks the system
                    // to start sizing the window from that edge or corner.
                    SendMessage(this._HwndkaifaSource.Handle, WM_SYSCOMMAND, (IntPtr)0xF008, IntPtr.Zero);
                }
                else if (rtTR.Contains(p))
                {
                    SendMessage(this._HwndkaifaSource.Handle, WM_SYSCOMMAND, (IntPtr)0xF002, IntPtr.Zero);
                }
                else if (rtBottom.Contains(p))
                {
                    SendMessage(this._HwndkaifaSource.Handle, WM_SYSCOMMAND, (IntPtr)0xF006, IntPtr.Zero);
                }
                else
                {
                    // Outside the strips the click is left for normal handling, such as
                    // Window_MouseDown's drag.
                    e.Handled = false;
                }
            }
            catch
            {
            }
        }

        private void Window_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point p = e.GetPosition(this);

                //右边拖拽
                Rect rtTR = new Rect(this.Width - iDix, 0, this.Width, this.Height);
                //下边拖拽
                Rect rtBottom = new Rect(0, this.Height - iDix, this.Width, this.Height);
                //右下拖拽
                Rect rtBR = new Rect(this.Width - iDix, this.Height - iDix, this.Width, this.Height);

                // Same strips and order as Window_PreviewMouseDown, so the cursor shape matches
                // the resize a click would start.
                if (rtBR.Contains(p))
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (rtTR.Contains(p))
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else if (rtBottom.Contains(p))
                {
                    this.Cursor = Cursors.SizeNS;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                    e.Handled = false;
                }
            }
            catch
            {
            }
        }
        #endregion

        //关闭窗口
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                TitleBarCtrl?.Window_Closing();
            }
            catch { }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                GarteNo.LogUtility.MainLog.Info("Zenterix PC Exit \n\n\n");
                // Closing the main window ends the whole application, not just this window.
                Application.Current.Shutdown();
            }
            catch { }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // Lets the view model react to every move of the window.
                vm.MoveWinAction();
            }
            catch
            {

            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape acts only in mode 2, the mode in which WmGetMinMaxInfo sizes the
                // maximized window to the whole monitor.
                if(e.Key == Key.Escape && DaldeVio.ViewModel.MainViewModel.Instance().iWinMode == 2)
                {
                    DaldeVio.ViewModel.MainViewModel.Instance().FullScreen();
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
