/*
 * Wires this user control's XAML to the view model returned by PresenterViewModel.Instance().
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// PresenterView.xaml 的交互逻辑
    /// </summary>
    public partial class PresenterView : UserControl
    {
        PresenterModel.PresenterViewModel vm = PresenterModel.PresenterViewModel.Instance();
        public PresenterView()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against vm from here on.
            this.DataContext = vm;
        }
    }
}
