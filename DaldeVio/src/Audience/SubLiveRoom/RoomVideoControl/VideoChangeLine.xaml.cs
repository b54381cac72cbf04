/*
 * WPF grid that binds its XAML to the shared live-room view model and forwards both button clicks
 * as the same ChangeLine message.
 */
using ZenterixModuleBase;
using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.Audience.SubLiveRoom.RoomVideoControl
{
    /// <summary>
    /// VideoChangeLine.xaml 的交互逻辑
    /// </summary> 
    public partial class VideoChangeLine : Grid
    {
        public VideoChangeLine()
        {
            InitializeComponent();
            // Every instance binds to one shared view model rather than a copy of its own.
            this.DataContext = LiveRoomViewModel.Instance();
        }

        private void changeLineBtn_Click(object sender, RoutedEventArgs e)
        {
            CenterUtility.MsgTo(ZenterixLiveEventType.ChangeLine, -1, 0, 0, 0);
        }

        private void changeRateBtn_Click(object sender, RoutedEventArgs e)
        {
            // This sends exactly the same event and arguments as the change-line button.
            CenterUtility.MsgTo(ZenterixLiveEventType.ChangeLine, -1, 0, 0, 0);
        }
    }
}
