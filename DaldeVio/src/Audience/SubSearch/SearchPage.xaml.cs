/*
 * Shows search results from the shared SearchViewModel. Clicking a live-channel item copies its
 * fields into a GameLiveInfo and passes it to CenterUtility.NavToPlay. Scrolling either result
 * list to its bottom asks the view model for more live or presenter data, and the tab index is
 * reset on unload.
 */
using MiriTix;
using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.Audience.SubSearch
{
    /// <summary>
    /// SearchPage.xaml 的交互逻辑
    /// </summary>
    public partial class SearchPage : Page
    {
        public SearchPage()
        {
            InitializeComponent();
            this.DataContext = SearchViewModel.Instance();
            this.Unloaded += SearchPage_Unloaded;
        }

        /// <summary>
        /// Runs when the page is unloaded on navigation away, resetting the tab index on the shared
        /// view model on the UI thread.
        /// </summary>
        private void SearchPage_Unloaded(object sender, RoutedEventArgs e)
        {
            SearchViewModel.Instance().iSelectIndex = 0;
        }

        private void GameShowControl_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The item's Tag carries the LiveChannelInfo and anything else is ignored; lPuid
                // is cast to long for lUid, and the other fields copy across unchanged.
                ZENTERIX.LiveChannelInfo liveChannelInfo = (sender as FrameworkElement)?.Tag as ZENTERIX.LiveChannelInfo;
                if (liveChannelInfo != null)
                {
                    CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo()
                    {
                        lUid = (long)liveChannelInfo.lPuid,
                        lChannelId = liveChannelInfo.lTid,
                        lSubchannel = liveChannelInfo.lSid,
                        sNick = liveChannelInfo.sNick,
                        sGameName = liveChannelInfo.sGameName,
                        sLiveDesc = liveChannelInfo.sLiveIntro,
                        sAvatarUrl = liveChannelInfo.sAvatarUrl
                    });
                }
            }
            catch
            { }
        }

        private void svLive_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                ScrollViewer srcollViewer = sender as ScrollViewer;
                if (srcollViewer != null)
                {
                    // Reaching the bottom requests the next batch. When the list is shorter than
                    // the viewport both values are 0, so any ScrollChanged, including one caused
                    // by content growing, also triggers a load.
                    if (srcollViewer.VerticalOffset == srcollViewer.ScrollableHeight)
                    {
                        SearchViewModel.Instance().increaseLiveData();
                    }
                }
            }
            catch
            { }
        }

        private void svPresenter_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                ScrollViewer srcollViewer = sender as ScrollViewer;
                if (srcollViewer != null)
                {
                    // Same bottom-of-list rule as svLive_ScrollChanged, applied to the presenter
                    // results.
                    if (srcollViewer.VerticalOffset == srcollViewer.ScrollableHeight)
                    {
                        SearchViewModel.Instance().increasePresenterData();
                    }
                }
            }
            catch
            { }
        }
    }
}
