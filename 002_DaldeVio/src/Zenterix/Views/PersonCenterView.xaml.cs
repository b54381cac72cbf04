using System.Windows;
using System.Windows.Controls;
using WpfLoginModel;

namespace Zenterix.Views
{
    /// <summary>
    /// PersonCenterView.xaml 的交互逻辑
    /// </summary>
    public partial class PersonCenterView : UserControl
    {
        public PersonCenterView()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Sets the personal-centre UI mode to 0 on every load.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoginServer.Instance().UiVM.UiPersonUIMode = 0;
        }
    }
}
