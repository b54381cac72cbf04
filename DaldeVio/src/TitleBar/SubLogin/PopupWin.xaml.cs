/*
 * Drives a login popup that shares the SubLoginViewModel singleton as its DataContext and as a
 * store of hover and focus flags. Each time the window becomes visible, a 500 ms timer starts;
 * when it fires, the popup fetches user, level, noble and card-package data one after another.
 * Hiding the window stops a timer that has not fired yet. Keyboard focus loss, mouse leave and
 * main-window movement hide the popup. The hover flags set here and `bLoginBtnHover` decide
 * whether leaving the popup closes it. Buttons log out, open recharge, or open the address
 * returned by `Server.GetWebTokenUrl` for a fixed page.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Threading;
using System.Threading.Tasks;
using ZalroVik;
using static VelraNor.LoginServer;
using DradaNo;

namespace DaldeVio.TitleBar.SubLogin
{
    /// <summary>
    /// Interaction logic for PopupWin.xaml
    /// </summary>
    public partial class PopupWin : Window
    {
        /// <summary>
        /// The same instance is the DataContext, so the flags written here are the ones the
        /// mouse-leave and focus checks read back.
        /// </summary>
        private SubLoginViewModel vm;
        /// <summary>
        /// Acts as a one-shot delay: the Tick handler stops it first, so each show triggers at most
        /// one round of requests.
        /// </summary>
        DispatcherTimer ReqTimer;

        public UIElement UiOwner { get; set; }

        public PopupWin()
        {
            InitializeComponent();
            vm = SubLoginViewModel.Instance();
            this.DataContext = vm;
            // The 500 ms interval is the wait between the window becoming visible and the first
            // data request.
            ReqTimer = new DispatcherTimer();
            ReqTimer.Interval = TimeSpan.FromMilliseconds(500);
            ReqTimer.Tick += new EventHandler(ReqTimer_Tick);
        }
        /// <summary>
        /// The four requests run in order, each awaited before the next starts. Any exception skips
        /// the rest, because one catch wraps all four.
        /// </summary>
        private async void ReqTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                ReqTimer.Stop();
                if (vm != null)
                {
                    // Passes the login fields as they are in CenterUtility when the timer fires,
                    // not when the window was shown.
                    await vm.GetUdbUserInfo(CenterUtility.sLoginType, CenterUtility.lUid, CenterUtility.sThirdNickName, CenterUtility.sThirdGender, CenterUtility.sThirdLogoUrl);
                    await vm.GetUserLevelInfoAsync();
                    await vm.GetNobleInfoAsync();
                    await vm.GetCardPackageAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides only when the pointer is outside the popup. It then clears `bLoginWinFocus` so a
        /// later mouse-leave check is not blocked by stale focus.
        /// </summary>
        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (!vm.bLoginWinHover)
                {
                    Hide();
                    vm.bLoginWinFocus = false;
                }
            }
            catch
            {
            }
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                vm.bLoginWinHover = true;
            }
            catch
            {
            }
        }
        /// <summary>
        /// The hover flag is cleared at once, but hiding waits 300 ms. If `bLoginBtnHover` or
        /// `bLoginWinFocus` is true by then, the popup stays open; if both are false, it hides.
        /// </summary>
        private async void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                vm.bLoginWinHover = false;
                await Task.Delay(300);
                if (!vm.bLoginBtnHover && !vm.bLoginWinFocus)
                    Hide();
            }
            catch
            {
            }
        }

        private void LoginOutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A false result from the confirmation dialog returns before logging out, leaving
                // the popup open.
                if (!LibMessageBox.Show("退出后将无法领取宝箱礼物，确定退出吗？", true, "确定退出", "取消", 1))
                    return;
                CenterUtility.LoginOut();
                Hide();
            }
            catch
            {
            }
        }

        private void RechargeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hides before opening the recharge window, so both are not shown at once.
                Hide();
                RechargeServer.Instance().ShowRechargeWnd();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The window's IsVisible value arrives as a boxed bool in `e.NewValue` and is parsed from
        /// its string form. The IsEnabled checks start the timer only when it is idle and stop it
        /// only when it is running.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (Boolean.Parse(e.NewValue.ToString()))
                {
                    if (!ReqTimer.IsEnabled)
                    {
                        ReqTimer.Start();
                    }
                }
                else
                {
                    if (ReqTimer.IsEnabled)
                    {
                        ReqTimer.Stop();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Subscribes to the main window's moves. The subscription is skipped when there is
                // no MainWindow yet.
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.LocationChanged += MainWnd_LocationChanged;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Any move of the main window hides a visible popup. When the popup is already hidden,
        /// nothing happens.
        /// </summary>
        private void MainWnd_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.IsVisible)
                {
                    Hide();
                }
            }
            catch (Exception)
            {

            }
        }

        private void PersonalButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty token URL ends the handler without opening anything. Otherwise the URL
                // is handed to `Process.Start`, and the same pattern repeats in each link handler
                // below.
                string tokenUrl = Server.GetWebTokenUrl("http://i.streamsite.example/");
                if (tokenUrl.Length == 0)
                    return;
                Process.Start(new ProcessStartInfo(tokenUrl));
            }
            catch (Exception)
            {

            }
        }

        private void MyNobleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string tokenUrl = Server.GetWebTokenUrl("http://i.streamsite.example/index.php?m=NobleSys");
                if (tokenUrl.Length == 0)
                    return;
                Process.Start(new ProcessStartInfo(tokenUrl));
            }
            catch (Exception)
            {

            }
        }

        private void MyMessageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string tokenUrl = Server.GetWebTokenUrl("http://i.streamsite.example/index.php?m=Msg&do=listMsg");
                if (tokenUrl.Length == 0)
                    return;
                Process.Start(new ProcessStartInfo(tokenUrl));
            }
            catch (Exception)
            {

            }
        }

        private void IWantLiveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string tokenUrl = Server.GetWebTokenUrl("http://www.streamsite.example/e/zhubo");
                if (tokenUrl.Length == 0)
                    return;
                Process.Start(new ProcessStartInfo(tokenUrl));
            }
            catch (Exception)
            {

            }
        }

        private void EditSignButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string tokenUrl = Server.GetWebTokenUrl("http://i.streamsite.example/?m=UserInfo");
                if (tokenUrl.Length == 0)
                    return;
                Process.Start(new ProcessStartInfo(tokenUrl));
            }
            catch (Exception)
            {

            }
        }

        private void Sign_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Uses the same page as EditSignButton_Click, so clicking the signature text and
                // the edit button lead to the same place.
                string tokenUrl = Server.GetWebTokenUrl("http://i.streamsite.example/?m=UserInfo");
                if (tokenUrl.Length == 0)
                    return;
                Process.Start(new ProcessStartInfo(tokenUrl));
            }
            catch (Exception)
            {

            }
        }
    }
}
