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
	public class BulletinBoardCtrl : UserControl, IComponentConnector
	{
		private bool _contentLoaded;

		public BulletinBoardCtrl()
		{
			InitializeComponent();
		}

		private async void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				await Task.Delay(TimeSpan.FromSeconds(2.0));
				await PlayViewModel.Instance().GetLiveAnnouncementAsync();
			}
			catch
			{
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Application.LoadComponent(this, new Uri("/Zenterix;component/views/bulletinboardctrl.xaml", UriKind.Relative));
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				((BulletinBoardCtrl)target).Loaded += UserControl_Loaded;
			}
			else
			{
				_contentLoaded = true;
			}
		}
	}
}
