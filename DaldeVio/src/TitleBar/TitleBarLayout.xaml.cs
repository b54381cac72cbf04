/*
 * Code-behind for the main window's title bar: it handles minimise, maximise and close, the
 * system-tray icon and its menu, switching between anchor and audience modes, a settings popup
 * shown on hover or click, and a rotating ad line. Handlers share state through singletons:
 * TitleViewModel (held in vm), MainViewModel and SettingViewModel, whose SettingItems modes and
 * mouse and focus flags decide what each handler does. Minimising sets bMinimized so that the next
 * ShowContent, reached from the tray, sends ON_APP_RESTORE once. The close button and the tray's
 * exit item both go through ExitApp, which checks Server.liveState first. Ads are requested when
 * the grid loads, then a 5-second timer steps through them until the view model reports none left.
 */
using DaldeVio.ViewModel;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Drawing;
using DaldeVio.TitleBar.SubLogin;
using DaldeVio.TitleBar.SubMore;
using MiriTix;
using DaldeVio.Audience.SubSearch;
using ZalroVik;
using ZENTERIX;
using GarteNo;
using static VelraNor.LoginServer;
using Point = System.Windows.Point;

namespace DaldeVio.TitleBar
{
    /// <summary>
    /// TitleBarLayout.xaml 的交互逻辑
    /// </summary>
    public partial class TitleBarLayout : System.Windows.Controls.Grid
    {

        /// <summary>
        /// Shared TitleViewModel singleton; it is also the DataContext, and through vm.MainVM the
        /// handlers reach the content window and the mode flags.
        /// </summary>
        private TitleViewModel vm;
        /// <summary>
        /// One popup instance for the whole bar, reused by hover and click; it is hidden and shown
        /// again rather than recreated.
        /// </summary>
        private SettingPopupWind settingWin;
        //托盘图标
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Created in the constructor but started only after Grid_Loaded gets ad info, and stopped
        /// once ShowNextAdInfo returns false.
        /// </summary>
        private DispatcherTimer AutoNextTimer;
        //最小化后还没有恢复
        private bool bMinimized = false;

