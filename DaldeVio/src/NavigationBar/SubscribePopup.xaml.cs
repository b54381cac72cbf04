/*
 * Code-behind for the subscribe popup, built the same way as the history popup. It binds to the
 * shared NavbarViewModel and hides once the pointer has left both the window and the button. A
 * clicked SubscribeItem becomes a playback navigation.
 */
using DaldeVio.Audience.SubSubscribe;
using ZENTERIX;
using System;
using System.Windows;
using System.Windows.Input;

namespace DaldeVio.NavigationBar
{
    /// <summary>
    /// SubscribePopup.xaml 的交互逻辑
    /// </summary>
    public partial class SubscribePopup : Window
    {
        public SubscribePopup()
        {
            InitializeComponent();

            DataContext = NavbarViewModel.Instance();
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                NavbarViewModel.Instance().bSubscribeWinHover = true;
            }
            catch (Exception) { }
        }

        private async void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Waits 300 ms so that moving onto the nav button does not close the popup. Hiding
                // needs both subscribe hover flags to be false after the wait.
                await System.Threading.Tasks.Task.Delay(300);
                NavbarViewModel.Instance().bSubscribeWinHover = false;
                if (!NavbarViewModel.Instance().bSubscribeBtnHover && !NavbarViewModel.Instance().bSubscribeWinHover)
                {
                    Hide();
                }
            }
            catch { }
        }

        private void SubscribeShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SubscribeItem sPresenterInfo = ((FrameworkElement)sender).Tag as SubscribeItem;
                // Returning here leaves the popup open when the Tag is not a SubscribeItem, unlike
                // the history popup, which hides either way.
                if (sPresenterInfo == null) return;

                CenterUtility.NavToPlay(new GameLiveInfo()
                {
                    lUid = sPresenterInfo.lUid,
                    lChannelId = sPresenterInfo.lTid,
                    lSubchannel = sPresenterInfo.lSid,
                    sNick = sPresenterInfo.sNick,
                    sGameName = sPresenterInfo.sGameName,
                    sLiveDesc = sPresenterInfo.sLiveDesc,
                    sAvatarUrl = sPresenterInfo.sIconUri,
                });

                Hide();
            }
            catch { }
        }

        private void SubscribeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the full subscribe page with an empty argument; the popup itself is not
                // hidden here.
                CenterUtility.NavToPage(typeof(SubscribePage), "");
            }
            catch { }
        }
    }
}
