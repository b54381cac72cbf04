/*
 * Creates a fresh ChatAndVipViewModel for each layout and sets it as the DataContext for its
 * bindings.
 */
using System.Windows.Controls;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// ChatAndVipLayout.xaml 的交互逻辑
    /// </summary>
    public partial class ChatAndVipLayout : Grid
    {
        ChatAndVipViewModel vm = null;
        public ChatAndVipLayout()
        {
            InitializeComponent();

            vm = new ChatAndVipViewModel();
            this.DataContext = vm;
        }
    }
}
