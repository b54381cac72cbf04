/*
 * Hosts the recharge web page in a draggable window. On load it picks the gold or non-gold payment
 * address, passes it through the login server for the final address, then navigates and logs it.
 * Initialize must run before loading to choose the non-gold page.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GarteNo;

namespace DradaNo.Views
{
    /// <summary>
    /// RechargeWnd.xaml 的交互逻辑
    /// </summary>
    public partial class RechargeWnd
    {

        RechargeJsCallBack JsCallBack = new RechargeJsCallBack();
        /// <summary>
        /// Defaults to gold, so a window shown without calling Initialize opens the type=1 page.
        /// </summary>
        private bool IsGoldRecharge = true;
        public RechargeWnd()
        {
            InitializeComponent();
            // The WebBrowser needs a COM-visible object here so the page can call it through
            // window.external.
            RechargeWeb.ObjectForScripting = JsCallBack;
        }

        public void Initialize(bool IsGold)
        {
            try
            {
                IsGoldRecharge = IsGold;
            }
            catch (Exception)
            {
            }
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // DragMove throws unless the left button is down, hence the check.
                if (e.ButtonState==MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
            catch (Exception)
            {
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = GetRechargeUrl();
                // An empty string means building the URL failed, so navigation is skipped but the
                // URL is still logged.
                if (url.Length > 0)
                {
                    RechargeWeb.Navigate(new Uri(url));
                }
                LogUtility.MainLog.Info("Recharge Url = {0}", url);
            }
            catch (Exception)
            {
            }
        }
        private string GetRechargeUrl()
        {
            try
            {
                string url = "https://pay.portal.example/pay/?type=1&isNewPC=1";
                if (!IsGoldRecharge)
                {
                    url = "https://pay.portal.example/pay/?type=2&isNewPC=1";
                }
                return VelraNor.LoginServer.Server.GetWebTokenUrl(url);
            }
            catch (Exception)
            {
            }
            // Reached only when building the URL throws.
            return "";
        }
    }
}
