/*
 * A small notice window that shows one tip for at most eight seconds. Initialize stores the text,
 * and Loaded puts it on the label and starts the timer. The first tick stops the timer and closes
 * the window; the close button and Unloaded stop the timer as well.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.RoomManager.Views
{
    /// <summary>
    /// RoomMgrTipsWnd.xaml 的交互逻辑
    /// </summary>
    public partial class RoomMgrTipsWnd : Window
    {
        private string Tip = "";

        /// <summary>
        /// Single-shot in effect: it is stopped on its first tick, by the close button, or on
        /// unload.
        /// </summary>
        private DispatcherTimer ShowTimer;

        public RoomMgrTipsWnd()
        {
            this.InitializeComponent();

            this.ShowTimer = new DispatcherTimer();
            this.ShowTimer.Interval = TimeSpan.FromSeconds(8);
            this.ShowTimer.Tick += new EventHandler(ShowTimer_Tick);
        }

        private void ShowTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping before closing keeps the timer from ticking again against a window that
                // is already closed.
                this.ShowTimer.Stop();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Must be called before the window loads, because the text is copied to the label only
        /// once, in Window_Loaded.
        /// </summary>
        public void Initialize(string content)
        {
            try
            {
                this.Tip = content;
            }
            catch (Exception)
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TipLabel.Content = this.Tip;
                this.ShowTimer.Start();
            }
            catch (Exception)
            {
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.ShowTimer.IsEnabled)
                {
                    this.ShowTimer.Stop();
                }

                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops the timer even if the window goes away without the close button or a tick.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.ShowTimer.IsEnabled)
                {
                    this.ShowTimer.Stop();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
