/*
 * Code-behind for a hover-shown history popup bound to the shared NavbarViewModel instance. Mouse
 * enter and leave set a window-hover flag. Together with the button-hover flag held in the same
 * view model, that flag decides when the popup hides. Clicking an entry opens playback for the
 * LocalRecordItem in its Tag, and the header button opens the history page.
 */
using DaldeVio.Audience.SubHistory;
using ZENTERIX;
using System;
using System.Windows;
using System.Windows.Input;

namespace DaldeVio.NavigationBar
{
    /// <summary>
    /// HistoryPopup.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryPopup : Window
    {
        public HistoryPopup()
        {
            InitializeComponent();

            // Binding to Instance() lets this window and the nav button share the same hover
            // flags.
            DataContext = NavbarViewModel.Instance();
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                NavbarViewModel.Instance().bHistoryWinHover = true;
            }
            catch (Exception) { }
        }

        private async void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The 300 ms pause gives the pointer time to reach the nav button. After it, the
                // popup hides only if neither the button nor the window is hovered.
                await System.Threading.Tasks.Task.Delay(300);

                NavbarViewModel.Instance().bHistoryWinHover = false;
                if (!NavbarViewModel.Instance().bHistoryBtnHover && !NavbarViewModel.Instance().bHistoryWinHover)
                {
                    Hide();
                }
            }
            catch { }
        }

        private void HistoryHoverButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LocalProtocol.LocalRecordItem sPresenterInfo = ((FrameworkElement)sender).Tag as LocalProtocol.LocalRecordItem;
                // A Tag that is not a LocalRecordItem skips navigation, but the popup still hides
                // below.
                if (sPresenterInfo != null)
                {
                    CenterUtility.NavToPlay(new GameLiveInfo()
                    {
                        lUid = sPresenterInfo.lUid,
                        lChannelId = sPresenterInfo.lTid,
                        lSubchannel = sPresenterInfo.lSid,
                        sNick = sPresenterInfo.sPresenter,
                        sGameName = sPresenterInfo.sGameName,
                        sLiveDesc = sPresenterInfo.sLiveDesc,
                        sAvatarUrl = sPresenterInfo.sIconUri,
                    });
                }

                Hide();
            }
            catch { }
        }

        private void HistoryButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CenterUtility.NavToPage(typeof(HistoryPage), "");
            }
            catch { }
        }
    }
}
