/*
 * Runs the sign-in panel. Password sign-in, by button or by the Enter key, goes to the shared
 * login view model. The WeiXin, QQ and Sina buttons close any hosting LoginWindow, show a modal
 * ThirdLoginWindow owned by the main window, and pass the code it returns to the matching
 * LoginServer request. The QR button opens QRCodeWnd, which then handles its own sign-in. Most
 * handlers report the click through the Reporter singleton, and every handler catches and discards
 * its own exceptions.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using Microsoft.Win32;
using ZalroVik;
using MelreTia;
using VelraNor.ViewModel;

namespace VelraNor.Views
{
    /// <summary>
    /// LoginLayout.xaml 的交互逻辑
    /// </summary>
    public partial class LoginLayout : Grid
    {
        /// <summary>
        /// Taken from LoginServer.Server.LoginVM, the same object LoginWindow uses as its
        /// DataContext, so this panel and that window drive one view model instance.
        /// </summary>
        LoginViewModel vm = null;

        /// <summary>
        /// Holds the most recent dialog of each kind; each click replaces the reference with a
        /// newly created window.
        /// </summary>
        ThirdLoginWindow ThirdLoginWnd = null;
        QRCodeWnd QRCodeLoginWnd = null;

        public LoginLayout()
        {
            InitializeComponent();

            vm = LoginServer.Server.LoginVM;
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The null-conditional call does nothing if no view model was available at
                // construction; the click report below runs only if LoginRequest does not throw.
                vm?.LoginRequest();

                MelreTia.Reporter.Instance().ClickReport("Sign in/Sign in");
            }
            catch
            {

            }
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "https://account-portal.example/p/reg/mobile.do";
                p.Start();

                MelreTia.Reporter.Instance().ClickReport("Sign in/register");
            }
            catch
            {

            }
        }

        #region 第三方账号登陆

        /// <summary>
        /// 微信登录响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void WeiXinLoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Sign in/wechat");

                // The login window is closed before the modal third-party window opens; a window
                // that embeds this layout stays. The new window is owned by the main window, not
                // by the one just closed.
                (Window.GetWindow(this) as LoginWindow)?.Close();
                ThirdLoginWnd = new ThirdLoginWindow();
                ThirdLoginWnd.Owner = Application.Current.MainWindow;
                ThirdLoginWnd.InitLoginInfo(ThirdLoginWindow.ThirdLoginMode.LoginMode_Weixin);
                ThirdLoginWnd.ShowDialog();
                string code = ThirdLoginWnd.ThirdLoginCode;
                // ShowDialog has returned, so the dialog is already closed; an empty code means it
                // ended without one, and no request is sent. A null code throws here and the catch
                // discards it.
                if(code.Length == 0)
                {
                    return;
                }

                // Awaited inside the try, so a failing request is caught here instead of escaping
                // the async void handler.
                await LoginServer.Server.WeiXinLoginRequest(code.ToString());
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// QQ登录响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void QQLoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Sign in/QQ");

                // The IE check runs before the login window is closed, so a failed check leaves
                // that window open and shows only the message box.
                if (!IsIEAdpateToQQLogin())
                {
                    return;
                }

                (Window.GetWindow(this) as LoginWindow)?.Close();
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 新浪微博登录响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SinaLoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Sign in/weibo");

                (Window.GetWindow(this) as LoginWindow)?.Close();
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 二维码登录响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QRCodeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Sign in/Qr code");

                (Window.GetWindow(this) as LoginWindow)?.Close();
                // Unlike the other third-party buttons, nothing is read back after ShowDialog;
                // QRCodeWnd sends its own request and closes itself on login success.
                QRCodeLoginWnd = new QRCodeWnd();
                QRCodeLoginWnd.Owner = Application.Current.MainWindow;
                QRCodeLoginWnd.ShowDialog();
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter counts only while the login button is visible, so hiding the button also
                // turns off keyboard sign-in.
                if ((e.Key == Key.Return) && (this.LoginBtn.Visibility == Visibility.Visible))
                {
                    // Focusing the button takes focus away from the input being typed in before
                    // LoginRequest runs, as a mouse click on the button would.
                    this.LoginBtn.Focus();

                    vm?.LoginRequest();

                    MelreTia.Reporter.Instance().ClickReport("Sign in/Sign in");
                }
            }
            catch (Exception ex)
            {

            }
         }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Passes the hyperlink's absolute URI to Process.Start so it opens outside the
                // app.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the Version value under the Internet Explorer key in HKLM. It returns false, after
        /// showing a message box, when the key or value is missing, the value has no dot, or the
        /// major part is below 9. Example: "8.0" gives dot index 1 and major 8, so it fails; "10.0"
        /// gives 10 and passes. Any exception, such as from a non-numeric major part, is discarded
        /// and the method returns true.
        /// </summary>
        private bool IsIEAdpateToQQLogin()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Internet Explorer");
                if (rk == null)
                {
                    ZalroVik.LibMessageBox.Show("未能检测到IE浏览器内核版本，请确保本机安装了IE9.0或以上版本！");
                    return false;
                }
                string strIEVersion = rk.GetValue("Version")?.ToString();
                if (strIEVersion == null || strIEVersion.Length == 0)
                {
                    ZalroVik.LibMessageBox.Show("未能检测到IE浏览器内核版本，请确保本机安装了IE9.0或以上版本！");
                    return false;
                }
                int nIndexLag = strIEVersion.IndexOf(".");
                if (nIndexLag == -1)
                {
                    ZalroVik.LibMessageBox.Show("检测IE浏览器内核版本出错！");
                    return false;
                }
                int nMajorVersion = Convert.ToInt32(strIEVersion.Substring(0, nIndexLag));
                if (nMajorVersion < 9)
                {
                    ZalroVik.LibMessageBox.Show(string.Format("当前IE版本为[{0}],请更新到IE9.0或以上版本！", strIEVersion));
                    return false;
                }
            }
            catch (Exception ex)
            {

            }

            return true;
        }

        private void AutoLoginCheck_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is a bool?, and the cast throws on null, which only a three-state box
                // can produce; the catch discards that. Only checking the box is reported, not
                // unchecking it.
                if ((bool)AutoLoginCheck.IsChecked)
                {
                    MelreTia.Reporter.Instance().ClickReport("Sign in/automatic logon");
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
