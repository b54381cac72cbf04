/*
 * Chat input bar for the live room. It sends the text box's content through ChatAndVipViewModel on
 * a button click or on Enter, and inserts emoji tags picked in a reused EmojiPopWindow at the
 * caret. It opens the login dialog when the user is not logged in. It also shows strings sent on
 * the default messenger with the EAuditorUserType token in a tips window. The view model is read
 * from DataContext at Loaded.
 */
using GalaSoft.MvvmLight.Messaging;
using DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.RoomManager.Views;
using ZalroVik;
using static VelraNor.LoginServer;
using ZENTERIX;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using DravaTor.SubLayout.ChatView.Expression;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// SpeakCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class SpeakCtrl : Grid
    {

        private ChatAndVipViewModel vm;
        private EmojiPopWindow emojiPopWnd;
        private RoomMgrTipsWnd RMgrWnd;

        public SpeakCtrl()
        {
            InitializeComponent();

            try
            {
                YYEmojiSource.Instance().Initialize();
            }
            catch
            {
            }

            Messenger.Default.Register<string>(this, typeof(EAuditorUserType), (string content) =>
            {
                // A new tips window is created only when none exists or the last one is no longer
                // visible. A visible one is shown again and keeps its earlier content. New windows
                // sit 5 units left of and 30 units above the control's screen origin.
                if (RMgrWnd == null || !RMgrWnd.IsVisible)
                {
                    RMgrWnd = new RoomMgrTipsWnd();
                    RMgrWnd.Initialize(content);
                    RMgrWnd.Owner = Window.GetWindow(this); 
                    Point vPoint = this.PointToScreen(new Point(0, 0));
                    RMgrWnd.Left = vPoint.X - 5;
                    RMgrWnd.Top = vPoint.Y - 30;
                }
                RMgrWnd.Show();
            });
        }

        private void EmojiPopWnd_EmojiSelected(object sender, string e)
        {
            try
            {
                // Inserts only if the whole text still fits MaxLength. With 98 characters, a limit
                // of 100 and a 3-character tag, nothing is inserted, but focus still returns to
                // the box.
                if ((txSpeak.Text + e).Length <= txSpeak.MaxLength)
                {
                    string vOrg = txSpeak.Text;
                    int nIndex = txSpeak.SelectionStart;
                    vOrg = vOrg.Insert(nIndex, e);
                    txSpeak.Text = vOrg;
                    // Setting Text resets the caret, so it is moved to just after the tag: a caret
                    // at 5 and a 4-character tag gives 9.
                    txSpeak.SelectionStart = nIndex + e.Length;
                }
                txSpeak.Focus();
            }
            catch
            {
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                vm = this.DataContext as ChatAndVipViewModel;
            }
            catch
            {
            }
        }

        private async void Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vm?.LoginVM.bLogin == false)
                {
                    Server.ShowLogin(Window.GetWindow(this));
                    return;
                }

                Control vButton = sender as Control;
                vButton.IsEnabled = false;

                string sMsg = txSpeak.Text;
                // Only space characters are removed, so text made solely of spaces, such as "   ",
                // counts as empty.
                string sTemp = sMsg.Replace(" ", "");
                if ((sMsg.Length == 0) || (sTemp.Length == 0))
                {
                    LibMessageBox.Show("不能发送空信息!", false, "确定", "取消", LibMessageBox.MessageLevel.Info);
                }
                else
                {
                    // The button stays disabled while the send is awaited, which blocks repeat
                    // clicks. The text is cleared only on success, so a failed message stays in
                    // the box for another try.
                    bool bSuccess  = await vm?.SendPublicMessage(sMsg);
                    if (bSuccess == true)
                    {
                        txSpeak.Text = "";
                    }
                }

                vButton.IsEnabled = true;
                txSpeak.Focus();
            }
            catch
            {
                if (sender is Control c) c.IsEnabled = true;
            }
        }

        private void NoLogin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Server.ShowLogin(Window.GetWindow(this));
            }
            catch
            {
            }
        }

        private async void Grid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Unlike the button, Enter does nothing when the user is not logged in, and it
                // disables the text box itself during the send.
                if ((e.Key == System.Windows.Input.Key.Return) && (this.txSpeak.IsFocused == true) && (vm != null) && (vm.LoginVM.bLogin == true))
                {
                    this.txSpeak.IsEnabled = false;
                    string sMsg = this.txSpeak.Text;
                    string sTemp = sMsg.Replace(" ", "");
                    if ((sMsg.Length == 0) || (sTemp.Length == 0))
                    {
                        LibMessageBox.Show("不能发送空信息!", false, "确定", "取消", LibMessageBox.MessageLevel.Info);
                    }
                    else
                    {
                        bool bSuccess = await vm?.SendPublicMessage(sMsg);
                        if (bSuccess == true)
                        {
                            this.txSpeak.Text = "";
                        }
                    }

                    this.txSpeak.IsEnabled = true;
                    this.txSpeak.Focus();
                }
            }
            catch (Exception)
            {
                this.txSpeak.IsEnabled = true;
            }
        }

        private void Emoji_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (emojiPopWnd == null)
                {
                    // The pop-up is created and the handler subscribed only once, so repeated
                    // clicks reuse the same window without adding duplicate handlers.
                    emojiPopWnd = new EmojiPopWindow();
                    
                    emojiPopWnd.Owner = Window.GetWindow(this);
                    emojiPopWnd.EmojiSelected += EmojiPopWnd_EmojiSelected;
                }
                // PointToScreen gives device pixels, so the position is divided by
                // CenterUtility.dDpiScale. The pop-up is then placed 13 units left of the button
                // and its full height plus 10 above it.
                Point vPoint = emojiBtn.PointToScreen(new Point(0, 0));

                emojiPopWnd.Owner = Window.GetWindow(this);
                emojiPopWnd.Left = vPoint.X / CenterUtility.dDpiScale - 13;
                emojiPopWnd.Top = vPoint.Y / CenterUtility.dDpiScale - emojiPopWnd.Height - 10;
                emojiPopWnd.Show();

            }
            catch
            {
            }
        }

    }
}
