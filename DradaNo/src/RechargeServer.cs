/*
 * Lazily creates one shared instance whose ShowRechargeWnd opens the recharge window as a modal
 * dialog owned by the main window, swallowing any failure.
 */
using System;
using System.Windows;
using DradaNo.Views;

namespace DradaNo
{
	public class RechargeServer
	{
        private static RechargeServer _instance;
        public static RechargeServer Instance()
        {
            return _instance ?? (_instance = new RechargeServer());
        }

        public void ShowRechargeWnd()
        {
            try
            {
               RechargeWnd wnd=new RechargeWnd {Owner = Application.Current.MainWindow};
               // Blocks until the user closes the window.
               wnd.ShowDialog();
            }
            catch (Exception)
            {
            }
        }
	}
}
