/*
 * Code-behind for the login window: it binds to the shared login view model, closes itself when
 * LoginServer reports a successful login, and calls Cleanup on that view model whenever it closes.
 * Dragging with the left button moves the window.
 */
using GalaSoft.MvvmLight.Threading;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace VelraNor
{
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
                LoginServer.Server.EventLoginSuccess += OnEventLoginSuccess;
            }
            catch
            {

            }
        }
        private void OnEventLoginSuccess(object sender, object e)
        {
            try
            {
                // CheckBeginInvokeOnUI runs Close at once when already on the UI thread and
                // otherwise queues it to the dispatcher, since a WPF window may only be closed
                // from its own thread.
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
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch
            {
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (LoginServer.Server.LoginVM != null)
                {
                    // Runs on every close path, including the close button and a successful login.
                    LoginServer.Server.LoginVM.Cleanup();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
