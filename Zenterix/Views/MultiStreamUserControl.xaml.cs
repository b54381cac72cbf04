/*
 * Hosts a popup of lines that lineBtn opens by setting IsOpen; nothing in this code closes it
 * again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// MultiStreamUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MultiStreamUserControl : UserControl
    {
        public MultiStreamUserControl()
        {
            InitializeComponent();
        }

        private void lineBtn_Click(object sender, RoutedEventArgs e)
        {
            this.linePopup.IsOpen = true;
        }
    }
}
