/*
 * Shows the live streams of one game category through a GameViewModel that is also the page's
 * DataContext. Page_Loaded fetches the data and only then subscribes to pull-refresh messages.
 * Scrolling to the bottom asks for more items, a stream click opens its play page, and the retry
 * control requests the data again. Every handler swallows its exceptions, so a failure leaves the
 * page as it was.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeVio.Audience.SubGame
{
    /// <summary>
    /// GamePage.xaml 的交互逻辑
    /// </summary>
    public partial class GamePage : Page
    {
        public GameViewModel vm { get; set; }
        public GamePage()
        {
            InitializeComponent();
            vm = new GameViewModel();
            this.DataContext = vm;
        }
        //点击分类直接加载时使用的构造函数
        public GamePage(int iGame)
        {
            InitializeComponent();
            vm = new GameViewModel();
            // The category id is stored before Page_Loaded calls ReqGamePageDataAsync, so it is
            // already set for the first request.
            vm.iClassId = iGame;
            this.DataContext = vm;
        }
        //析构函数，内存测试时查看对象是否回收使用
        ~GamePage()
        { }

        //页面加载事件
        async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await vm.ReqGamePageDataAsync();
                // The subscription is made only if the first request completes without throwing.
                // Because of the type token, only messages sent with that same token reach this
                // handler.
                Messenger.Default.Register<ZenterixModuleBase.ZenterixLiveEventType>(this, typeof(ZenterixModuleBase.ZenterixLiveEventType), async (obj) => {
                    try
                    {
                        // Pages that are not visible ignore pull-refresh.
                        if(this.IsVisible == true && obj == ZenterixModuleBase.ZenterixLiveEventType.pullRefresh)
                        {
                            await vm?.ReqGamePageDataAsync();
                        }
                    }
                    catch(Exception)
                    {
                    }
                });

            }
            catch
            { }
        }
        //滚动条超过底部事件
        async void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                var viewer = sender as ScrollViewer;
                // The two nonzero checks matter for a view that cannot scroll: there the offset
                // and scrollable height are both 0 and so equal, and without the checks it would
                // keep loading more.
                if (viewer != null && viewer.VerticalOffset != 0 && viewer.ScrollableHeight != 0 && viewer.VerticalOffset == viewer.ScrollableHeight)
                {
                    await vm.IncreaseLiveAsync();
                }
                TagCtrl.HideSubPopup();
            }
            catch
            { }
        }
        //跳转到对应的播放页面
        private void GameShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked control's Tag carries the GameLiveInfo to play. A sender that is not
                // a Control throws, and the catch drops the click.
                GameLiveInfo dat = (sender as Control).Tag as GameLiveInfo;
                CenterUtility.NavToPlay(dat);
            }
            catch
            { }
        }
        //无网络时点击重试
        private async void Retry_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await vm.ReqGamePageDataAsync();
            }
            catch (Exception ex)
            { }
        }
    }

}
