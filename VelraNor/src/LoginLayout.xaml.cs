/*
 * Code-behind for the login panel, which passes input to the login view model taken from
 * LoginServer.Server. Password edits are copied into vm.sPassword and account edits clear them,
 * and both the login button and Enter call LoginRequest. Each third-party button closes the
 * hosting window, shows ThirdLoginWindow modally and sends any returned code to the matching
 * LoginServer request. Every handler swallows its exceptions.
 */
using VelraNor.Control;
using VelraNor.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelraNor
{
    public partial class LoginLayout : Grid
    {
        /// <summary>
        /// Holds the most recent third-party login dialog; each third-party button click replaces
        /// it with a new instance.
        /// </summary>
        ThirdLoginWindow ThirdLoginWnd;
        LoginViewModel vm;
        public LoginLayout()
        {
            InitializeComponent();
            // Read once at construction from the same LoginServer.Server.LoginVM property that
            // LoginWindow uses as its DataContext.
            vm = LoginServer.Server.LoginVM;
        }
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vm?.LoginRequest();
            }
            catch
            {

            }

        }
        private void Register_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the registration page by handing its address to Process.Start; any failure
                // to launch is ignored.
                Process p = new Process();
                p.StartInfo.FileName = "https://aq.yy.com/p/reg/mobile.do";
                p.Start();
            }
            catch
            {

            }
        }
        private void FindPassword_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // Uses the same launch pattern as registration, for the password recovery page.
                Process p = new Process();
                p.StartInfo.FileName = "https://aq.yy.com/p/pwd/fgt/index.do";
                p.Start();
            }
            catch
            {

            }
        }

        private void txPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // PasswordBox.Password cannot be data-bound in WPF, so each change is copied into
                // the view model by hand.
                vm.sPassword = this.txPassword.Password;
            }
            catch
            {

            }
        }

        private async void WeiXinLoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The hosting window closes first, and the dialog is owned by the application main
                // window instead.
                Window window = Window.GetWindow(this);
                window.Close();
                ThirdLoginWnd = new ThirdLoginWindow();
                ThirdLoginWnd.Owner = Application.Current.MainWindow;
                ThirdLoginWnd.InitLoginInfo(ThirdLoginWindow.ThirdLoginMode.LoginMode_Weixin);
                // Blocks until ThirdLoginWindow closes, either from its page callback, which sets
                // the code, or from its close button, which leaves the code empty.
                ThirdLoginWnd.ShowDialog();
                string code = ThirdLoginWnd.ThirdLoginCode;
                // A zero length means the dialog closed without the page's callback, so no request
                // is sent.
                if(code.Length == 0)
                {
                    return;
                }
                await LoginServer.Server.WeiXinLoginRequest(code.ToString());
            }
            catch (Exception)
            {
            }
        }

        private async void QQLoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = Window.GetWindow(this);
                window.Close();

                ThirdLoginWnd = new ThirdLoginWindow();
                ThirdLoginWnd.Owner = Application.Current.MainWindow;
                ThirdLoginWnd.InitLoginInfo(ThirdLoginWindow.ThirdLoginMode.LoginMode_QQ);
                ThirdLoginWnd.ShowDialog();
                string code = ThirdLoginWnd.ThirdLoginCode;
                if (code.Length == 0)
                {
                    return;
                }
                await LoginServer.Server.QQLoginRequest(code.ToString());
            }
            catch (Exception)
            {
            }
        }


        private async void SinaLoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = Window.GetWindow(this);
                window.Close();
                ThirdLoginWnd = new ThirdLoginWindow();
                ThirdLoginWnd.Owner = Application.Current.MainWindow;
                ThirdLoginWnd.InitLoginInfo(ThirdLoginWindow.ThirdLoginMode.LoginMode_Sina);
                ThirdLoginWnd.ShowDialog();
                string code = ThirdLoginWnd.ThirdLoginCode;
                if (code.Length == 0)
                {
                    return;
                }
                await LoginServer.Server.SinaLoginRequest(code.ToString());
            }
            catch (Exception)
            {
            }
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    // Enter only submits while the login button is visible, which matches what a
                    // click could do.
                    if (this.LoginBtn.Visibility == Visibility.Visible)
                    {
                        vm?.LoginRequest();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void UserAccountTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                //密码框清空
                txPassword.Password = "";
                // Editing the account discards any password entered for the previous one, both in
                // the box and in the view model.
                vm.sPassword = "";
            }
            catch (Exception)
            {
            }
        }
    }
}
