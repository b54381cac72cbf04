/*
 * Code-behind for a popup that shows the logged-in user's details, backed by the shared
 * SubLoginViewModel instance. Each time the popup becomes visible a 500 ms timer starts. The
 * timer's tick refreshes level, noble and card-package data and then stops the timer, and hiding
 * the popup stops it early. The popup hides itself when it loses focus or the pointer leaves,
 * coordinating through hover and focus flags on the view model.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using ZalroVik;
using VelraNor.LoginServer;
using MiriTix;

namespace DaldeVio.TitleBar
{
    /// <summary>
    /// PopLoginInfoWin.xaml 的交互逻辑
    /// </summary>
    public partial class PopupWin : Window
    {

        public UIElement UiOwner { get; set; }
        

        private SubLoginViewModel vm;
        /// <summary>
        /// Delays the data refresh by half a second after the popup is shown.
        /// </summary>
        private DispatcherTimer ReqTimer;

        public PopupWin()
        {
            InitializeComponent();

            vm = SubLoginViewModel.Instance();
            DataContext = vm;
            ReqTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(500)
            };
            ReqTimer.Tick += ReqTimer_Tick;
        }

        private async void ReqTimer_Tick(object sender, EventArgs e)
        {
            if (null != vm)
            {
                // The three requests run one after another, each awaited before the next starts.
                await vm.GetUserLevelInfoAsync();
                await vm.GetNobleInfoAsync();
                await vm.GetCardPackageAsync();
            }
            // Stops the timer once the requests finish, so no further ticks follow until the popup
            // is shown again.
            ReqTimer.Stop();
        }

        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // While the pointer is over the popup, losing keyboard focus does not hide it.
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

        private async void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The 300 ms pause gives the pointer time to reach the login button; the popup
                // hides only if that button is not hovered and the focus flag is not set.
                await Task.Delay(300);
                vm.bLoginWinHover = false;
                if (!vm.bLoginBtnHover && !vm.bLoginWinFocus) 
                {
                    Hide();
                }
            }
            catch
            { }
        }
        
        private void LoginOutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Show returns false when the user does not confirm, and then nothing else
                // happens.
                if(!LibMessageBox.Show("退出后将无法领取宝箱礼物，确定退出吗？", true, "确定退出", "取消"))
                {
                    return;
                }
                CenterUtility.LoginOut();
                Hide();
            }
            catch { }
        }

        private void RechargeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String strUrl = Server.GetWebTokenUrl("http://i.streaming.example/?evt=recharge");
                // An empty URL means none was produced, so no browser is launched.
                if(strUrl.Length > 0)
                {
                    ProcessStartInfo Info = new ProcessStartInfo(strUrl);
                    Process.Start(Info);
                }
            }
            catch(Exception )
            {
            }
        }
        

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the boxed new visibility flag; parsing its text gives true when the
            // popup has just become visible.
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
    }

}
