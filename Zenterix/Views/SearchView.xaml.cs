/*
 * Drives the search page over the shared SearchViewModel. Text in tbSearch is searched on a button
 * click or Return, and a suggestion click searches its Tag text. Scrolling a result list to its
 * bottom asks the view model for more presenters or lives. Clicking a live or presenter sends a
 * PlayVideoMessage, and clicking a hot game sends a ShowViewMessage for ShowGameView. bUnloadClear
 * links these clicks to Unloaded: it is reset on each load, turned off by the play-video clicks,
 * and decides whether leaving the page wipes results, lists and scroll positions.
 */
using GalaSoft.MvvmLight.Messaging;
using Zenterix.ViewModel;
using ZENTERIX;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenterix.Views
{
    /// <summary>
    /// SearchView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchView : UserControl
    {
        public SearchView()
        {
            InitializeComponent();
            this.DataContext = SearchViewModel.Instance();
        }
        private bool bUnloadClear = true;//对于点击搜索预览 进入直播间返回 有选择性的执行清除主页 //点击游戏直播返回  不需要清除主页
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Resetting here means each visit starts with clearing on; only a later live or
            // presenter click turns it off.
            bUnloadClear = true;
            this.tbSearch.Text = "";
            Keyboard.Focus(this.tbSearch);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (bUnloadClear)
            {
                // Clean empties the view model first. Then each list refreshes so the empty data
                // shows, the home tab is reselected and all three scroll viewers return to the
                // top, so the next visit starts blank.
                SearchViewModel.Instance().Clean();
                this.homeTabItem.IsSelected = true;
                this.relatedGameItems.Items.Refresh();
                this.relatedLiveItems.Items.Refresh();
                this.relatedPresenterItems.Items.Refresh();
                this.liveItems.Items.Refresh();
                this.itemsPresenter.Items.Refresh();
                this.svHome.ScrollToHome();
                this.svLive.ScrollToHome();
                this.svPresenter.ScrollToHome();
            }
        }

        private void HistoryRecycle_Click(object sender, RoutedEventArgs e)
        {
            SearchViewModel.Instance().CleanHistoryRecord();
        }
        private async Task _searchAsynce()
        {
            string strText = tbSearch.Text;
            // Empty text sends no request; text of only spaces still does.
            if (strText.Length > 0)
            {
                await SearchViewModel.Instance().reqData(strText);
            }
        }
        
        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            await _searchAsynce();
        }

        private async void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                await _searchAsynce();
            }
        }

        //滑动滑块到最低端时，进行增量请求数据 并且显示
        private void relativePresenter_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollviewer = sender as ScrollViewer;
            // VerticalOffset equals ScrollableHeight at the bottom. It also holds when content is
            // shorter than the viewer (both zero), so a ScrollChanged from a resize or new items
            // can ask for more data too.
            if (scrollviewer != null && scrollviewer.VerticalOffset == scrollviewer.ScrollableHeight)
            {
                SearchViewModel.Instance().increasePresenterData();
            }

        }
        //滑动滑块到最低端时，进行增量请求数据 并且显示
        private void relativeLive_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollviewer = sender as ScrollViewer;
            if (scrollviewer != null && scrollviewer.VerticalOffset == scrollviewer.ScrollableHeight)
            {
                SearchViewModel.Instance().increaseLiveData();
            }
        }
        //点击直播间
        private void LibGameAvatarCtrl_Click(object sender, RoutedEventArgs e)
        {
            var _sender = sender as FrameworkElement;
            if (_sender == null) return;
            var tagData = (_sender.Tag as LiveChannelInfo);
            if (tagData == null) return;
            
            // Cleared so that the Unloaded caused by leaving for playback keeps the results in
            // place for the return.
            bUnloadClear = false;
            var msg = new PlayVideoMessage()
            {
                SubSid = tagData.lSid,
                TopSid = tagData.lTid,
                Uid = tagData.lPuid,
                Nick = tagData.sNick,
                GameId = tagData.iGameId,
                GameName = tagData.sGameName,
                lAttendeeCount = tagData.lAttendeeCount,
                sAvarUri = tagData.sAvatarUrl,
                sVideoUri = tagData.sScreenshot,
                sLiveDesc = tagData.sLiveIntro
            };
            Messenger.Default.Send(msg);
        }
        //点击主播
        private void LibSearchPresenterCtrl_Click(object sender, RoutedEventArgs e)
        {
            var _sender = sender as FrameworkElement;
            if (_sender == null) return;
            var tagData = (_sender.Tag as SSPresenterInfo);
            if (tagData == null) return;
            bUnloadClear = false;
            // sVideoUri is not set for a presenter, unlike the live click above.
            var msg = new PlayVideoMessage()
            {
                SubSid = tagData.lSid,
                TopSid = tagData.lTid,
                Uid = tagData.lPresenterId,
                Nick = tagData.sNickName,
                GameId = tagData.iGameId,
                GameName = tagData.sGameName,
                lAttendeeCount = tagData.lAttendeeCount,
                sAvarUri = tagData.sAvatarUrl,
                sLiveDesc = tagData.sLiveIntro
            };
            Messenger.Default.Send(msg);
        }
        
        //点击热门游戏 跳入游戏页面
        private void LibGameButton_Click(object sender, RoutedEventArgs e)
        {
            var _sender = sender as FrameworkElement;
            if (_sender == null) return;
            var tagData = (_sender.Tag as SSGameInfo);
            if (tagData == null) return;
            // bUnloadClear stays true here, so leaving for a game page wipes the search results.
            var msg = new ShowViewMessage()
            {
                viewType = typeof(ShowGameView),
                GameId = tagData.iGameId,
                GameName = tagData.sGameName
            };
            Messenger.Default.Send(msg);
        }
        //点击搜索预览选项
        private async void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The Tag is read through ToString, so its text is used whatever the Tag's type.
            var tag = (sender as FrameworkElement).Tag.ToString();
            if (tag.Length > 0)
            {
                await SearchViewModel.Instance().reqData(tag);
            }
        }
    }
}
