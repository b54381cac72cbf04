/*
 * Code-behind for a page showing live listings from its own LiveViewModel. It requests data when
 * the page loads and again whenever a FinishLive message arrives while the page is visible. It
 * asks the view model for more items once the scroll viewer reaches the bottom, and it opens
 * playback for a clicked item.
 */
using System.Windows;
using System.Windows.Controls; 
using ZenterixModuleBase;
using ZENTERIX;
using GalaSoft.MvvmLight.Messaging;

namespace DaldeVio.Audience.SubLive
{
	public partial class LivePage : Page
	{
		public LiveViewModel vm { get; set; } = null;

		public LivePage()
		{
			this.InitializeComponent();
			this.vm = new LiveViewModel();
			base.DataContext = this.vm;
		}

		~LivePage()
		{
		}

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				this.vm.reqData(false, 1000);
				// The page itself is the recipient token, so the handler lives as long as that
				// registration does; the IsVisible check keeps a hidden page from reloading.
				Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), delegate(ZenterixLiveEventType obj)
				{
				    try
				    {
				        if (IsVisible && obj == ZenterixLiveEventType.FinishLive)
				        {
				            vm?.reqData(false, 1000);
				        }
				    }
				    catch
				    {
				    }
				});
			}
			catch
			{
			}
		}

		private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			try
			{
				ScrollViewer scrollViewer = sender as ScrollViewer;
				// Exact equality marks the bottom. A viewer with nothing to scroll has both values
				// at 0, so any scroll change there also calls IncreaseLive.
				if (scrollViewer != null && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
				{
					this.vm.IncreaseLive();
				}
			}
			catch
			{
			}
		}

		private void GameShowControl_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The clicked control's Tag carries the GameLiveInfo; if sender is not a Control
				// the cast throws and the catch ignores it.
				GameLiveInfo liveInfo = (sender as Control).Tag as GameLiveInfo;
				CenterUtility.NavToPlay(liveInfo);
			}
			catch
			{
			}
		}
	}
}
