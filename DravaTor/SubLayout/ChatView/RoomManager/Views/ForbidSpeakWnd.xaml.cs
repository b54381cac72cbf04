/*
 * Modal mute dialog: the caller supplies the uid, nick and message through Initialize before
 * showing it, and Loaded copies them into the header and body text. The radio buttons set the mute
 * length, and OK sends one mute request through RoomMgrViewModel and reports the result. Any
 * left-button press on the window drags it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MiriTix;
using ZalroVik;
using ZENTERIX;

namespace DravaTor.SubLayout.ChatView.RoomManager.Views
{
    /// <summary>
    /// ForbidSpeakWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ForbidSpeakWnd : Window
    {
        long ForbidUid = 0;
        string ForbidNick = "";
        string SpeakContent = "";
        /// <summary>
        /// Mute length counted at 60 per minute, defaulting to thirty minutes (1800) until a radio
        /// button changes it.
        /// </summary>
        int ForbidTime = 30 * 60;

        public ForbidSpeakWnd()
        {
            InitializeComponent();
        }

        public void Initialize(long uid, string nick,  string speak)
        {
            try
            {
                ForbidUid = uid;
                ForbidNick = nick;                
                SpeakContent = speak;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs after Initialize when the caller shows the window; the body reads as the nick, a
        /// full-width colon, then the message.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //  Header
                FirstNickTB.Text = ForbidNick;
                //  body
                SpeakTB.Text = string.Format("{0}：{1}", ForbidNick, SpeakContent);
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
                // DragMove is called only while the button is still down, since it requires the
                // left button to be pressed.
                if (e.ButtonState == MouseButtonState.Pressed)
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

        private void FobidTimeRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var rb = sender as ImageTextRadio;
                if (rb == null)
                    return;
                // The radio button is matched by control name; for example OneDayRadio gives
                // 1*24*60*60 = 86400, ThreeDayRadio 259200 and SevenDayRadio 604800. An unknown
                // name, or a sender that is not an ImageTextRadio, leaves the current value.
                if (rb.Name == "ThirtMinRadio")
                {
                    ForbidTime = 30 * 60;
                }
                else if (rb.Name == "OneDayRadio")
                {
                    ForbidTime = 1 * 24 * 60 * 60;
                }
                else if (rb.Name == "ThreeDayRadio")
                {
                    ForbidTime = 3 * 24 * 60 * 60;
                }
                else if (rb.Name == "SevenDayRadio")
                {
                    ForbidTime = 7 * 24 * 60 * 60;
                }
            }
            catch (Exception)
            {

            }
        }

        private async void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends the stored uid, message and chosen length with EOnMutedUid and the fixed 1
                // and empty-string arguments. A null response keeps the dialog open after the
                // retry message; any other response closes it first, then shows sMsg with final
                // argument 3 when iRetCode is 0 and 2 otherwise.
                var rsp = await RoomMgrViewModel.Instance().ReqMuteRoomUserAsync(ForbidUid, SpeakContent, ForbidTime, EMutedAction.EOnMutedUid, 1, "");
                if (rsp == null)
                {
                    LibMessageBox.Show("操作失败, 请稍后重试！", false, "确定", "取消", 2);
                    return;
                }
                Close();
                if (rsp.iRetCode == 0)
                {
                    LibMessageBox.Show(rsp.sMsg, false, "确定", "取消", 3);
                    return;
                }
                else
                {
                    LibMessageBox.Show(rsp.sMsg, false, "确定", "取消", 2);
                }
            }
            catch (Exception)
            {

            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception)
            {

            }
        }
    }
}
