/*
 * Code-behind for a page whose view model comes from its DataContext; the one handler with a body
 * toggles SplitePiece.
 */
using Zenterix.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Zenterix
{
    /// <summary>
    /// HomePage.xaml 的交互逻辑
    /// </summary>
    public partial class HomePage : Page
    {
        public HomePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts DataContext on every read, so it throws when the context holds any other type.
        /// </summary>
        public MainViewModel Vm
        {
            get { return ((MainViewModel)this.DataContext); }
        }

        private void ImageButtom_Click(object sender, RoutedEventArgs e)
        {

        }

        private void LibImageButton_Click(object sender, RoutedEventArgs e)
        {
            // Any value other than 52 becomes 52, so the value flips 52 to 160 and back.
            Vm.SplitePiece = Vm.SplitePiece == 52 ? 160 : 52;
        }

        private void GuidPanel_LostFocus(object sender, RoutedEventArgs e)
        {

        }
    }
}
