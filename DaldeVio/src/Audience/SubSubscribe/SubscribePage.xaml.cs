/*
 * Shows the subscription list bound to the SubscribeViewModel singleton, loading it when the page
 * loads and reloading it on REFRESH_SUBSCRIBE events while the page is visible. Clicking an item
 * copies its fields into a GameLiveInfo, asks CenterUtility to open that live room, and reports
 * the click. A logout while the page is visible sends the user to the home page.
 */
using ZenterixModuleBase;
using MiriTix;
using System;
using System.Windows;
using System.Windows.Controls;


namespace DaldeVio.Audience.SubSubscribe
{
    /// <summary>
    /// SubscribePage.xaml 的交互逻辑
    /// </summary>
    public partial class SubscribePage : Page
    {
        public SubscribePage()
        {
            try
            {
                InitializeComponent();
                this.DataContext = SubscribeViewModel.Instance();
                // Subscribed each time a page is constructed; the handler checks IsVisible, so
                // only a displayed page navigates away.
                CenterUtility.EventLoginOut += CenterUtility_EventLoginOut;
            }
            catch (Exception) { }
        }

        private void CenterUtility_EventLoginOut(object sender, object e)
        {
            try
            {
                if(this.IsVisible)
                {
                    CenterUtility.NavToPage(typeof(DaldeVio.Audience.SubHome.HomePage), "");
                }
            }
            catch (Exception) { }
        }

        //show live room
        private void SubscribeShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each clickable element carries its SubscribeItem in Tag; a missing Tag or one of
                // another type ends the handler.
                SubscribeItem subscribe = (sender as FrameworkElement).Tag as SubscribeItem;
                if (subscribe == null) { return; }
                // lTid and lSid become lChannelId and lSubchannel, the fields AudiencePage
                // registers with when it receives a GameLiveInfo.
                CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo()
                {
                    lUid = subscribe.lUid,
                    lChannelId = subscribe.lTid,
                    lSubchannel = subscribe.lSid,
                    sNick = subscribe.sNick,
                    sGameName = subscribe.sGameName,
                    sLiveDesc = subscribe.sLiveDesc,
                    sAvatarUrl = subscribe.sIconUri
                });

                CenterUtility.Reporter.ClickReport("Subscribe/Enter the Live Room");
                GarteNo.LogUtility.MainLog.Info("Enter Live Room From Subscribe Page... ");
            }
            catch
            {
            }
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is fetched before the messenger registration, so REFRESH_SUBSCRIBE
                // events that arrive during the first fetch are not handled.
                await SubscribeViewModel.Instance().GetSubscribeList();
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ZenterixModuleBase.ZenterixLiveEventType>(this, typeof(ZenterixModuleBase.ZenterixLiveEventType), async(obj) =>
                {
                    try
                    {
                        // Uses the same typeof(ZenterixLiveEventType) token as AudiencePage, so
                        // both receive the same live events; only a visible page refreshes.
                        if (IsVisible && obj == ZenterixModuleBase.ZenterixLiveEventType.REFRESH_SUBSCRIBE)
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
    /// One subscription row; lTid and lSid identify the channel, and sIconUri becomes the avatar
    /// URL when the room is opened.
    /// </summary>
    public class SubscribeItem
    {
        public long lUid { get; set; }
        public long lTid { get; set; }
        public long lSid { get; set; }
        public bool bLive { get; set; }
        public string sCount { get; set; }
        public string sNick { get; set; }
        public string sLiveDesc { get; set; }
        public string sGameName { get; set; }
        public string sIconUri { get; set; }
    }
}
