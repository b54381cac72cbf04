/*
 * Code-behind for the history page, bound to the shared history view model. One handler deletes a
 * date's records after the user confirms. The other turns a clicked record into live-room info and
 * navigates to play it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldeVio.LocalProtocol;
using GarteNo;
using ZalroVik;


namespace DaldeVio.Audience.SubHistory
{
    public partial class HistoryPage : Page
    {
        public HistoryPage()
        {
            InitializeComponent();
            // Deletion below goes through the same singleton instance, so the page's bindings see
            // the change.
            DataContext = HistoryViewModel.Instance();
        }

        private void Del_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A false result means the user cancelled, so nothing is read or deleted.
                if(!LibMessageBox.Show("确定清除历史记录？",true,"确定","取消"))
                {
                    return;
                }
                // Tag holds the date key; a null Tag throws and is swallowed by the catch.
                string sDate = (sender as FrameworkElement).Tag.ToString();
                if (sDate == null || sDate == "")
                {
                    return;
                }
                HistoryViewModel.Instance().DeleteRecordByDate(sDate);
            }
            catch
            {
                return;
            }
        }

        private void RecordShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A Tag that is not a record yields null, and the click does nothing.
                LocalRecordItem record = (sender as FrameworkElement).Tag as LocalRecordItem;
                if (record != null)
                {
                    // Record fields map across with renamed keys, for example lTid to lChannelId
                    // and lSid to lSubchannel.
                    ZENTERIX.GameLiveInfo gameinfo = new ZENTERIX.GameLiveInfo()
                    {
                        lUid = record.lUid,
                        lChannelId = record.lTid,
                        lSubchannel = record.lSid,
                        sNick = record.sPresenter,
                        sGameName = record.sGameName,
                        sLiveDesc = record.sLiveDesc,
                        sAvatarUrl = record.sIconUri,
                    };

                    CenterUtility.NavToPlay(gameinfo);
                    // Reporting and logging run only if navigation returned without throwing.
                    CenterUtility.Reporter.ClickReport("History/Enter the Live Room");
                    LogUtility.MainLog.Info("Enter Live Room From Histroy Page...");
                }
            }
            catch
            {
                return;
            }
        }
    }
}
