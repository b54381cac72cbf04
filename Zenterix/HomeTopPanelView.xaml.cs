/*
 * Code-behind for the home top panel: releasing the mouse on the search element broadcasts a
 * ShowViewMessage over the default messenger, so whichever recipient handles that message shows
 * SearchView.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenterix
{
    /// <summary>
    /// HomeTopPanelView.xaml 的交互逻辑
    /// </summary>
    public partial class HomeTopPanelView : UserControl
    {
        public HomeTopPanelView()
        {
            InitializeComponent();
        }

        private void Search_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowViewMessage msg = new ShowViewMessage();
            // The view is passed as a type, not an instance.
            msg.viewType = typeof(Zenterix.Views.SearchView);
            Messenger.Default.Send(msg);
        }
    }

}
