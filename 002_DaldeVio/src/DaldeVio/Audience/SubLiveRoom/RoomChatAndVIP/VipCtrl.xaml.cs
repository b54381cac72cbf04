using System.Windows;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MiriTix;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// VipCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class VipCtrl : Grid
    {
        /// <summary>
        /// Header text and fan list come from the XAML layout, on the panel's own view model: the
        /// week's contributors and the fan support groups.
        /// </summary>
        public VipCtrl()
        {
            InitializeComponent();
            DataContext = new RoomVip.VipViewModel();
        }
    }
}
