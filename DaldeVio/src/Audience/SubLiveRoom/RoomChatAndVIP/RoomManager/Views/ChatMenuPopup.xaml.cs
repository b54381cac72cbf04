/*
 * A right-click style menu for one chat speaker. Initialize must be called first: it stores the
 * speaker's uid, number, nick and message, then chooses which items show from the viewer's role.
 * The add and remove manager items ask for confirmation, await the room-manager request and report
 * the server's message. The mute, blacklist and IP items each open a modal dialog seeded with the
 * same stored speaker data. Losing keyboard focus closes the popup.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using DravaTor.SubLayout.ChatView.RoomManager;
using DravaTor.SubLayout.ChatView.RoomManager.Views;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.RoomManager.Views
{
    /// <summary>
    /// ChatMenuPopup.xaml 的交互逻辑
    /// </summary>
    public partial class ChatMenuPopup : Popup
    {
        /// <summary>
        /// Speaker data kept between Initialize and the click handlers; every handler reads these
        /// fields rather than taking parameters.
        /// </summary>
        private long AuditorUid = 0;
        private long AuditorYY = 0;
        private string AuditorNick = "";
        private string AuditorSpeak = "";

        public ChatMenuPopup()
        {
            this.InitializeComponent();
        }

        public void Initialize(long uid, long yy, string nick, string speak)
        {
            try
            {
                this.AuditorUid = uid;
                this.AuditorYY = yy;
                this.AuditorNick = nick;
                this.AuditorSpeak = speak;

                // Only the presenter of the room (logged-in uid equal to the presenter uid) sees
                // an add or a remove manager item, whichever matches the speaker's current state.
                if (VelraNor.LoginServer.Server.lUid == LiveRoomViewModel.Instance().lPresenterUid)
                {
                    if (RoomMgrViewModel.Instance().IsUserInAuditorList(this.AuditorUid))
                    {
                        this.AddLBItem.Visibility = Visibility.Collapsed;
                        this.RemoveLBItem.Visibility = Visibility.Visible;
                        this.IPLBItem.Visibility = Visibility.Collapsed;
                        // Heights track the visible items at 30 per extra row: the presenter sees
                        // one manager item (95), and anyone else sees neither (65).
                        this.MenuLB.Height = 95;
                    }
                    else
                    {
                        this.AddLBItem.Visibility = Visibility.Visible;
                        this.RemoveLBItem.Visibility = Visibility.Collapsed;
                        this.IPLBItem.Visibility = Visibility.Collapsed;
                        this.MenuLB.Height = 95;
                    }
                }
                else
                {
                    this.AddLBItem.Visibility = Visibility.Collapsed;
                    this.RemoveLBItem.Visibility = Visibility.Collapsed;
                    this.IPLBItem.Visibility = Visibility.Collapsed;
                    this.MenuLB.Height = 65;
                }

                // The IP item is collapsed by every branch above and re-enabled only for the admin
                // role, growing the menu by one row. For example, a presenter who is admin gets 95
                // + 30 = 125, and a non-presenter admin gets 65 + 30 = 95.
                if (RoomMgrViewModel.Instance().UserRole == ZENTERIX.EAuditorUserType.E_AUDITOR_ADMIN)
                {
                    this.IPLBItem.Visibility = Visibility.Visible;
                    this.MenuLB.Height += 30;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The method is async void, so the surrounding try is the only thing catching failures
        /// from the awaited request.
        /// </summary>
        private async void AddRoomMgr_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The bool result of the confirmation box gates the request; declining returns
                // before anything is sent.
                bool isOK = ZalroVik.LibMessageBox.Show(string.Format(@"您确定要将{0}（{1}）添加为您的房管吗？", AuditorNick, AuditorYY), true, "确定", "取消", 2);
                if (!isOK) return;

                var rsp = await RoomMgrViewModel.Instance().ReqAlterAuditorAsync(this.AuditorUid, ZENTERIX.EAuditorAction.E_AUDITOR_ACTION_ADD);
                // A null response gets a generic failure text, because there is no server message
                // to show.
                if (rsp == null)
                {
                    ZalroVik.LibMessageBox.Show(@"操作失败, 请稍后重试！", false, "确定", "取消", 2);
                    return;
                }
                // Success and failure both show the server's sMsg and differ only in the last
                // argument (3 versus 2).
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

        /// <summary>
        /// Mirrors the add handler, but with the delete action and its own confirmation wording.
        /// </summary>
        private async void DelRoomMgr_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                bool isOK = ZalroVik.LibMessageBox.Show(string.Format(@"您确定要撤销{0}（{1}）的房管身份吗？", AuditorNick, AuditorYY), true, "确定", "取消", 2);
                if (!isOK) return;

                var rsp = await RoomMgrViewModel.Instance().ReqAlterAuditorAsync(this.AuditorUid, ZENTERIX.EAuditorAction.E_AUDITOR_ACTION_DELETE);
                if (rsp == null)
                {
                    ZalroVik.LibMessageBox.Show(@"操作失败, 请稍后重试！", false, "确定", "取消", 2);
                    return;
                }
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

        private void ForbidSpeak_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/No speaking");

                // ShowDialog blocks until the mute window closes, and its owner is the main
                // window, not this popup.
                ForbidSpeakWnd ForbidSpeakWnd = new ForbidSpeakWnd();
                ForbidSpeakWnd.Owner = System.Windows.Application.Current.MainWindow;
                ForbidSpeakWnd.Initialize(this.AuditorUid, this.AuditorNick, this.AuditorSpeak);
                ForbidSpeakWnd.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void AddToBlackList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/Join blacklist");

                AddToBlackListWnd AddToBlackListWnd = new AddToBlackListWnd();
                AddToBlackListWnd.Owner = System.Windows.Application.Current.MainWindow;
                // The blacklist item and the IP item open the same dialog type and differ only in
                // the action passed here (BLACKLIST_ADD versus BLOCK_ADD).
                AddToBlackListWnd.Initialize(this.AuditorUid, this.AuditorNick, this.AuditorSpeak, ZENTERIX.EMutedAction.BLACKLIST_ADD);
                AddToBlackListWnd.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void IPLBItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/Banned IP");

                AddToBlackListWnd AddToBlackListWnd = new AddToBlackListWnd();
                AddToBlackListWnd.Owner = System.Windows.Application.Current.MainWindow;
                AddToBlackListWnd.Initialize(this.AuditorUid, this.AuditorNick, this.AuditorSpeak, ZENTERIX.EMutedAction.BLOCK_ADD);
                AddToBlackListWnd.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closing on focus loss means clicking elsewhere dismisses the menu without choosing an
        /// item.
        /// </summary>
        private void Popup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                this.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }
    }
}
