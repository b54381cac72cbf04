/*
 * A panel that stays hidden until asked for. It shows itself when the messenger delivers the
 * string "ShowMobileBindWnd" under the SendMessageRsp token. Its close button collapses it again,
 * and its bind button opens a web page built from a fixed address.
 */
using GalaSoft.MvvmLight.Messaging;
using ZENTERIX;
using MiriTix;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.MobileBind
{
    /// <summary>
    /// MobileBindWnd.xaml 的交互逻辑
    /// </summary>
    public partial class MobileBindWnd : UserControl
    {
        public MobileBindWnd()
        {
            this.InitializeComponent();
            // The recipient is this control and the token is typeof(SendMessageRsp), so only
            // string messages sent with that same token arrive here; any other string content is
            // ignored.
            Messenger.Default.Register<string>(this, typeof(SendMessageRsp), (cmd) =>
            {
                try
                {
                    if (cmd == "ShowMobileBindWnd")
                    {
                        this.Visibility = Visibility.Visible;
                    }
                }
                catch
                {
                }
            });
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
        }

        private void BindBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The fixed address is handed to GetWebTokenUrl, and whatever string comes back is
                // what gets opened.
                string url = VelraNor.LoginServer.Server.GetWebTokenUrl("https://aq.yy.com/index.do?cbk=/mb/mob/index.do");
                // An empty result means there is no link to open, so nothing is launched.
                if (url.Length > 0)
                {
                    Process.Start(new ProcessStartInfo(url));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
