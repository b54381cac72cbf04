/*
 * Hosts the sign-in window. It binds to the shared LoginServer.Server.LoginVM, and on
 * initialization it resets that view model and reports a page view. It closes itself when the
 * server raises EventLoginSuccess, and the user can drag it with the left mouse button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Threading;
using MelreTia;

namespace VelraNor.Views
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();

            this.DataContext = LoginServer.Server.LoginVM;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().NormalReport("PageView/Sign in page");

                LoginServer.Server.EventLoginSuccess += OnEventLoginSuccess;
                // Unsubscribing on Closed stops the long-lived server from holding, and later
                // calling, a window that is already gone.
                Closed += (s, a) => LoginServer.Server.EventLoginSuccess -= OnEventLoginSuccess;
                //reset
                LoginServer.Server.LoginVM.Cleanup();
            }
            catch
            {

            }
        }

        void OnEventLoginSuccess(object sender, object e)
        {
            try
            {
                // Close must run on the UI thread; CheckBeginInvokeOnUI runs it directly when
                // already there and otherwise queues it on the dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.Close();
                });
            }
            catch
            {

            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws unless the left button is down, hence the state check.
            if (e.ButtonState == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch
            {

            }
        }
    }
}
