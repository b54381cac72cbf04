/*
 * Bottom toolbar of the play view. Mouse presses on its grid stop here, and its text button sends
 * a PlayVideoMessage whose SubSid and TopSid are both zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ZenterixLib;

namespace Zenterix.Views
{
    /// <summary>
    /// PlayBtmToolView.xaml 的交互逻辑
    /// </summary>
    public partial class PlayBtmToolView : UserControl
    {
        public PlayBtmToolView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        //屏蔽后面窗口触发的事件
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled ends its bubbling route at this grid.
            e.Handled = true;
        }

        private void LibTextButton_Click(object sender, RoutedEventArgs e)
        {
            PlayVideoMessage vm = new PlayVideoMessage();
            vm.SubSid = 0;
            vm.TopSid = 0;

            Messenger.Default.Send(vm);
        }
  
    }
}
