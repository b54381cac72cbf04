/*
 * Login_Click opens the login dialog via LoginServer.Server.ShowLogin, passing the window that
 * hosts this grid, and ignores any exception it throws.
 */
using VelraNor;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravaTor.SubLayout
{
    /// <summary>
    /// LoginLayout.xaml 的交互逻辑
    /// </summary>
    public partial class LoginLayout : System.Windows.Controls.Grid
    {
        public LoginLayout()
        {
            InitializeComponent();
        }

        private void Login_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                LoginServer.Server.ShowLogin(Window.GetWindow(this));
            }
            catch { }
        }
    }
}