        public TitleBarLayout()
        {
            InitializeComponent();

            // Instance() is used as a shared singleton, so other views reading TitleViewModel see
            // the same state this bar binds to.
            vm = TitleViewModel.Instance();
            this.DataContext = vm;
            try
            {
                settingWin = new SettingPopupWind();
                // GetWindow can still return null here because the bar is not yet inside a window;
                // Grid_Loaded assigns the owner again.
                settingWin.Owner = Window.GetWindow(this);
                CreateZenterixNotifyIcon();
                AutoNextTimer = new DispatcherTimer();
                // Each tick shows the next ad, so every ad stays on screen for 5 seconds.
                AutoNextTimer.Interval = TimeSpan.FromSeconds(5);
                AutoNextTimer.Tick += AutoNextTimer_Tick;
            }
            catch 
            {

            }
        }
        #region 系统托盘图标
        private void CreateZenterixNotifyIcon()
        {
            //创建托盘图标
            try
            {
                // The tray icon uses WinForms because WPF has no tray API; it stays in the
                // notification area until Window_Closing disposes it.
                this.notifyIcon = new System.Windows.Forms.NotifyIcon();
                this.notifyIcon.Text = "星河直播客户端";
                // Takes the icon associated with the running executable, so the tray shows the
                // same icon as the program file.
                this.notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);//设置图标
                this.notifyIcon.Visible = true;
                //打开菜单项
                System.Windows.Forms.MenuItem open = new System.Windows.Forms.MenuItem("显示");
                open.Click += new EventHandler(ShowMenuItem);
                System.Windows.Forms.MenuItem exit = new System.Windows.Forms.MenuItem("退出");
                exit.Click += new EventHandler(ExitMenuItem);
                System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { open, exit };
                notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);
                // A double-click restores the window just as the "show" menu item does.
                notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;
            }
            catch (Exception ex)
            {
            }
        }
        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Only the left button restores the window, so a right-click can still open the
                // context menu without restoring anything.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    //如果窗口是隐藏的 则让其显示出来
                    Window win = Window.GetWindow(this);
                    // ShowContent runs before the window state changes, so the content window is
                    // visible again and ON_APP_RESTORE is sent if the bar was minimised.
                    ShowContent();
                    //如果是最小化图标
                    if (win.WindowState == WindowState.Minimized)
                    {
                        // A minimised window only needs its state reset; a window hidden by
                        // Min_Click or Close_Click is not minimised, so it takes the Show branch.
                        win.WindowState = WindowState.Normal;
                    }
                    else
                    {
                        win.Show();
                    }
                    //激活窗口并置顶
                    win.Activate();
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 窗口操作 最大化 、最小化、关闭
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends NOTIFY_Min first, so listeners hear of it before the window disappears;
                // ShowContent later answers it with ON_APP_RESTORE.
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.NOTIFY_Min, -1, 0, 0, 0);	
                bMinimized = true;
                // With no settings loaded, or MinShowMode 0, the window goes to the taskbar; any
                // other mode hides it, leaving only the tray icon to bring it back.
                if (DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().SettingItems == null || DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().SettingItems.MinShowMode == 0)
                {
                    System.Windows.Window.GetWindow(this).WindowState = System.Windows.WindowState.Minimized;
                    // The separate content window is collapsed in both branches because it does
                    // not follow the main window's state.
                    vm.MainVM.ContentWin.Visibility = Visibility.Collapsed;
                }
                else
                {
                    System.Windows.Window.GetWindow(this).Hide();
                    vm.MainVM.ContentWin.Visibility = Visibility.Collapsed;
                }
                CenterUtility.Reporter.ClickReport("minimize");
                LogUtility.MainLog.Info("Min_Click minimize");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the content window again (the tray, or MainWindow when it comes back from the
        /// taskbar). Back from a minimise it also sends ON_APP_RESTORE, which answers NOTIFY_Min.
        /// </summary>
        public void ShowContent()
        {
            // Every path that brings the window back (tray double-click, tray menu, MainWindow's
            // return from the taskbar) passes through here, which makes it the one place that
            // clears bMinimized.
            vm.MainVM.ContentWin.Visibility = Visibility.Visible;
            // The flag check makes the restore message go out once per minimise; repeated restores
            // without a new minimise send nothing.
            if (bMinimized)
            {
                bMinimized = false;
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.ON_APP_RESTORE, -1, 0, 0, 0);
            }
        }

        private void Max_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window win = Window.GetWindow(this);
                // Toggles between Maximized and Normal; the same toggle backs the double-click in
                // Grid_MouseLeftButtonDown.
                if (win.WindowState == WindowState.Maximized)
                {
                    win.WindowState = WindowState.Normal;
                }
                else
                {
                    win.WindowState = WindowState.Maximized;
                }

                CenterUtility.Reporter.ClickReport("Maximization");
                LogUtility.MainLog.Info("Max_Click Maximization");
            }
            catch
            {
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Null settings or CloseShowMode 0 mean a real exit; otherwise close only hides
                // the window to the tray.
                if (DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().SettingItems == null || DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().SettingItems.CloseShowMode == 0)
                {
                    this.ExitApp();
                }
                else
                {
                    // Unlike Min_Click, this branch leaves bMinimized unchanged, so restoring from
                    // the tray after it sends no ON_APP_RESTORE unless an earlier minimise is
                    // still pending.
                    System.Windows.Window.GetWindow(this).Visibility = Visibility.Collapsed;
                    vm.MainVM.ContentWin.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 主播、观众切换
        private void Anchor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving any open live room before the page changes, so anchor mode always starts
                // outside a room.
                ViewModel.MainViewModel.Instance().bLiveRoom = false;
                vm.MainVM.bAnchorMode = true;
                CenterUtility.NavToPage(typeof(DaldeVio.Anchor.AnchorPage), "ModePage");
                CenterUtility.Reporter.ClickReport("Live broadcast");
                LogUtility.MainLog.Info("Anchor_Click Live broadcast");

                // Hidden rather than Collapsed keeps the layout space of the search and refresh
                // controls, so the title bar does not shift between modes.
                this.searchCtrl.Visibility = Visibility.Hidden;
                FreshCtrl.Visibility = Visibility.Hidden;
                // Anchor mode needs a login, so the login handler of the sublogin control is
                // called directly as if its button were clicked.
                if (!SubLoginViewModel.Instance().bLogin)//如果还没有登录
                {
                    sublogin.LoginButton_Click(sublogin, new RoutedEventArgs());
                }
            }
            catch
            {
            }
        }

        private void Audience_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Switching back does not touch bLiveRoom, unlike Anchor_Click; only Back_Click
                // clears it in audience mode.
                vm.MainVM.bAnchorMode = false;
                CenterUtility.NavToPage(typeof(DaldeVio.Audience.AudiencePage), "ModePage");
                this.searchCtrl.Visibility = Visibility.Visible;
                FreshCtrl.Visibility = Visibility.Visible;
                CenterUtility.Reporter.ClickReport("Watch live broadcast");
                LogUtility.MainLog.Info("Audience_Click Watch live broadcast");
            }
            catch
            {
            }
        }
        #endregion

        #region 设置窗口
        // 更多设置按钮点击
        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Right after Hide, IsVisible is false, so each click repositions, shows and
                // activates the popup.
                settingWin.Hide();// 隐藏一遍再显示，让它更新 第一次更新不出来
                if (!settingWin.IsVisible)
                {
                    // PointToScreen yields device pixels while Left and Top take WPF units, so the
                    // point is divided by CenterUtility.dDpiScale; e.g. a button at (960, 40) with
                    // scale 1.5 places the popup at Left 560 - 82 = 558 and Top about 26.7 + 32 =
                    // 58.7.
                    Point TtittleBtnPoint = SettingBtn.PointToScreen(new Point(0, 0));
                    settingWin.Left = TtittleBtnPoint.X / CenterUtility.dDpiScale - 82;
                    settingWin.Top = TtittleBtnPoint.Y / CenterUtility.dDpiScale + 32;
                    settingWin.Show();
                    settingWin.Activate();
                }
                //设置弹出窗口获得了焦点
                DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().SettingWndFocused = true;
                CenterUtility.Reporter.ClickReport("more");
                LogUtility.MainLog.Info("SettingButton_Click more");
            }
            catch
            {
            }
        }
        // 鼠标移动文字提示
        private async void SettingBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                //鼠标放上去600毫秒
                await Task.Delay(600);
                // After the delay the cursor is checked again; the bounds are strict, so a pointer
                // that left, or rests on an edge at 0, opens nothing.
                Point point = Mouse.GetPosition(this.SettingBtn);
                if (point.X > 0 && point.Y > 0 && point.X < SettingBtn.ActualWidth && point.Y < SettingBtn.ActualHeight
                    && !settingWin.IsVisible)
                {
                    // MouseInSettingBtn is read by the popup's own logic; setting it before Show
                    // marks the popup as opened by hover.
                    DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().MouseInSettingBtn = true;

                    Point TtittleBtnPoint = SettingBtn.PointToScreen(new Point(0, 0));
                    settingWin.Left = TtittleBtnPoint.X / CenterUtility.dDpiScale - 82;
                    settingWin.Top = TtittleBtnPoint.Y / CenterUtility.dDpiScale + 32;
                    settingWin.Show();
                    settingWin.Activate();
                }
            }
            catch
            {
            }
        }
        //鼠标离开顶部按钮
        private async void SettingBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                //延迟300毫秒，防止闪烁
                await Task.Delay(300);
                // The button flag is cleared first, then the popup is hidden only if the cursor
                // has not moved into it and it has not taken focus from a click.
                DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().MouseInSettingBtn = false;
                if (!DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().MouseInSettingWnd &&
                    !DaldeVio.TitleBar.SubMore.SettingViewModel.Instance().SettingWndFocused)
                {
                    settingWin.Hide();
                }
            }
            catch
            {

            }
        }
        #endregion

        #region   窗口关闭事件
        public void Window_Closing()
        {
            try
            {
                // Disposing the NotifyIcon removes the icon from the tray at once; without it the
                // icon can stay there after the process ends.
                if (notifyIcon != null)
                {
                    notifyIcon.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region   菜单右键功能 显示
        private void ShowMenuItem(object sender, EventArgs e)
        {
            try
            {
                Window win = Window.GetWindow(this);
                ShowContent();
                // Same restore steps as the tray double-click, minus the button check.
                if (win.WindowState == WindowState.Minimized)
                {
                    win.WindowState = WindowState.Normal;
                }
                else
                {
                    win.Show();
                }

                win.Activate();
            }
            catch (Exception ex)
            {
            }
        }
        # endregion
        #region   菜单右键功能 退出
        private void ExitMenuItem(object sender, EventArgs e)
        {
            try
            {
                // The tray exit goes through ExitApp, so it obeys the same live-broadcast check as
                // the close button.
                ExitApp();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 刷新页面
        private void Reflesh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The bar does not refresh anything itself; the NOTIFY_Reflesh message leaves the
                // refresh to whatever handles it.
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.NOTIFY_Reflesh, -1, 0, 0, 0);
                CenterUtility.Reporter.ClickReport("Refresh");
                LogUtility.MainLog.Info("Reflesh_Click Refresh");
            }
            catch
            {
            }
        }
        #endregion

        #region 双击窗体最小化最大化
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // ClickCount 2 makes a double-click on the bar toggle maximise, the same as
                // Max_Click; single clicks do nothing here.
                if (e.ClickCount == 2)
                {
                    Window win = Window.GetWindow(this);
                    if (win.WindowState == WindowState.Maximized)
                    {
                        win.WindowState = WindowState.Normal;
                    }
                    else
                    {
                        win.WindowState = WindowState.Maximized;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion        

        #region 退出
        public void ExitApp()
        {
            // liveState 0 means no broadcast is running, so the application shuts down without
            // asking.
            if (Server.liveState == 0) //没开播可以直接退出
            {
                Application.Current.Shutdown();
            }
            else
            {
                // When the user confirms, only ExitAppEvent is raised with 0; this method does not
                // shut down itself, so exit depends on the event's handlers, and with none
                // attached nothing happens. Cancelling leaves everything as it was.
                if (ZalroVik.LibMessageBox.Show("正在直播中，是否要停止直播后退出。", true, "确定退出", "取消", 1))
                {
                    //退出事件
                    Server.ExitAppEvent?.Invoke(this, 0);
                }
            }
        }
        #endregion

        #region 退出直播间，返回推荐列表
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing bLiveRoom on MainViewModel is the whole return action; the page is not
                // changed here.
                ViewModel.MainViewModel.Instance().bLiveRoom = false;
                CenterUtility.Reporter.ClickReport("Live Room /Return");
                LogUtility.MainLog.Info($"Back From Live Room...");
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// 加载广告信息
        /// </summary>
        private async void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The popup's owner exists only now that the bar is in its window.
                settingWin.Owner = Window.GetWindow(this);
                // The request runs only with a view model; a false result leaves the timer
                // stopped, so no ad rotates.
                if (vm != null)
                {
                    var bRes = await vm.ReqPcTermAdInfoAsync();
                    if (bRes)
                    {
                        AutoNextTimer.Start();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 每隔5秒，刷新一次
        /// </summary>
        private void AutoNextTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (vm != null)
                {
                    // ShowNextAdInfo returning false stops the timer for good; it starts again
                    // only when Grid_Loaded runs again.
                    var bRes = vm.ShowNextAdInfo();
                    if (bRes == false)
                    {
                        AutoNextTimer.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 打开连接
        /// </summary>
        private void AdLinkTB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Each ad TextBlock carries its LiveListAdInfo in Tag, so a click on any other
                // sender or on an empty Tag does nothing.
                TextBlock textBlock = sender as TextBlock;
                if (textBlock == null)
                {
                    return;
                }
                LiveListAdInfo tag = textBlock.Tag as LiveListAdInfo;
                if (tag == null)
                {
                    return;
                }
                if (tag.sActionUrl != null && tag.sActionUrl.Length != 0)
                {
                    Uri actionUri;
                    // Only absolute http or https URLs pass; relative paths, other schemes and
                    // null or empty strings are ignored.
                    if (Uri.TryCreate(tag.sActionUrl, UriKind.Absolute, out actionUri)
                        && (actionUri.Scheme == Uri.UriSchemeHttp || actionUri.Scheme == Uri.UriSchemeHttps))
                    {
                        // The URL is handed to Process.Start, which leaves opening it to the
                        // system's handler for web links.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(actionUri.AbsoluteUri));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
