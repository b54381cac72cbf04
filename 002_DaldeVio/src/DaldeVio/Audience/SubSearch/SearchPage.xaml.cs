/*
 * Results page bound to the same SearchViewModel singleton as the search box. Clicking a
 * live-channel item converts its LiveChannelInfo into a GameLiveInfo for playback. Scrolling
 * either list to its bottom appends the next slice from the last search response held by the view
 * model.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using DaldeVio.LocalProtocol;
using TelriTia;
using ZENTERIX;
using Wup.Jce;

namespace DaldeVio.Audience.SubSearch
{
	public partial class SearchPage : Page
	{
		public SearchPage()
		{
			this.InitializeComponent();
			base.DataContext = SearchViewModel.Instance();
		}

		/// <summary>
		/// The finalizer runs at an unpredictable time after the page is released, and it resets
		/// the shared selected index to 0.
		/// </summary>
		~SearchPage()
		{
			SearchViewModel.Instance().iSelectIndex = 0;
		}

		private void GameShowControl_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				LiveChannelInfo liveChannelInfo = (sender as FrameworkElement)?.Tag as LiveChannelInfo;
				if (liveChannelInfo != null)
				{
					// Field names differ between the two types: lPuid becomes lUid with a cast to
					// long, lTid the channel, lSid the subchannel, and sLiveIntro the description.
					CenterUtility.NavToPlay(new GameLiveInfo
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
			{
			}
		}

		private void svLive_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			try
			{
				ScrollViewer scrollViewer = sender as ScrollViewer;
				// Each scroll event that lands exactly at the bottom asks for one more slice; once
				// the response is exhausted the call adds nothing.
				if (scrollViewer != null && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
				{
					SearchViewModel.Instance().increaseLiveData();
				}
			}
			catch
			{
			}
		}

		private void svPresenter_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			try
			{
				ScrollViewer scrollViewer = sender as ScrollViewer;
				if (scrollViewer != null && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
				{
					SearchViewModel.Instance().increasePresenterData();
				}
			}
			catch
			{
			}
		}
	}
}
