/*
 * Shows recommended live channels that are held in the shared PlayViewModel list. Each time the
 * view becomes visible it asks the view model to reload that list, at most once per three-minute
 * window measured in DateTime ticks. Unloading clears both the list and the window, so the next
 * showing reloads. Clicking an entry copies that channel's GameLiveInfo into a PlayVideoMessage
 * and sends it through the MVVM Light default messenger to its registered recipients.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zenterix.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using TelriTia;
using ZENTERIX;
using ZenterixLib;

namespace Zenterix.Views
{
    /// <summary>
    /// LiveRecommendView.xaml 的交互逻辑
    /// </summary>
    public partial class LiveRecommendView : UserControl
    {
        /// <summary>
        /// Ticks of the last reload request; 0 means none yet, so the next visible showing always
        /// reloads.
        /// </summary>
        private long _lastDataTime = 0;        // 记录最后更新的数据
        /// <summary>
        /// A tick is 100 ns, so 1,800,000,000 ticks is 180 seconds.
        /// </summary>
        private const long _lDisUpdateTime = 1800000000;     //系统时间更新时，与上面记录的时间间隔，目前3分钟

        public LiveRecommendView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empties the shared recommendation list on unload. The request timestamp is reset, so a
        /// view shown again requests again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (PlayViewModel.Instance().vRecommendLives.Count > 0)
            {
                PlayViewModel.Instance().vRecommendLives.Clear();
            }
            _lastDataTime = 0;
        }

        private async void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Boolean.Parse(e.NewValue.ToString()))
            {
                if (DateTime.Now.Ticks - _lastDataTime > _lDisUpdateTime)
                {
                    // The time is stamped before awaiting, so a second visibility change while the
                    // request is running falls inside the window and does not request again.
                    _lastDataTime = DateTime.Now.Ticks;
                    //获取数据
                    await PlayViewModel.Instance().reqRecommendLivesAsync();
                }
            }
        }
        private void LibGameAvatarCtrl_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as System.Windows.Controls.Control;
            if (item == null)
                return;
            var tag = item.Tag as GameLiveInfo;
            if (tag == null)
                return;
            PlayVideoMessage vm = new PlayVideoMessage();
            vm.SubSid = tag.lSubchannel;
            vm.TopSid = tag.lChannelId;
            vm.Uid = tag.lUid;
            vm.Nick = tag.sNick;
            vm.GameId = tag.iGameId;
            // Only an exactly empty full name falls back to the short name; a null full name is
            // passed on unchanged.
            vm.GameName = tag.sGameName == "" ? tag.sGameShortName : tag.sGameName;
            vm.lAttendeeCount = tag.iAttendeeCount;
            vm.sAvarUri = tag.sAvatarUrl;
            vm.sVideoUri = tag.sVideoCaptureUrl;

            vm.sLiveDesc = tag.sLiveDesc;//公告

            Messenger.Default.Send(vm);
        }
    }
}
