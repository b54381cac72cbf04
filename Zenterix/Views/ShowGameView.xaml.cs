/*
 * Shows live channels for one game from the shared ShowGameModel; the request made on becoming
 * visible uses GameId, which starts at -1. Two flags coordinate visibility and unloading: bReqNew
 * lets the next time it becomes visible request data, and bCleanup decides whether Unloaded
 * empties the model. Clicking a live turns bCleanup off so a return from playback keeps the list.
 * Any other unload clears the model and re-arms bReqNew. Scrolling to the bottom asks for more
 * lives, and the refresh button scrolls up and reloads.
 */
using GalaSoft.MvvmLight.Messaging;
using Zenterix.ViewModel;
using ZENTERIX;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// ShowGameView.xaml 的交互逻辑
    /// 显示链接的 游戏页面
    /// </summary>
    public partial class ShowGameView : UserControl
    {
        public string GameName { get; set; }
        public ShowGameView()
        {
            InitializeComponent();
            this.DataContext = ShowGameModel.Instance();
        }
        private bool bReqNew = true;
        private bool bCleanup = true;
        public int GameId
        {
            get { return _gameId; }
            set { _gameId= value; }
        }
        private int _gameId = -1;
        private async void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (bCleanup)
            {
                bReqNew = true;
                ShowGameModel.Instance().Cleanup();
                await Task.Delay(10);//这里需要延时是因为需要先绑定数据为空的视频 否则绑定的数据清空 导致视频会停在最后的一帧
                this.gameItems.Items.Refresh();
                await Task.Delay(10);
                this.svShowGame.ScrollToHome();
            }
        }
        private async void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, and parsing its text gives true when shown. Setting
            // bCleanup back to true here means only a click made during this visit can keep data
            // through the next unload.
            if (bool.Parse(e.NewValue.ToString()))
            {
                if (bReqNew)
                {
                    await ShowGameModel.Instance().reqData(this.GameId, false);
                    bReqNew = false;
                }
                bCleanup = true;
            }
        }
        //通知main 应该切换页面了
        private void LibGameAvatarCtrl_Click(object sender, RoutedEventArgs e)
        {

            var _sender = sender as Control;
            if (_sender == null) return;
            var tagData = (_sender.Tag as GameLiveInfo);
            if (tagData == null) return;
            bCleanup = false;//直接切换页面 不清除数据
            // An empty sGameName falls back to sGameShortName; any other value, null included, is
            // passed as is.
            var msg = new PlayVideoMessage()
            {
                SubSid = tagData.lSubchannel,
                TopSid = tagData.lChannelId,
                Uid = tagData.lUid,
                Nick = tagData.sNick,
                GameId = tagData.iGameId,
                GameName = tagData.sGameName == "" ? tagData.sGameShortName : tagData.sGameName,
                lAttendeeCount = tagData.iAttendeeCount,
                sAvarUri = tagData.sAvatarUrl,
                sVideoUri = tagData.sVideoCaptureUrl,
                sLiveDesc = tagData.sLiveDesc
            };
            Messenger.Default.Send(msg);
        }

        //鼠标滚轮滑动事件引发的 数据请求
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollviewer = sender as ScrollViewer;
            if (scrollviewer != null && scrollviewer.VerticalOffset == scrollviewer.ScrollableHeight)
            {
                ShowGameModel.Instance().increaseGameLive();
            }
        }

        private async void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                svShowGame.ScrollToHome();
                // Exceptions from the reload are caught and dropped, so this async void handler
                // does not raise them.
                await ShowGameModel.Instance().reqData(GameId, true);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
