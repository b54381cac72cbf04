/*
 * Shows locally saved viewing records from the shared LocalSaveViewModel instance. It refreshes
 * the list when that instance flags a change, and sends a PlayVideoMessage built from a clicked
 * record.
 */
using GalaSoft.MvvmLight.Messaging;
using Zenterix.ViewModel;
using ZENTERIX;
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// HistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryView : UserControl
    {
        public HistoryView()
        {
            InitializeComponent();
            this.DataContext = LocalSaveViewModel.Instance();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Items.Refresh re-reads the bound collection. It runs on each Loaded while bRefreshUi
            // is set, and the flag is not cleared here.
            if (LocalSaveViewModel.Instance().bRefreshUi)//存的数据有更新 刷新下界面
            {
                this.recordItems.Items.Refresh();
            }
        }

        private void LibGameAvatarCtrl_Click(object sender, RoutedEventArgs e)
        {
            var _sender = sender as FrameworkElement;
            if (_sender == null) return;
            var tagData = (_sender.Tag as ZentaRa.Local.RecordItem);
            // Each record field maps onto the message, including the stored avatar and video URIs.
            var msg = new PlayVideoMessage()
            {
                SubSid = tagData.lSid,
                TopSid = tagData.lTid,
                Uid = tagData.lUid,
                Nick = tagData.sNick,
                GameId = tagData.iGameId,
                GameName = tagData.sGameName,
                lAttendeeCount = tagData.lAttendeeCount,
                sAvarUri = tagData.sAvarUri,
                sVideoUri = tagData.sVideoUri,
                sLiveDesc = tagData.sLiveDesc
            };
            Messenger.Default.Send(msg);
        }
    }
}
