using System;
using System.Windows;

namespace DravaTor.SubLayout.ChatView.RoomManager.Views
{
    /// <summary>
    /// Confirms putting a chat user on the room's blacklist (BLACKLIST_ADD) or banning the user's IP
    /// (BLOCK_ADD), as ChatMenuPopup asks; the request is the room manager's muteRoomUser.
    /// </summary>
    public partial class AddToBlackListWnd : Window
    {
        private long BlackUid = 0;
        private string BlackNick = "";
        private string SpeakContent = "";
        private ZENTERIX.EMutedAction Action = ZENTERIX.EMutedAction.BLACKLIST_ADD;

        public AddToBlackListWnd()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Must be called before ShowDialog, because Window_Loaded shows these values.
        /// </summary>
        public void Initialize(long uid, string nick, string speak, ZENTERIX.EMutedAction action)
        {
            this.BlackUid = uid;
            this.BlackNick = nick;
            this.SpeakContent = speak;
            this.Action = action;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TitleTB.Text = (Action == ZENTERIX.EMutedAction.BLOCK_ADD ? "封禁IP：" : "加入黑名单：") + this.BlackNick;
                this.SpeakTB.Text = string.Format("{0}：{1}", this.BlackNick, this.SpeakContent);
            }
            catch (Exception)
            {
            }
        }

        private async void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // No duration: a blacklist entry or an IP ban lasts until a manager lifts it.
                var rsp = await RoomMgrViewModel.Instance().ReqMuteRoomUserAsync(BlackUid, this.SpeakContent, 0, Action, 1, "");
                if (rsp == null)
                {
                    ZalroVik.LibMessageBox.Show(@"操作失败, 请稍后重试！", false, "确定", "取消", 2);
                    return;
                }
                this.Close();
                ZalroVik.LibMessageBox.Show(rsp.sMsg, false, "确定", "取消", rsp.iRetCode == 0 ? 3 : 2);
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
