using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using VelraNor;

namespace PresenterModel
{
    /// <summary>
    /// The presenter's QR sign-in, as a page of the window (VelraNor's QRCodeWnd is a window of its
    /// own): the sign-in web page, whose script reports the pointer over the code and the scanned
    /// code; a scan signs in through LoginServer.QrLoginRequest.
    /// </summary>
    public partial class QrCodeLoginPage : UserControl
    {
        private readonly QRJsCallBacjk JsCallBack = new QRJsCallBacjk();

        public event EventHandler<object> EventMouseEnter;
        public event EventHandler<object> EventMouseLeave;

        /// <summary>
        /// The app that scanned the code (extra.client_type of the page's message, e.g. "adr_zs");
        /// empty until a code is scanned here.
        /// </summary>
        public string ClientType { get; private set; } = "";

        /// <summary>
        /// The YY number of the last sign-in, from the sign-in SDK's success event (VelraNor's
        /// LoginServer does not keep it).
        /// </summary>
        public string YYID { get; private set; } = "0";
        private bool _sdkHooked;

        public QrCodeLoginPage()
        {
            InitializeComponent();
            // The page reports "1" when the pointer enters the code and "0" when it leaves.
            JsCallBack.EventMouse += (s, code) =>
            {
                if (code.ToString() == "1") EventMouseEnter?.Invoke(this, code);
                else if (code.ToString() == "0") EventMouseLeave?.Invoke(this, code);
            };
            JsCallBack.EventQrCode += OnQrCode;
            QRWeb.ObjectForScripting = JsCallBack;
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            string url = await LoginServer.Server.GetQrUri();
            if (url.Length != 0)
            {
                QRWeb.Navigate(url);
            }
        }

        public void QcRefresh()
        {
            QRWeb.Refresh();
        }

        /// <summary>
        /// The message is JSON: "login_data" (the token) and "extra", itself JSON with "client_type".
        /// </summary>
        private async void OnQrCode(object sender, object arg)
        {
            try
            {
                JObject json = JObject.Parse(arg.ToString());
                ClientType = JObject.Parse(json.GetValue("extra").ToString()).GetValue("client_type").ToString();
                if (!_sdkHooked && LoginServer.Server.login != null)
                {
                    LoginServer.Server.login.OnLoginSuccess += (type, action, yyid, passport, uid, token, nick, gender, logo) => YYID = yyid;
                    _sdkHooked = true;
                }
                await LoginServer.Server.QrLoginRequest(json.GetValue("login_data").ToString());
            }
            catch
            {
                LoginServer.Server.OnLoginFailed(0, "登录失败，请重新扫描！");
            }
        }
    }
}
