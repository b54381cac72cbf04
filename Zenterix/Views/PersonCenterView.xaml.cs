using System.Windows;
using System.Windows.Controls;
using VelraNor;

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
        /// Puts the login view back to its first mode (no verification step) on every load.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoginServer.Server.LoginVM?.ResetLoginInfo();
        }
    }
}
