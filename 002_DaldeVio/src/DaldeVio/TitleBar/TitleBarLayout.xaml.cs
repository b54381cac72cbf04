/*
 * Title bar of the main window: minimize, maximize and close buttons, navigation to the anchor or
 * audience page, a refresh broadcast, a settings popup and a system tray icon. Minimize and close
 * read SettingViewModel's SettingItems. With no settings or a mode of 0 they minimize the window
 * or shut the application down; otherwise they hide the window. The tray's show item or a left
 * double-click on the tray icon brings the window back. The settings popup follows the same timed
 * hover and click pattern as the login popup, with its flags in the SettingViewModel singleton.
 * The tray icon is created in the constructor and disposed only when Window_Closing is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DaldeVio;
using MiriTix;
using ZenterixModuleBase;
using System.Threading.Tasks;

namespace DaldeVio.TitleBar
{
    /// <summary>
    /// TitleBarLayout.xaml 的交互逻辑
    /// </summary>
    public partial class TitleBarLayout : Grid
    {
        TitleViewModel vm;
        SubMore.SettingPopupWind settingWin;
        /// <summary>
        /// A Windows Forms tray icon, kept in a field so Window_Closing can dispose it.
        /// </summary>
        private System.Windows.Forms.NotifyIcon notifyIcon = null;
        public TitleBarLayout()
        {
            InitializeComponent();
            vm = TitleViewModel.Instance();
            DataContext = vm;
            settingWin = new SubMore.SettingPopupWind();
            settingWin.Owner = Window.GetWindow(this);

            this.notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.Text = "星光直播客户端";
            // The tray icon is the icon embedded in the running executable.
            notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            notifyIcon.Visible = true;
            System.Windows.Forms.MenuItem show_item = new System.Windows.Forms.MenuItem("显示");
            show_item.Click += new EventHandler(ShowMenuItem);
            System.Windows.Forms.MenuItem close_item = new System.Windows.Forms.MenuItem("退出");
            close_item.Click += new EventHandler(ExitMenuItem);
            /// 关联托盘控件
            System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { show_item, close_item };
            // The tray context menu has two entries: show the window and exit the application.
            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);
            notifyIcon.MouseDoubleClick += (object sender, System.Windows.Forms.MouseEventArgs e) =>
                        {
                            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                            {
                                Window window = Window.GetWindow(this);
                                // Show also makes a window visible again after Min_Click or
                                // Close_Click hid it.
                                window.Show();
                                window.Activate();
                            }
                        };
        }

        #region 窗体布局操作
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Missing settings are treated like mode 0, an ordinary minimize.
                if (SubMore.SettingViewModel.Instance().SettingItems == null || SubMore.SettingViewModel.Instance().SettingItems.MinShowMode == 0)
                {
                    Window.GetWindow(this).WindowState = WindowState.Minimized;
                }
                else
                {//最小化到系统托盘
                    Window.GetWindow(this).Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch
            { }

        }

        private void Max_Click(object sender, RoutedEventArgs e)
        {
            try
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
            catch { }

        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SubMore.SettingViewModel.Instance().SettingItems == null || SubMore.SettingViewModel.Instance().SettingItems.CloseShowMode == 0)
                {
                    // Shuts down the whole application, not just this window.
                    Application.Current.Shutdown();
                }
                else
                {//最小化到系统托盘
                    Window.GetWindow(this).Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch
            { }
        }
        #endregion

        private void Anchor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The live-room flag is cleared before going to the anchor page; the audience
                // button leaves it unchanged.
                ViewModel.MainViewModel.Instance().bLiveRoom = false;
                CenterUtility.NavToPage(typeof(Anchor.AnchorPage), "ModePage");
            }
            catch
            { }
        }
        private void Audience_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CenterUtility.NavToPage(typeof(Audience.AudiencePage), "ModePage");
            }
            catch
            { }
        }

        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!settingWin.IsVisible)
                {
                    Point postion = SettingBtn.PointToScreen(new Point(0, 0));
                    // The popup is placed 82 units left of the button's left edge and 32 units
                    // below its top, after dividing by the DPI scale. Example: X 1200 at scale
                    // 1.25 gives Left 960 − 82 = 878.
                    settingWin.Left = postion.X  / CenterUtility.dDpiScale - 82;
                    settingWin.Top = postion.Y / CenterUtility.dDpiScale + 32;

                    settingWin.Show();
                    settingWin.Activate();
                }
                // Marks the popup as opened by click so that SettingBtn_MouseLeave will not hide
                // it.
                SubMore.SettingViewModel.Instance().SettingWndFocused = true;
            }
            catch
            {

            }
        }

        private async void SettingBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Waits 600 ms, twice the leave delay, before checking whether the pointer is
                // still on the button.
                await Task.Delay(600);
                Point curP = Mouse.GetPosition(SettingBtn);
                // The bounds test is strict, so a pointer exactly on the top or left edge counts
                // as outside.
                if (curP.X > 0 && curP.Y > 0 && curP.X < SettingBtn.ActualWidth && curP.Y < SettingBtn.ActualHeight)
                {//坚守600毫秒后鼠标在按钮位置，显示
                    if (!settingWin.IsVisible)
                    {
                        SubMore.SettingViewModel.Instance().MouseInSettingBtn = true;
                        Point postion = SettingBtn.PointToScreen(new Point(0, 0));
                        settingWin.Left = postion.X  / CenterUtility.dDpiScale - 82;
                        settingWin.Top = postion.Y  / CenterUtility.dDpiScale + 32;

                        settingWin.Show();
                        settingWin.Activate();
                    }
                }
            }
            catch
            {

            }
        }

        private async void SettingBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // After 300 ms the leave handler clears the button-hover flag, then hides the
                // popup unless the pointer is over it or it was opened by click.
                await Task.Delay(300);
                SubMore.SettingViewModel.Instance().MouseInSettingBtn = false;
                if (!SubMore.SettingViewModel.Instance().MouseInSettingWnd && !SubMore.SettingViewModel.Instance().SettingWndFocused)
                {
                    settingWin.Hide();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Takes no arguments, so it is called directly rather than as an event handler. It
        /// disposes the tray icon that the constructor created.
        /// </summary>
        public void Window_Closing()
        {
            if (this.notifyIcon != null)
            {
                notifyIcon.Dispose();
            }
        }
        private void ShowMenuItem(object sender, EventArgs e)
        {
            Window window = Window.GetWindow(this);
            // Reverses the Hidden visibility that Min_Click and Close_Click set in tray mode.
            window.Visibility = System.Windows.Visibility.Visible;
            window.Activate();
        }
        private void ExitMenuItem(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void Reflesh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Broadcasts a refresh event with argument 0 through CenterUtility; the receivers
                // decide what to reload.
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.RefreshButtonClick, 0);
            }
            catch
            { }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click on the title bar toggles between maximized and normal, the same
                // as Max_Click.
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
            { }
        }

    }

}
