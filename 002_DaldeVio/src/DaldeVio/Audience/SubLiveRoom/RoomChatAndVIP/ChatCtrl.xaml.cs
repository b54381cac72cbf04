/*
 * Shows the chat feed and keeps it scrolled to the newest line. A 100 ms timer runs only while a
 * room is open. On each tick it caps the list, finds the list's inner ScrollViewer once, and
 * selects and scrolls to the last item while auto-scroll is on. The mouse wheel turns auto-scroll
 * off and on, and the view model is picked up from DataContext when the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// ChatCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ChatCtrl : Grid
    {
        DispatcherTimer timer = new DispatcherTimer();
        ScrollViewer scrollViewer = null;
        ChatAndVipViewModel vm = null;
        /// <summary>
        /// Starts at -10 so that even an empty list, whose last index is -1, counts as changed on
        /// the first tick.
        /// </summary>
        private long _lastSelected = -10;
        /// <summary>
        /// Cleared by scrolling up or opening a nick menu, and set again only by scrolling down at
        /// the very bottom.
        /// </summary>
        bool bAutoScroll = true;
        public ChatCtrl()
        {
            InitializeComponent();

            timer.Interval = System.TimeSpan.FromMilliseconds(100);
            timer.Tick += Timer_Tick;

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ZenterixModuleBase.ZenterixLiveEventType>(this, typeof(ZenterixModuleBase.ZenterixLiveEventType),
                obj =>
                {
                    try
                    {
                        if (obj == ZenterixModuleBase.ZenterixLiveEventType.EnterLiveRoom)
                        {
                            // The timer runs only between entering and leaving a room; leaving
                            // also empties the feed.
                            timer.Start();
                        }
                        else if (obj == ZenterixModuleBase.ZenterixLiveEventType.ExitLiveRoom)
                        {
                            timer.Stop();
                            vm?.PublicMsg.Clear();
                        }
                    }
                    catch { }
                });
        }

        /// <summary>
        /// Until Grid_Loaded sets vm, the null check makes the cap test false and it is skipped.
        /// </summary>
        private void Timer_Tick(object sender, System.EventArgs e)
        {
            // 处理数量
            if (vm?.PublicMsg.Count > 1000)
            {
                // The whole list is dropped rather than trimmed: at 1001 lines it goes to 0, and
                // the next auto-scroll step selects index -1.
                vm.PublicMsg.Clear();
            }

            // Walks the list's template (a Border whose first child is the ScrollViewer) and
            // caches the result. The wheel handler cannot act until this has succeeded.
            if (scrollViewer == null && VisualTreeHelper.GetChildrenCount(talkList) > 0)
            {
                Border border0 = (Border)VisualTreeHelper.GetChild(talkList, 0);
                if (border0 != null && VisualTreeHelper.GetChildrenCount(border0) > 0)
                {
                    scrollViewer = VisualTreeHelper.GetChild(border0, 0) as ScrollViewer;
                }
            }

            // Selects and scrolls only when the last index has changed, so a quiet feed does not
            // reselect the same item every 100 ms.
            if (bAutoScroll && _lastSelected != talkList.Items.Count - 1)
            {
                talkList.SelectedIndex = talkList.Items.Count - 1;
                _lastSelected = talkList.Items.Count - 1;
                talkList.ScrollIntoView(talkList.SelectedItem);
            }

        }

        /// <summary>
        /// Wheel up (positive Delta) stops following new lines. Wheel down resumes only once the
        /// offset has reached ScrollableHeight, so scrolling down partway keeps the reader's place.
        /// </summary>
        private void talkList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (e == null || scrollViewer == null) return;
                if (e.Delta > 0)
                {
                    bAutoScroll = false;
                }
                else if (e.Delta < 0)
                {
                    if (scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight)
                        bAutoScroll = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// A chat or gift line's nick opens the room manager's menu on that user, for a room manager and
        /// not on an anonymous sender, oneself or the presenter.
        /// </summary>
        private void Nick_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var msg = (sender as FrameworkElement)?.Tag as PublicMessage;
                if (msg == null || !DravaTor.SubLayout.ChatView.RoomManager.RoomMgrViewModel.Instance().IsRoomManager()
                    || msg.Uid == 0 || msg.Uid == CenterUtility.lUid || msg.Uid == LiveRoomViewModel.Instance().lPresenterUid)
                    return;
                // Paused so new lines don't scroll the nick away while the menu is anchored to it.
                bAutoScroll = false;
                ChatNickPopup.Initialize(msg.Uid, msg.YYImid, msg.Nick, msg.SpeakContent);
                ChatNickPopup.PlacementTarget = sender as UIElement;
                ChatNickPopup.IsOpen = true;
            }
            catch { }
        }

        /// <summary>
        /// Takes the view model the parent layout set as DataContext, on first load only.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vm == null)
                    vm = this.DataContext as ChatAndVipViewModel;
            }
            catch
            { }
        }
    }
}
