/*
 * Shows the live streams of one game, whose id is given through the GameID dependency property.
 * The list is fetched each time the control becomes visible and cleared when it is hidden, unless
 * it was hidden because a stream was opened. Reaching the bottom of the scroll viewer loads more
 * items. Clicking a stream sends a PlayVideoMessage, which other listeners such as the history
 * recorder pick up.
 */
using System; 
using System.Windows;
using System.Windows.Controls; 
using MiriTix;
using Zenterix.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace Zenterix.Views
{
    /// <summary>
    /// SubCategoryView.xaml 的交互逻辑
    /// </summary>
    public partial class SubCategoryView : UserControl
    {
        public int GameID
        {
            get { return (int)GetValue(GameIDProperty); }
            set { SetValue(GameIDProperty, value); }
        }

        /// <summary>
        /// The metadata gives no default value, so GameID reads 0 until it is set.
        /// </summary>
        public static readonly DependencyProperty GameIDProperty =
            DependencyProperty.Register(
            "GameID",
            typeof(int),
            typeof(SubCategoryView),
            new PropertyMetadata( new PropertyChangedCallback(OnGameIDCallback))
            );

        private static void OnGameIDCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SubCategoryView).GameID = int.Parse(e.NewValue.ToString());           
        }
        
         
        #region GameCategoryModel属性数据源构造<GameID,showData>
        /// <summary>
        /// Per-control view model used as the DataContext. bRefresh decides whether hiding the
        /// control clears the loaded list.
        /// </summary>
        GameCategoryModel vm = new GameCategoryModel(); 
        bool bRefresh = true;
        public SubCategoryView()
        {
            InitializeComponent();
            this.DataContext = vm;
        }
        private async void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible rearms bRefresh and loads streams for the current GameID.
            if(bool.Parse( e.NewValue.ToString()))
            {
                bRefresh = true;
                await vm.reqData(GameID, 120);
            }
            else
            {
                // On hide, the view returns to the top. The list is cleared only if no stream was
                // clicked since the control was last shown.
                svGame.ScrollToHome();
                if(bRefresh)
                {
                    vm.CleanPart(); 
                    liveItems.Items.Refresh();
                }
            }
            
        }
        #endregion
        private void LibGameAvatarCtrl_Click(object sender, RoutedEventArgs e)
        {
            GameShowControl ctrl = sender as GameShowControl;

            if(ctrl == null)
            {
                return;
            }

            ZENTERIX.GameLiveInfo liveInfo = ctrl.Tag as ZENTERIX.GameLiveInfo;
            if (liveInfo == null)
            {
                return;
            }
            // Cleared before the message is sent, so the hide that follows opening a stream keeps
            // the current list.
            bRefresh = false;
            PlayVideoMessage play = new PlayVideoMessage();
            play.SubSid = liveInfo.lSubchannel;
            play.TopSid = liveInfo.lChannelId;
            play.Uid = liveInfo.lUid;

            play.Nick = liveInfo.sNick;
            play.GameId = liveInfo.iGameId;

            // An empty full game name falls back to the short name.
            play.GameName = liveInfo.sGameName != "" ? liveInfo.sGameName : liveInfo.sGameShortName;
            play.lAttendeeCount = liveInfo.iAttendeeCount;//在线
            play.sAvarUri = liveInfo.sAvatarUrl;//图片
            play.sVideoUri = liveInfo.sVideoCaptureUrl;

            play.sLiveDesc = liveInfo.sLiveDesc;
             

            Messenger.Default.Send(play);
        }

        private void svGame_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var sv = sender as ScrollViewer;
            // Fires only when the offset equals the scrollable height exactly, that is, at the
            // very bottom.
            if(sv != null && sv.VerticalOffset == sv.ScrollableHeight)
            {
               vm.increaseGameLive();
            }
        }

        private async void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                svGame.ScrollToHome();
                // Scrolls to the top first, then reloads with the extra true argument. Any
                // exception from the request is swallowed.
                await vm.reqData(GameID, 120, true);
            }
            catch {
             
            }
            
        }
    }
}
