/*
 * Shows the public chat list bound to the ChatViewModel singleton, keeps it scrolled to the newest
 * message, and opens a user popup for room managers. A 300 ms timer runs only while
 * AnchorViewModel reports preview state "1". Each tick caps the list, finds the list's
 * ScrollViewer once, and selects the last item while auto-scroll is on. Scrolling the mouse wheel
 * up turns auto-scroll off, scrolling down at the bottom turns it back on, and opening the popup
 * also turns it off. On load the gift banner control is handed to the view model, so gift pushes
 * can be animated in it.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using Wup.Jce;
using DravaTor.SubLayout.ChatView.Expression;
using DravaTor.SubLayout.ChatView.RoomManager;

namespace DravaTor.SubLayout.ChatView
{
    /// <summary>
    /// ChatContentCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ChatContentCtrl : Grid
    {
        /// <summary>
        /// Runs only while the preview state is "1"; Timer_Tick does the list capping and the
        /// auto-scroll.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();


   


        /// <summary>
        /// Holds the last index auto-selected (count minus one). It starts at -10 so the first tick
        /// always selects, even on an empty list, where count minus one is -1.
        /// </summary>
        private long _lastSelected = -10;

        /// <summary>
        /// 自动滚动
        /// </summary>
        bool bAutoScroll = true;

        public ChatContentCtrl()
        {
            InitializeComponent();
            // Instance() creates the view model on first use, and that also subscribes it to the
            // same preview state event before this control subscribes below.
            this.DataContext = ChatViewModel.Instance();

           

            #region Timer
            // 初始化，并定义Interval(时间间隔)、Tick事件(方法、过程)
            timer.Interval = TimeSpan.FromMilliseconds(300);
            timer.Tick += new EventHandler(Timer_Tick);
            #endregion

            # region 状态指示
            // 状态切换
            AnchorViewModel.Instance().EventPreviewStateChanged += ChatContentCtrl_EventPreviewStateChanged;
            #endregion
        }

        /// <summary>
        /// Starts the timer when the state string is "1"; otherwise it stops the timer and empties
        /// the chat list. The work runs through the UI dispatcher because it touches the timer and
        /// the bound collection.
        /// </summary>
        private void ChatContentCtrl_EventPreviewStateChanged(object sender, object e)
        {
            try
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (e.ToString() == "1")
                    {
                        timer.Start();    // 启动
                    }
                    else
                    {
                        timer.Stop();     // 停止
                        ChatViewModel.Instance().PublicMsg.Clear();
                    }
                });
               
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Cached by the first tick that finds it; TalkList_PreviewMouseWheel does nothing while it
        /// is still null.
        /// </summary>
        ScrollViewer scrollViewer = null;
        void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Caps the list by dropping all messages at once when more than 1000 are held; the
                // next selection check then sees count minus one as -1.
                if (ChatViewModel.Instance().PublicMsg.Count > 1000)
                {
                    ChatViewModel.Instance().PublicMsg.Clear();
                }

                if (scrollViewer == null)
                {
                    // Walks the list's template: its first visual child is expected to be a Border
                    // whose first child is the ScrollViewer. If either cast fails, the lookup is
                    // tried again on the next tick.
                    Border border = VisualTreeHelper.GetChild(TalkList, 0) as Border;
                    if (border != null)
                        scrollViewer = VisualTreeHelper.GetChild(border, 0) as ScrollViewer;
                }

                if (bAutoScroll)
                {
                    // Selects and scrolls only when the item count has changed. For example, with
                    // 5 items index 4 is selected once, and later ticks do nothing until a sixth
                    // item arrives.
                    if (_lastSelected != TalkList.Items.Count - 1)
                    {
                        TalkList.SelectedIndex = TalkList.Items.Count - 1;
                        _lastSelected = TalkList.Items.Count - 1;
                        TalkList.ScrollIntoView(TalkList.SelectedItem);
                    }
                      
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 鼠标滚轮控制自动滚动开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TalkList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Returns early until the first tick has cached the ScrollViewer.
                if (e == null || scrollViewer == null) return;

                // 向上 Delta>0
                // 向下 Delta<0
                if (e.Delta > 0)
                {
                    // Any upward wheel movement stops auto-scroll, so the reader can stay on older
                    // messages.
                    bAutoScroll = false;
                }
                else if (e.Delta < 0)
                {
                    // Scrolling down turns auto-scroll back on only once the view already sits at
                    // the bottom; a zero delta changes nothing.
                    if (scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight)
                    {
                        bAutoScroll = true;
                    }
                }
            }
            catch { }
        }

        private void TextIconButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only room managers get the user popup; for anyone else the click does nothing.
                if (!RoomManager.RoomMgrViewModel.Instance().IsRoomManager())
                {
                    return;
                }

                var btn = sender as MiriTix.TextIconButton;
                if (btn == null)
                {
                    //点击的不是TextIconButton
                    return;
                }

                var publicMsg = btn.Tag as PublicMessage;
                //****************弹出菜单*****************
                if (publicMsg == null)
                {
                    return;
                }

                // Anonymous senders (uid 0), the logged-in user and the anchor get no popup.
                if (publicMsg.Uid == 0 ||  //匿名
                    publicMsg.Uid == VelraNor.LoginServer.Server.lUid || //自己
                    publicMsg.Uid == AnchorViewModel.Instance().UserId.lUid)//主播自己
                    return;

                // Pauses auto-scroll so the list does not move away from the button the popup is
                // placed on; scrolling down to the bottom turns it back on.
                bAutoScroll = false;

                ChatNickPopup.Initialize(publicMsg.Uid, publicMsg.YYImid, publicMsg.Nick, publicMsg.SpeakContent);
                ChatNickPopup.PlacementTarget = btn;
                ChatNickPopup.IsOpen = true;
            }
            catch (Exception ex)
            { }
        }

        private void GiftNickTextIconButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!RoomManager.RoomMgrViewModel.Instance().IsRoomManager())
                {
                    return;
                }


                var btn = sender as MiriTix.TextIconButton;
                if (btn == null)
                {
                    //点击的不是TextIconButton
                    return;
                }

                var publicMsg = btn.Tag as PublicMessage;
                //****************弹出菜单*****************
                if (publicMsg == null)
                {
                    return;
                }

                if (publicMsg.Uid == 0 ||  //匿名
                    publicMsg.Uid == VelraNor.LoginServer.Server.lUid || //自己
                    publicMsg.Uid == AnchorViewModel.Instance().UserId.lUid)//主播自己
                    return;

                bAutoScroll = false;

                // Gift messages carry no Imid or speech text, because the gift push sets neither,
                // so zero and an empty string are passed.
                ChatNickPopup.Initialize(publicMsg.Uid, 0, publicMsg.Nick, "");
                ChatNickPopup.PlacementTarget = btn;
                ChatNickPopup.IsOpen = true;
            }
            catch (Exception ex)
            {

            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Until this runs, FlyoutCtrl is null and gift pushes add chat lines without a
                // banner animation.
                ChatViewModel.Instance().FlyoutCtrl = GiftBannerCtrl;
            }
            catch (Exception ex)
            {
            }
        }
    }



}
