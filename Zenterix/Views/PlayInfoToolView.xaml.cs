/*
 * Loads its XAML layout and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// PlayInfoToolView.xaml 的交互逻辑
    /// </summary>
    public partial class PlayInfoToolView : UserControl
    {
        public PlayInfoToolView()
        {
            InitializeComponent();
        }
    }
}
