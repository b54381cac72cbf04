/*
 * Context menu shown for a chat speaker: Initialize stores the speaker's uid, YY number, nick and
 * message and decides which items are visible, and each item handler acts on those stored values.
 * The add and remove room-manager items call RoomMgrViewModel after a confirm box, while the mute,
 * blacklist and IP-ban items open modal windows owned by the main window and pass the same values
 * on. Initialize must run before the popup opens, because every handler reads the fields it sets.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ZENTERIX;
using ZenterixModuleBase;
using MelreTia;
using ZalroVik;
using static VelraNor.LoginServer;

//  A01-11 发言管理
using System.Windows.Controls.Primitives;

namespace DravaTor.SubLayout.ChatView.RoomManager.Views
{
    /// <summary>
    /// ChatMenuPopup.xaml 的交互逻辑
    /// </summary>
    public partial class ChatMenuPopup : Popup
    {
        /// <summary>
        /// Speaker data captured by Initialize; the defaults of 0 and an empty string remain if it
        /// was never called.
        /// </summary>
        long AuditorUid = 0;
        string AuditorNick = "";
        long AuditorYY = 0;
        string AuditorSpeak = "";

        public ChatMenuPopup()
        {
            InitializeComponent();
        }

        public void Initialize(long uid, long yy, string nick, string speak)
        {
            try
            {
                AuditorUid = uid;
                AuditorYY = yy;
                AuditorNick = nick;
                AuditorSpeak = speak;
                // The manager items appear only when the logged-in Server uid equals the anchor
                // view model's uid. In that case exactly one of add or remove shows, chosen by
                // whether the speaker is already in the auditor list, and the height is 95; for
                // anyone else neither shows and the height is 65.
                if (Server.lUid == AnchorViewModel.Instance().UserId.lUid)
                {
                    if (RoomMgrViewModel.Instance().IsUserInAuditorList(AuditorUid))
                    {
                        AddLBItem.Visibility = Visibility.Collapsed;
                        RemoveLBItem.Visibility = Visibility.Visible;
                        //  A01-11 发言管理
                        IPLBItem.Visibility = Visibility.Collapsed;
                        MenuLB.Height = 95;
                    }
                    else
                    {
                        AddLBItem.Visibility = Visibility.Visible;
                        RemoveLBItem.Visibility = Visibility.Collapsed;
                        //  A01-11 发言管理
                        IPLBItem.Visibility = Visibility.Collapsed;
                        MenuLB.Height = 95;
                    }
                }
                else
                {
                    AddLBItem.Visibility = Visibility.Collapsed;
                    RemoveLBItem.Visibility = Visibility.Collapsed;
                    //  A01-11 发言管理
                    IPLBItem.Visibility = Visibility.Collapsed;
                    MenuLB.Height = 65;
                }
                //  只有超管具备封禁IP的权限               
                if (RoomMgrViewModel.Instance().UserRole == EAuditorUserType.EOnSuperAuditor)
                {
                    // The IP item, collapsed in every branch above, is shown only for the
                    // super-auditor role, and 30 is added on top of the base height, so 95 becomes
                    // 125 and 65 becomes 95.
                    IPLBItem.Visibility = Visibility.Visible;
                    MenuLB.Height += 30;
                }
            }
            catch (Exception)
            {

            }
        }

        private async void AddRoomMgr_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Cancelling the confirm box ends the handler before any request is sent. A null
                // response shows a generic retry message; otherwise the server's sMsg is shown,
                // with final argument 3 when iRetCode is 0 and 2 otherwise.
                if (!LibMessageBox.Show(string.Format("您确定要将{0}（{1}）添加为您的房管吗？", AuditorNick, AuditorYY), true, "确定", "取消", 2))
                    return;
                var rsp = await RoomMgrViewModel.Instance().ReqAlterAuditorAsync(AuditorUid, EAuditorAction.EOnAddAuditor);
                if (rsp == null)
                {
                    LibMessageBox.Show("操作失败, 请稍后重试！", false, "确定", "取消", 2);
                    return;
                }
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

        private async void DelRoomMgr_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!LibMessageBox.Show(string.Format("您确定要撤销{0}（{1}）的房管身份吗？", AuditorNick, AuditorYY), true, "确定", "取消", 2))
                    return;
                // Same flow as adding, but with EOnDelAuditor; neither result changes the popup's
                // fields.
                var rsp = await RoomMgrViewModel.Instance().ReqAlterAuditorAsync(AuditorUid, EAuditorAction.EOnDelAuditor);
                if (rsp == null)
                {
                    LibMessageBox.Show("操作失败, 请稍后重试！", false, "确定", "取消", 2);
                    return;
                }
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

        private void ForbidSpeak_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Reports the click, then blocks on a modal ForbidSpeakWnd filled through
                // Initialize before ShowDialog, so its Loaded handler sees the speaker's nick and
                // message.
                Reporter.Instance().ClickReport("Live Room/No speaking");
                ForbidSpeakWnd fw = new ForbidSpeakWnd() { Owner = System.Windows.Application.Current.MainWindow };
                fw.Initialize(AuditorUid, AuditorNick, AuditorSpeak);
                fw.ShowDialog();
            }
            catch (Exception)
            {

            }
        }

        private void AddToBlackList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Reporter.Instance().ClickReport("Live Room/Join blacklist");
                AddToBlackListWnd fw = new AddToBlackListWnd() { Owner = System.Windows.Application.Current.MainWindow };
                // Blacklisting the uid and banning the IP share AddToBlackListWnd and differ only
                // in the EMutedAction passed: EOnAddBlackUid here and EOnAddBlackIp below.
                fw.Initialize(AuditorUid, AuditorNick, AuditorSpeak, EMutedAction.EOnAddBlackUid);
                fw.ShowDialog();
            }
            catch (Exception)
            {

            }
        }

        private void IPLBItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Reporter.Instance().ClickReport("Live Room/Banned IP");
                AddToBlackListWnd fw = new AddToBlackListWnd() { Owner = System.Windows.Application.Current.MainWindow };
                fw.Initialize(AuditorUid, AuditorNick, AuditorSpeak, EMutedAction.EOnAddBlackIp);
                fw.ShowDialog();
            }
            catch (Exception)
            {

            }
        }

        private void Popup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Any loss of keyboard focus closes the popup; unlike EmojiPopWindow, no hover
                // check is made.
                IsOpen = false;
            }
            catch (Exception)
            {

            }
        }
    }
}
