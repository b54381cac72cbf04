/*
 * Popup listing recent viewing history, bound to the shared NavbarViewModel instance. It works
 * with the history nav button through two flags on that view model: the popup sets
 * bHistoryWinHover, the button sets bHistoryBtnHover, and whichever side the pointer leaves waits
 * 300 ms before checking both, so the pointer can move from the button onto the popup without it
 * closing. Clicking an entry opens playback for it; the other button opens the full history page.
 * Each event handler swallows any exception.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeVio.NavigationBar
{
    /// <summary>
    /// HistoryPopup.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryPopup
    {
        #region Public Methods

        public HistoryPopup()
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
                NavbarViewModel.Instance().bHistoryWinHover = true;
            }
            catch { }
        }

        private async void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                await Task.Delay(300);
                NavbarViewModel.Instance().bHistoryWinHover = false;
                // Hides only when, after the 300 ms wait, neither the popup nor the button reports
                // the pointer over it.
                if (NavbarViewModel.Instance().bHistoryBtnHover == false && NavbarViewModel.Instance().bHistoryWinHover == false)
                {
                    Hide();
                }
            }
            catch { }
        }

        #endregion

        private void HistoryHoverButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each entry's Tag carries its LocalRecordItem; lTid and lSid map to the channel
                // and subchannel fields of the play request. The popup hides even when the Tag
                // holds no record.
                var record = ((FrameworkElement)sender).Tag as DaldeVio.LocalProtocol.LocalRecordItem;
                if (record != null)
                {
                    CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo()
                    {
                        lUid = record.lUid,
                        lChannelId = record.lTid,
                        lSubchannel = record.lSid,
                        sNick = record.sPresenter,
                        sGameName = record.sGameName,
                        sLiveDesc = record.sLiveDesc,
                        sAvatarUrl = record.sIconUri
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
                CenterUtility.NavToPage(typeof(DaldeVio.Audience.SubHistory.HistoryPage), "");
            }
            catch { }
        }
    }
}
