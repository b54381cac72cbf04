/*
 * Shows a QR sign-in web page in the QRWeb browser and reacts to what its script reports. On load
 * it fetches the page address from LoginServer, navigates to it, subscribes to login success and
 * failure, and starts a 60-second timer; each tick or login failure reloads the page. Script calls
 * reach JsCallBack: a scan result is parsed and sent as a QR login request, while the messages "1"
 * and "0" start and cancel an 800 ms timer that shows a side QRLoginAnimaWnd. Login success closes
 * the window, and Closed removes both server subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using MelreTia;

namespace VelraNor.Views
{
    /// <summary>
    /// QRCodeWnd.xaml 的交互逻辑
    /// </summary>
    public partial class QRCodeWnd : Window
    {
        /// <summary>
        /// Exposed to the page's script through ObjectForScripting; its two events carry the page's
        /// calls back into this window.
        /// </summary>
        QRJsCallBacjk JsCallBack = new QRJsCallBacjk();
        DispatcherTimer webRefreshTimer = null;						// 定时刷新 Timer
        /// <summary>
        /// Holds the last state the page sent: true after "1", false after "0". OnLoginAnimTimeOut
        /// checks it before showing the side window.
        /// </summary>
        bool LoginMouseEnter = false;
        DispatcherTimer LoginAnimaTimer = null;
        /// <summary>
        /// At most one side window exists at a time; null means none is shown, and a "0" message
        /// closes it and resets this field to null.
        /// </summary>
        QRLoginAnimaWnd LoginAnimaWindow = null;

        public QRCodeWnd()
        {
            InitializeComponent();

            JsCallBack.EventQrCode += OnQrCodeJsAsync;
            JsCallBack.EventMouse += OnQrMouseEventJsCallBack;
            this.QRWeb.ObjectForScripting = JsCallBack;	 // 这一行是向网页提供 JS 访问本程序的用户对象

            webRefreshTimer = new DispatcherTimer();
            webRefreshTimer.Interval = TimeSpan.FromSeconds(60);
            webRefreshTimer.Tick += new EventHandler(WebRefreshTimer_Tick);

            LoginAnimaTimer = new DispatcherTimer();
            LoginAnimaTimer.Interval = TimeSpan.FromMilliseconds(800);
            LoginAnimaTimer.Tick += OnLoginAnimTimeOut;
            // The server subscriptions are added in Window_Loaded but removed here, on Closed, so
            // the server stops calling a closed window.
            Closed += (s, a) => { LoginServer.Server.EventLoginSuccess -= OnEventLoginSuccess; LoginServer.Server.EventLoginFailed -= Server_EventLoginFailed; };
        }

        void WebRefreshTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                QcRefresh();
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                if (e.ButtonState == MouseButtonState.Pressed)
                    this.DragMove();
            }
            catch (Exception ex)
            {

            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string bUrl = await LoginServer.Server.GetQrUri();
                // An empty address skips navigation, but the subscriptions and timer below still
                // start; if GetQrUri throws, all of them are skipped.
                if (bUrl.Length != 0)
                {
                    QRWeb.Navigate(bUrl);
                }

                LoginServer.Server.EventLoginSuccess += OnEventLoginSuccess;
                LoginServer.Server.EventLoginFailed += Server_EventLoginFailed;

                // Started only if it is not already running; Window_Unloaded stops it.
                if ((webRefreshTimer != null) && (!webRefreshTimer.IsEnabled))
                {
                    webRefreshTimer.Start();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((webRefreshTimer != null) && (webRefreshTimer.IsEnabled))
                {
                    webRefreshTimer.Stop();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void Server_EventLoginFailed(object sender, object e)
        {
            try
            {
                // A failed login reloads the page so that a new scan can be made.
                QcRefresh();
            }
            catch (Exception ex)
            {

            }
        }

        void OnEventLoginSuccess(object sender, object e)
        {
            try
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.Close();
                });
            }
            catch
            {

            }
        }

        public void QcRefresh()
        {
            try
            {
                QRWeb.Refresh();
            }
            catch
            {
                ;
            }
        }

        private async void OnQrCodeJsAsync(object sender, object arg)
        {
            try
            {
                // The argument is JSON text, for example an object whose login_data is "abc" and
                // whose extra is a string holding another JSON object with client_type; that
                // example yields the token "abc". A missing key makes GetValue return null, so
                // ToString throws, and the catch turns this into the same failure report.
                Newtonsoft.Json.Linq.JObject jsonObject = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(arg.ToString());
                string strToken = jsonObject.GetValue("login_data").ToString();
                if (strToken.Length == 0)
                {
                    LoginServer.Server.OnLoginFailed(0, "登录失败，请重新扫描！");
                    return;
                }

                string strExtra = jsonObject.GetValue("extra").ToString();
                if(strExtra.Length == 0)
                {
                    LoginServer.Server.OnLoginFailed(0, "登录失败，请重新扫描！");
                    return;
                }

                // The extra text must parse into an object that has client_type before the token
                // is sent; otherwise the catch reports a failure.
                Newtonsoft.Json.Linq.JObject json = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(strExtra);
                string strClient = json.GetValue("client_type").ToString();

                await LoginServer.Server.QrLoginRequest(strToken);
            }
            catch (Exception ex)
            {
                LoginServer.Server.OnLoginFailed(0, "登录失败，请重新扫描！");
            }
        }

        private void OnQrMouseEventJsCallBack(object sender, object arg)
        {
            try
            {
                string strResult = arg.ToString();
                // Only "0" and "1" are acted on; any other text is ignored.
                if (strResult == "0")
                {
                    LoginMouseEnter = false;
                    // Cancelling the pending timer stops a short hover from opening the side
                    // window.
                    if (LoginAnimaTimer.IsEnabled)
                    {
                        LoginAnimaTimer.Stop();
                    }

                    if (LoginAnimaWindow != null)
                    {
                        LoginAnimaWindow.Close();
                        LoginAnimaWindow = null;
                    }
                }
                else if(strResult == "1")
                {
                    LoginMouseEnter = true;
                    if(!LoginAnimaTimer.IsEnabled)
                    {
                        LoginAnimaTimer.Start();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void OnLoginAnimTimeOut(object sender, EventArgs e)
        {
            try
            {
                // Stopping the timer first makes it fire once per start.
                LoginAnimaTimer.Stop();
                // The side window opens only if the last message was still "1" and none is open,
                // so a "0" within 800 ms prevents it.
                if(LoginMouseEnter && LoginAnimaWindow == null)
                {
                    LoginAnimaWindow = new QRLoginAnimaWnd();
                    // Owned by this window and aligned with its top; StartMovie sets the
                    // horizontal position.
                    LoginAnimaWindow.Owner = this;
                    LoginAnimaWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    LoginAnimaWindow.Top = this.Top;
                    LoginAnimaWindow.StartMovie(this.Left, this.Width);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Close();
                // Closes the QR window and reopens the password sign-in window over the main
                // window.
                LoginServer.Server.ShowLogin(Application.Current.MainWindow);
            }
            catch (Exception ex)
            {

            }
        }

        private void AssistantLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens a download page and reports the click; the game label below does the same
                // for a different section of the page.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.download-portal.example/download/#players_phone"));

                MelreTia.Reporter.Instance().ClickReport("Sign in/Qr code/Zenterix assistant");
            }
            catch (Exception ex)
            {

            }
        }

        private void GameLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.download-portal.example/download/#players_game"));

                MelreTia.Reporter.Instance().ClickReport("Sign in/Qr code/Zenterix Mobile Games");
            }
            catch (Exception ex)
            {

            }
        }

    }
}
