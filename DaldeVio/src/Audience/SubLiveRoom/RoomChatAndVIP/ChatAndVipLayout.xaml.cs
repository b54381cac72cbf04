/*
 * Switches between a chat-plus-VIP view and a chat-only view as live-show events arrive through
 * MVVM Light's Messenger. The constructor binds a view model from the LiveRoomViewModel singleton
 * and gives it the banner flyout control. The SizeChanged handler keeps that flyout sized to the
 * grid.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GalaSoft.MvvmLight.Messaging;
using DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.MobileBind;
using ZenterixModuleBase;
using RenriTro.GiftEffect;
using MiriTix;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
	/// <summary>
	/// ChatAndVipLayout.xaml 的交互逻辑
	/// </summary>
	public partial class ChatAndVipLayout : Grid, IComponentConnector
	{
		private ChatAndVipViewModel vm;

		public ChatAndVipLayout()
		{
			this.InitializeComponent();
			this.vm = LiveRoomViewModel.Instance().ResetChatVipViewModel();
			base.DataContext = this.vm;
			// The view model receives the flyout control so it can drive it directly.
			this.vm._flyoutCtrl = this.BannerFlyoutCtrl;
			// Passing typeof(ZenterixLiveEventType) as the token means only messages sent with
			// that same token reach this handler.
			Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), delegate(ZenterixLiveEventType obj)
			{
				try
				{
					// Event values other than these three leave the layout unchanged.
					if (obj == ZenterixLiveEventType.LVET_LIVESHOW_START)
					{
						this.radioChat.IsChecked = new bool?(true);
						this.BothGrid.Visibility = Visibility.Visible;
						this.OnlyChatGrid.Visibility = Visibility.Hidden;
						this.EffectBannerCtrl.Visibility = Visibility.Hidden;
						this.MobileWnd.Visibility = Visibility.Hidden;
					}
					else if (obj == ZenterixLiveEventType.LVET_LIVESHOW_END)
					{
						this.BothGrid.Visibility = Visibility.Hidden;
						this.OnlyChatGrid.Visibility = Visibility.Visible;
						this.EffectBannerCtrl.Visibility = Visibility.Hidden;
						this.MobileWnd.Visibility = Visibility.Hidden;
					}
					else if (obj == ZenterixLiveEventType.LVET_PRESENT_END)
					{
						this.EffectBannerCtrl.Visibility = Visibility.Hidden;
						this.EffectBannerCtrl.CleanEffect();
						this.MobileWnd.Visibility = Visibility.Hidden;
					}
				}
				// ignore all
				catch {}
			});
		}

		private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				this.BannerFlyoutCtrl.Width = this.ActualWidth;
				// The height is the grid height minus a fixed 90 pixels, so a 600-pixel grid gives
				// 510.
				this.BannerFlyoutCtrl.Height = ActualHeight - 32 - 58;
			}
			catch (Exception)
			{
			}
		}
	}
}
