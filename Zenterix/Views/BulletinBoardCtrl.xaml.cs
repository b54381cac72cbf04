/*
 * Once loaded, the control waits two seconds, then asks the shared play view model to fetch the
 * live announcement.
 */
using Zenterix.ViewModel;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Zenterix.Views
{
	public partial class BulletinBoardCtrl : UserControl
	{
		public BulletinBoardCtrl()
		{
			InitializeComponent();
		}

		private async void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The empty catch discards every failure, which would otherwise be rethrown from this
			// async void handler.
			try
			{
				await Task.Delay(TimeSpan.FromSeconds(2.0));
				await PlayViewModel.Instance().GetLiveAnnouncementAsync();
			}
			catch
			{
			}
		}
	}
}
