/*
 * Shows the live chat and gift feed together with the VIP and weekly-rank lists of the stream
 * being played, all held in the shared PlayViewModel. While the control is visible it subscribes
 * to the web-socket service events and runs a 100 ms timer. Event handlers build entries and push
 * them to the view model through the UI dispatcher, and the timer keeps the chat scrolled to the
 * newest line. Scrolling the wheel up pauses auto-scroll, and scrolling down to the bottom resumes
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using ZentaRa.Local;
using Zenterix.ViewModel;

namespace Zenterix.Views
{
    /// <summary>
    /// TalkAndVipBarCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class TalkAndVipBarCtrl : UserControl
    {
        /// <summary>
        /// The list's internal ScrollViewer, found from the visual tree on the first timer tick and
        /// then cached.
        /// </summary>
        ScrollViewer scrollViewer;

        /// <summary>
        /// Each access returns the shared PlayViewModel singleton.
        /// </summary>
        PlayViewModel vm
        {
            get
            {
                return PlayViewModel.Instance();
            }
        }
         
        DispatcherTimer timer = new DispatcherTimer();
        public TalkAndVipBarCtrl()
        {
            this.InitializeComponent();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += Timer_Tick;
        }
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            bAutoScroll = true;
            try
            {
                // Loads the weekly rank first and then the VIP list, one after the other. Failures
                // are swallowed.
                await vm?.GetWeekRankListAsync();
                await vm?.GetVipBarListAsysnc();
            }
            catch
            {

            }
            

        }

        /// <summary>
        /// Index of the last item auto-selected. -10 can never equal Items.Count - 1 (at least -1),
        /// so the first tick after a reset always scrolls.
        /// </summary>
        long _lastSelected = -10;
        bool bAutoScroll = true;

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Caps the feed: once it holds more than 1000 entries the whole list is cleared.
            if(vm?.TalkAndGiftList.Count > 1000)
            {
                vm?.TalkAndGiftList.Clear();
            }

            if (scrollViewer == null)
            {
                // Walks ListBox → first child Border → first child ScrollViewer, the usual ListBox
                // template layout.
                var border = (Border)VisualTreeHelper.GetChild(talkList, 0);
                if (border != null)
                {
                    scrollViewer = VisualTreeHelper.GetChild(border, 0) as ScrollViewer;
                }

            }

           
            // Acts only when the item count changed since the last tick. For example, with 5 items
            // it selects index 4 and then waits until a sixth item arrives.
            if (bAutoScroll && _lastSelected != talkList.Items.Count - 1)
            { 
                talkList.SelectedIndex = talkList.Items.Count - 1;
                _lastSelected = talkList.Items.Count - 1;
                talkList.ScrollIntoView(talkList.SelectedItem);
            }
        }

        #region LiveInfoCtrl界面显示VM特定回调

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            // Subscribes while visible and unsubscribes while hidden, so the handlers do not keep
            // adding to the feed for a hidden control.
            if (bool.Parse(e.NewValue.ToString()))
            {
                WpfNetService.WebSocketService.Instance().EventTalk += TalkAndVipBarCtrl_EventTalk;
                WpfNetService.WebSocketService.Instance().EventVipBar += TalkAndVipBarCtrl_EventVipBar;
                WpfNetService.WebSocketService.Instance().EventWeekRank += TalkAndVipBarCtrl_EventWeekRank;
                WpfNetService.WebSocketService.Instance().EventPropNotice += TalkAndVipBarCtrl_EventPropNotice;
                timer.Start();
            }
            else
            {
                WpfNetService.WebSocketService.Instance().EventTalk -= TalkAndVipBarCtrl_EventTalk;
                WpfNetService.WebSocketService.Instance().EventVipBar -= TalkAndVipBarCtrl_EventVipBar;
                WpfNetService.WebSocketService.Instance().EventWeekRank -= TalkAndVipBarCtrl_EventWeekRank;
                WpfNetService.WebSocketService.Instance().EventPropNotice -= TalkAndVipBarCtrl_EventPropNotice;


                timer.Stop();
                // Reset so that the next time the control is shown, it scrolls to the newest item
                // straight away.
                _lastSelected = -10;
            }
        }


         

        private void TalkAndVipBarCtrl_EventWeekRank(object sender, object e)
        {
            var rank = e as ZENTERIX.WeekRankListRsp;
            if (rank == null || vm == null)
            {
                return;
            }

            // The socket events may arrive off the UI thread. CheckBeginInvokeOnUI runs the action
            // at once on the UI thread, or otherwise queues it there.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                vm.WeekRankList = rank;
            }
            );

        }

        #region 弹幕礼物回调
        private void TalkAndVipBarCtrl_EventPropNotice(object sender, object e)
        {
            var gift = e as ZENTERIX.SendItemSubBroadcastPacket;
            if (gift == null)
            {
                return;
            }
            Define_TalkAndGiftInfo info = new Define_TalkAndGiftInfo();
            info.IsGift = true;
            info.Nick = gift.sSenderNick;
            info.PropId = gift.iItemType;
            info.PropCount = gift.iItemCount;

           
            if (vm != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    try { vm.TalkAndGiftList.Add(info); } catch { }
                });
            }



        }

        private void TalkAndVipBarCtrl_EventTalk(object sender, object e)
        {
            var talk = e as ZENTERIX.MessageNotice;
            if (talk == null)
            {
                return;
            }
            Define_TalkAndGiftInfo info = new Define_TalkAndGiftInfo();
            info.IsTalk = true;
            info.Nick = talk.tUserInfo.sNickName;
            info.Content = talk.sContent;

            // Each known decoration is decoded into its own struct. A failed or throwing decode
            // leaves the matching IsHas flag false, and unknown app ids are ignored.
            foreach (var decorate in talk.vDecorationPrefix)
            {
                switch (decorate.iAppId)
                {
                    case 10300://GUARD
                    {
                        try
                                {
                                    var guard = new ZENTERIX.GuardInfo();
                                    if (Wup.WupHelper.ReadJceStruct(guard, decorate.vData))
                                    {
                                        info.Guard = guard;
                                        info.IsHasGuard = true;
                                    }
                                }
                                catch
                                {

                                }
                    }
                        break;
                    case 10200://贵族
                    {
                        try
                                {
                                    var noble = new ZENTERIX.NobleBase();
                                    if (Wup.WupHelper.ReadJceStruct(noble, decorate.vData))
                                    {
                                        info.Noble = noble;
                                        info.IsHasNoble = true;
                                    }
                                }
                                catch
                                {

                                }
                    }
                        break;
                    case 10400://粉丝
                    {
                        try
                                {
                                    var badg = new ZENTERIX.BadgeInfo();
                                    if (Wup.WupHelper.ReadJceStruct(badg, decorate.vData))
                                    {
                                        info.Fans = badg;
                                        info.IsHasFans = true;
                                    }
                                }
                                catch
                                {

                                }
                    }
                        break;
                };
            }

            if (vm != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        vm.TalkAndGiftList.Add(info);
                    }
                );
            }

        }

        private void TalkAndVipBarCtrl_EventVipBar(object sender, object e)
        {
            var vr = e as ZENTERIX.VipBarListRsp;
            if (vr == null)
            {
                return;
            }

            if (vm != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        vm.VipBarList = vr;
                    }
                );
            }
        }


        #endregion

        #endregion

        private void talkList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (e == null || scrollViewer == null)
                {
                    return;
                }

                // Wheel up stops auto-scroll so the user can read older lines.
                if (e.Delta > 0)//向上
                {
                    bAutoScroll = false;
                }
                else if (e.Delta < 0)
                {
                    // Wheel down restarts auto-scroll only once the view is already at the bottom.
                    // A zero delta changes nothing.
                    if (scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight)
                    {
                        bAutoScroll = true;
                    }
                }
            }
            catch
            {

            }
        }
    }
}
