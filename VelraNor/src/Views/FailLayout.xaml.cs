/*
 * Handles a grid's clicks by calling the login server. Clicking the image requests a new picture,
 * and the phone button starts the countdown and asks again for the SMS code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelraNor.Views
{
    /// <summary>
    /// FailLayout.xaml 的交互逻辑
    /// </summary>
    public partial class FailLayout : Grid
    {
        public FailLayout()
        {
            InitializeComponent();            
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                LoginServer.Server.PicRefreshRequest();
            }
            catch
            {
            }
        }

        //获取手机短信验证码按钮事件
        private void GetPhoneVerify_Click(object sender, RoutedEventArgs e)
        {
            try
            {
				// The countdown starts before the request is sent, and `?.` skips it when there is
				// no LoginVM.
				LoginServer.Server.LoginVM?.StartCountDown();
				LoginServer.Server.PhoneVerifyCodeRetryRequest();
            }
            catch (System.Exception)
            {
                
            }
        }
    }
}
