/*
 * Drives the home-page banner carousel using the view model taken from DataContext on load. Each
 * way of changing the current banner (the 5-second timer, the left and right arrows, the index
 * radio buttons) asks the view model to move and then calls AnimTo to fade in the container at the
 * new index. Clicking a banner enters the view model's live room, opens an http or https link, or
 * parses ids out of the link and navigates to the player. Every handler swallows its exceptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DaldeVio.Audience.SubHome
{
    /// <summary>
    /// HomeBannerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class HomeBannerCtrl : Grid
    {
        /// <summary>
        /// Set only in Grid_Loaded; a handler that runs before that throws inside its try and does
        /// nothing.
        /// </summary>
        private HomeViewModel vm = null;
        // Banner rotation: the next banner every 5 s.
        private DispatcherTimer AutoNextTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };

        public HomeBannerCtrl()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                vm = this.DataContext as HomeViewModel;
                // Removing before adding keeps a single Tick subscription, since Loaded can fire
                // again each time the control re-enters the visual tree.
                AutoNextTimer.Tick -= AutoNextTimer_Tick;
                AutoNextTimer.Tick += AutoNextTimer_Tick;
                AutoNextTimer.Start();
            }
            catch { }
        }

        private void AutoNextTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                vm.ShowNextBannerItem();
                AnimTo();
            }
            catch { }
        }

        public void AnimTo()
        {
            try
            {
                // ContainerFromIndex returns null for an index whose container is not generated,
                // and the early return below then skips the fade.
                var presenter = this.itemsCtrl.ItemContainerGenerator.ContainerFromIndex(vm.CurIndex) as ContentPresenter;

                DoubleAnimation doubleanimation = new DoubleAnimation()
                {
                    From = 0,
                    To = 1,
                    Duration = TimeSpan.FromSeconds(1)
                };
                if (presenter == null) return;
                presenter.BeginAnimation(UIElement.OpacityProperty, doubleanimation);
            }
            catch { }
        }
        /// <summary>
        /// 左按钮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Left_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Wraps backward: with 4 banners, index 0 goes to 3 and index 2 goes to 1.
                if (vm.CurIndex <= 0)
                    vm.ShowBannerItemByIndex(vm.vHomeBanner.Count - 1);
                else
                    vm.ShowBannerItemByIndex(vm.CurIndex - 1);

                AnimTo();
            }
            catch { }
        }

        /// <summary>
        /// 右按钮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Right_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vm.ShowNextBannerItem();

                AnimTo();
            }
            catch { }
        }

        /// <summary>
        /// 选择单选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BannerIndexRadio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The radio's Tag holds the banner index as text, so "2" selects index 2; a
                // missing or non-numeric Tag throws and the click is ignored.
                int index = int.Parse((sender as Control).Tag.ToString());
                vm.ShowBannerItemByIndex(index);
                AnimTo();
            }
            catch { }
        }

        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                this.leftBtn.Visibility = Visibility.Visible;
                this.rightBtn.Visibility = Visibility.Visible;
            }
            catch { }
        }

        private void Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                this.leftBtn.Visibility = Visibility.Hidden;
                this.rightBtn.Visibility = Visibility.Hidden;
            }
            catch { }
        }

        private void BannerImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var b = sender as FrameworkElement;
                // The banner shown is the view model's current item: its room opens.
                if (b?.Tag is HomeBannerModel)
                {
                    vm.EnterLiveRoom();
                }
                else if (b != null)
                {
                    var item = b.Tag as ZENTERIX.BannerItem;
                    Uri bannerUri;
                    // Only absolute links with an http or https scheme are passed to
                    // Process.Start; anything else is treated as a room link.
                    if (Uri.IsWellFormedUriString(item.sUrl, UriKind.Absolute)
                        && Uri.TryCreate(item.sUrl, UriKind.Absolute, out bannerUri)
                        && (bannerUri.Scheme == Uri.UriSchemeHttp || bannerUri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(item.sUrl);
                        System.Diagnostics.Process.Start(info);
                    }
                    else
                    {
                        // 得到房间号，子房间号，uid
                        int nTempIndex = item.sUrl.IndexOf("=") + 1;
                        int nTempIndex2 = item.sUrl.IndexOf("&subid");
                        // roomid is the text between the first "=" and "&subid"; for
                        // "…?id=12&subid=34&type=0&uid=56x" it is "12".
                        string roomid = item.sUrl.Substring(nTempIndex, nTempIndex2 - nTempIndex);
                        // Searching from "&subid" finds its own "=", so subRoomid runs up to
                        // "&type", giving "34" in the example.
                        nTempIndex = item.sUrl.IndexOf("=", nTempIndex2) + 1;
                        nTempIndex2 = item.sUrl.IndexOf("&type");
                        string subRoomid = item.sUrl.Substring(nTempIndex, nTempIndex2 - nTempIndex);
                        nTempIndex = item.sUrl.LastIndexOf("=") + 1;
                        nTempIndex2 = item.sUrl.Length - 1;
                        // uid starts after the last "=" and stops one character before the end, so
                        // "56x" yields "56".
                        string uid = item.sUrl.Substring(nTempIndex, nTempIndex2 - nTempIndex);

                        // A missing marker gives Substring a negative length, and a non-numeric id
                        // fails long.Parse; either throws into the catch and no navigation
                        // happens.
                        CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo() { lChannelId = long.Parse(roomid), lSubchannel = long.Parse(subRoomid), lUid = long.Parse(uid) });
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
