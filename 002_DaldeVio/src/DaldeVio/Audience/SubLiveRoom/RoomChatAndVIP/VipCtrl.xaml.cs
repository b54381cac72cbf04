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
        /// Header text and fan list come from the XAML layout; this constructor only loads it, with
        /// no data wiring.
        /// </summary>
        public VipCtrl()
        {
            InitializeComponent();
        }
    }
}
