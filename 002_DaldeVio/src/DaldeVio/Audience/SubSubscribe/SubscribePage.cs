/*
 * Shows the user's subscriptions from the SubscribeViewModel singleton. Loading the page fetches
 * the list and then registers to fetch it again on each HLET_RELOADSUBSCRIBE event while the page
 * is visible. Clicking an item copies its fields into a GameLiveInfo and opens that live room
 * through CenterUtility.NavToPlay.
 */
using ZenterixModuleBase;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DaldeVio.Audience.SubSubscribe
{
    public partial class SubscribePage : Page, IComponentConnector, IStyleConnector
    {
        public SubscribePage()
        {
            this.InitializeComponent();
            this.DataContext = SubscribeViewModel.Instance();
        }

        private void SubscribeShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender is cast without a null check. A sender that is not a FrameworkElement
                // throws, and the empty catch drops the click.
                SubscribeItem si = (sender as FrameworkElement).Tag as SubscribeItem;
                if (si == null) { return; }

                // sIconUri is passed on as the avatar URL; the other fields keep their meaning.
                CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo()
                {
                    lUid = si.lUid,
                    lChannelId = si.lTid,
                    lSubchannel = si.lSid,
                    sNick = si.sNick,
                    sGameName = si.sGameName,
                    sLiveDesc = si.sLiveDesc,
                    sAvatarUrl = si.sIconUri,
                });
            }
            catch { }
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is fetched before the reload handler is registered, so a reload event
                // during this first fetch is not handled.
                await SubscribeViewModel.Instance().GetSubscribeList();

                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), async (obj) =>
                {
                    try
                    {
                        // A hidden page ignores reload events.
                        if (this.IsVisible && obj == ZenterixLiveEventType.HLET_RELOADSUBSCRIBE)
                        {
                            await SubscribeViewModel.Instance().GetSubscribeList();
                        }
                    }
                    catch { }
                });
            }
            catch { }
        }
    }

    /// <summary>
    /// One row of the subscription list. The click handler copies its ids, nick, game name,
    /// description and icon into the play request.
    /// </summary>
    public class SubscribeItem
    {
        public Int64 lUid { get; set; }
        public Int64 lTid { get; set; }
        public Int64 lSid { get; set; }
        public Boolean bLive { get; set; }
        public String sCount { get; set; }
        public String sNick { get; set; }
        public String sLiveDesc { get; set; }
        public String sGameName { get; set; }
        public String sIconUri { get; set; }
    }
}
