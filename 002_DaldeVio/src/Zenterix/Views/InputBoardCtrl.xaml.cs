using GalaSoft.MvvmLight.Threading;
using Zenterix.ViewModel;
using ZenterixLib;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace Zenterix.Views
{
	public class InputBoardCtrl : UserControl, IComponentConnector
	{
		private PlayViewModel vm;

		internal TextBox tb;

		internal Popup loginPopup;

		private bool _contentLoaded;

		public InputBoardCtrl()
		{
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			vm = (PlayViewModel)base.DataContext;
			WpfLoginModel.LoginServer.Instance().EventLoginSuccess += InputBoardCtrl_EventLoginSuccess;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			WpfLoginModel.LoginServer.Instance().EventLoginSuccess -= InputBoardCtrl_EventLoginSuccess;
			tb.Text = "";
		}

		private void InputBoardCtrl_EventLoginSuccess(object sender, object e)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(delegate
			{
				if (loginPopup.IsOpen)
				{
					loginPopup.IsOpen = false;
				}
			});
		}

		private void SendMessage()
		{
			if (vm?.AuditorNotice != null && vm.AuditorNotice.iUserType == 3)
			{
				LibMessageBox.Show(vm.AuditorNotice.sSendMessageTips, true);
			}
			else
			{
				string txt = tb.Text;
				if (txt.Length > 0)
				{
					vm?.SendMessageAsysnc(txt);
					tb.Text = "";
				}
			}
		}

		private void SendBtn_Click(object sender, RoutedEventArgs e)
		{
			SendMessage();
		}

		private void LoginBtn_Click(object sender, RoutedEventArgs e)
		{
			loginPopup.IsOpen = true;
		}

		private void tb_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				SendMessage();
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Application.LoadComponent(this, new Uri("/Zenterix;component/views/inputboardctrl.xaml", UriKind.Relative));
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((InputBoardCtrl)target).Loaded += UserControl_Loaded;
				((InputBoardCtrl)target).Unloaded += UserControl_Unloaded;
				break;
			case 2:
				tb = (TextBox)target;
				tb.KeyDown += tb_KeyDown;
				break;
			case 3:
				((LibLoginTipButton)target).Click += LoginBtn_Click;
				break;
			case 4:
				loginPopup = (Popup)target;
				break;
			case 5:
				((Button)target).Click += SendBtn_Click;
				break;
			default:
				_contentLoaded = true;
				break;
			}
		}
	}
}
