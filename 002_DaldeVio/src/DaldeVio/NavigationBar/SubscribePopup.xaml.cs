/*
 * Popup listing subscribed channels, bound to the shared NavbarViewModel instance. It sets
 * bSubscribeWinHover while the pointer is over it; on leave it waits 300 ms and hides only if
 * neither it nor the subscription button still reports the pointer. Clicking an entry opens
 * playback for it and closes the popup, and the other button opens the full subscription page.
 * Each event handler swallows any exception.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Wup.Jce;

namespace DaldeVio.NavigationBar
{
    /// <summary>
    /// SubscribePopup.xaml 的交互逻辑
    /// </summary>
    public partial class SubscribePopup
    {
        #region Public Methods

        public SubscribePopup()
        {
            InitializeComponent();
            this.DataContext = NavbarViewModel.Instance();
        }
        #endregion

        #region Event Handlers

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                NavbarViewModel.Instance().bSubscribeWinHover = true;
            }
            catch { }
        }

        private async void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                await Task.Delay(300);
                NavbarViewModel.Instance().bSubscribeWinHover = false;
                if (NavbarViewModel.Instance().bSubscribeBtnHover == false && NavbarViewModel.Instance().bSubscribeWinHover == false)
                {
                    Hide();
                }
            }
            catch { }
        }

        #endregion

        private void SubscribeShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Entries carry a SubscribeItem in Tag; anything else returns without navigating
                // and leaves the popup open. lTid and lSid become the channel and subchannel,
                // sNick the nickname, sIconUri the avatar URL.
                var item = ((FrameworkElement)sender).Tag as DaldeVio.Audience.SubSubscribe.SubscribeItem;

                if (item == null)
                {
                    return;
                }
                CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo()
                {
                    lUid = item.lUid,
                    lChannelId = item.lTid,
                    lSubchannel = item.lSid,
                    sNick = item.sNick,
                    sGameName = item.sGameName,
                    sLiveDesc = item.sLiveDesc,
                    sAvatarUrl = item.sIconUri
                });
                Hide();
            }
            catch { }
        }

        private void SubscribeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens SubscribePage with an empty parameter; this handler does not hide the
                // popup.
                CenterUtility.NavToPage(typeof(DaldeVio.Audience.SubSubscribe.SubscribePage), "");
            }
            catch { }
        }
    }
}
