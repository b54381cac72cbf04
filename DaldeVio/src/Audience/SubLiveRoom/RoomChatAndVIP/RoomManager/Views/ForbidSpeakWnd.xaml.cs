/*
 * A dialog that mutes one speaker for a chosen length of time. Initialize stores the target before
 * the window loads, and Window_Loaded copies those values into the text blocks. The radio buttons
 * set the duration in seconds. The OK button sends the mute request and then reports the server's
 * message.
 */
using System;
using DravaTor.SubLayout.ChatView.RoomManager;
using System.Windows;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.RoomManager.Views
{
    /// <summary>
    /// ForbidSpeakWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ForbidSpeakWnd : Window
    {
        private long ForbidUid = 0;
        private string ForbidNick = "";
        private string SpeakContent = "";
        /// <summary>
        /// Duration in seconds; it starts at 1800 (30 minutes), matching the first radio option, so
        /// OK works even if no radio fires.
        /// </summary>
        private int ForbidTime = 30 * 60;

        public ForbidSpeakWnd()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Must run before the window loads, since Window_Loaded reads these fields only once.
        /// </summary>
        public void Initialize(long uid, string nick, string speak)
        {
            try
            {
                this.ForbidUid = uid;
                this.ForbidNick = nick;
                this.SpeakContent = speak;
            }
            catch (Exception)
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.FirstNickTB.Text = this.ForbidNick;
                this.SpeakTB.Text = string.Format("{0}：{1}", this.ForbidNick, this.SpeakContent);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);

                // DragMove is only valid while the left button is down, so the button state is
                // checked first.
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                {
                    this.DragMove();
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
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps a radio's Name to seconds, for example "ThreeDayRadio" gives 60*60*24*3 = 259200.
        /// An unknown name or a non-ImageTextRadio sender leaves the previous value in place.
        /// </summary>
        private void FobidTimeRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var rdo = sender as MiriTix.ImageTextRadio;
                if (rdo == null)
                {
                    return;
                }

                if (rdo.Name == "ThirtMinRadio")
                {
                    this.ForbidTime = 30 * 60;
                }
                else if (rdo.Name == "OneDayRadio")
                {
                    this.ForbidTime = 60 * 60 * 24;
                }
                else if (rdo.Name == "ThreeDayRadio")
                {
                    this.ForbidTime = 60 * 60 * 24 * 3;
                }
                else if (rdo.Name == "SevenDayRadio")
                {
                    this.ForbidTime = 60 * 60 * 24 * 7;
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
                // The message text is sent along with the uid, the duration and the MUTED_ADD
                // action.
                var rsp = await RoomMgrViewModel.Instance().ReqMuteRoomUserAsync(ForbidUid, this.SpeakContent, ForbidTime, ZENTERIX.EMutedAction.MUTED_ADD, 1, "");
                // On a null response the window stays open, so the user can press OK again.
                if (rsp == null)
                {
                    ZalroVik.LibMessageBox.Show(@"操作失败, 请稍后重试！", false, "确定", "取消", 2);
                    return;
                }

                // Any non-null response closes the dialog before the result box appears, whether
                // the request succeeded or failed.
                this.Close();

                if (rsp.iRetCode == 0)
                {
                    ZalroVik.LibMessageBox.Show(rsp.sMsg, false, "确定", "取消", 3);
                    return;
                }
                ZalroVik.LibMessageBox.Show(rsp.sMsg, false, "确定", "取消", 2);
            }
            catch (Exception)
            {
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
