/*
 * Drives the chat input bar. The Send button or the Return key submits the box's text through the
 * view model taken from DataContext. While the control is loaded it listens for login success and
 * closes the login popup; unloading detaches that handler and clears the box.
 */
using GalaSoft.MvvmLight.Threading;
using Zenterix.ViewModel;
using ZalroVik;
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
	public partial class InputBoardCtrl : UserControl
	{
		private PlayViewModel vm;

		public InputBoardCtrl()
		{
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			vm = (PlayViewModel)base.DataContext;
			VelraNor.LoginServer.Server.EventLoginSuccess += InputBoardCtrl_EventLoginSuccess;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// Removing the handler pairs with Loaded's subscription, so a later reload does not
			// add a second one.
			VelraNor.LoginServer.Server.EventLoginSuccess -= InputBoardCtrl_EventLoginSuccess;
			tb.Text = "";
		}

		private void InputBoardCtrl_EventLoginSuccess(object sender, object e)
		{
			// The dispatcher helper runs this at once on the UI thread, or queues it there, before
			// the popup is touched.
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
			// A user type of 3 only sees the notice's tip, and the typed text stays in the box.
			if (vm?.AuditorNotice != null && vm.AuditorNotice.iUserType == 3)
			{
				LibMessageBox.Show(vm.AuditorNotice.sSendMessageTips, true);
			}
			else
			{
				string txt = tb.Text;
				// Empty text sends nothing. The box is cleared as soon as the send is started,
				// without awaiting it.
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
	}
}
