/*
 * Shows a button that toggles the gamble window (GambleWnd) just above this control, and shows
 * settlement results. It listens on the messenger for string commands: "CloseGambleWnd" closes the
 * gamble window, and "ShowSettleWnd" reuses or creates a GambleResultWnd and passes it the new
 * settle info. The gamble window follows the host window while it moves. It closes on logout, on a
 * change in the host window's state, and when this control or its button changes visibility. Both
 * popups are owned by the view model's ParentWindow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using System.Timers;
using TorroRex.ViewModel;
using System.Windows.Interop;

namespace TorroRex.Views
{
    public partial class GambleCtrl : UserControl
    {
        private GambleWnd GambleWindow = null;

        private GambleResultWnd SettleWnd = null;

        /// <summary>
        /// Optional check set by the host. When set and it returns false, the click does nothing;
        /// when null, no check runs.
        /// </summary>
        public Func<Boolean> IsFuncLogin { get; set; }

        public GambleCtrl()
        {
            try
            {
                InitializeComponent();
                this.DataContext = ViewModel.GambleViewModel.Instance();

                Messenger.Default.Register<String>(this, (String cmd) =>
                {
                    if (cmd == "CloseGambleWnd")
                    {
                        CloseGambleWnd();
                    }
                    else if (cmd == "ShowSettleWnd")
                    {
                        // A result window that is still visible is reused, so new settle info goes
                        // to the one already shown. Otherwise a new window is created first.
                        if (SettleWnd == null || !SettleWnd.IsVisible)
                        {
                            SettleWnd = new GambleResultWnd();
                            SettleWnd.Owner = ViewModel.GambleViewModel.Instance().ParentWindow;
                        }
                        SettleWnd.NewSettleInfoCome();
                    }
                });
            }
            catch (Exception ex)
            {

            }
        }

        #region 处理话题窗口Show和Hide

        private void GambleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/quiz");

                if (IsFuncLogin != null)
                {
                    if (IsFuncLogin() == false)
                        return;
                }

                // Works as a toggle: a visible window is closed and the field cleared, otherwise a
                // new window is opened.
                if (GambleWindow != null && GambleWindow.IsVisible)
                {
                    GambleWindow.Close();
                    GambleWindow = null;
                }
                else
                {
                    GambleWindow = new GambleWnd();
                    GambleWindow.Owner = ViewModel.GambleViewModel.Instance().ParentWindow;
                    GambleWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    
                    // Divides the screen point by the rate from GetDPI. Worked example: a point of
                    // (1300, 900), a rate of 1.25 and a window Height of 400 give Left 975 and Top
                    // 320. The window's bottom meets this control's top, shifted 65 units to the
                    // left.
                    Point Pt = this.PointToScreen(new Point(0, 0));
                    Double Rate = GambleViewModel.Instance().GetDPI();
                    GambleWindow.Left = Pt.X / Rate - 65;
                    GambleWindow.Top = Pt.Y / Rate - GambleWindow.Height;
                    GambleWindow.Show();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Window MainWnd = Window.GetWindow(this);
                if (MainWnd != null)
                {
                    MainWnd.LocationChanged += new EventHandler(MainWnd_LocationChanged);
                    MainWnd.StateChanged += new EventHandler(MainWnd_StateChanged);
                }

                // A logout closes the gamble window.
                VelraNor.LoginServer.Server.EventLoginOut += new EventHandler<object>(Server_EventLoginOut);
            }
            catch (Exception ex)
            {

            }
        }

        #region 监听登录状态

        private void Server_EventLoginOut(object sender, object e)
        {
            try
            {
                CloseGambleWnd();
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region 监听窗口状态

        /// <summary>
        /// Any change of the host window's state, such as minimise, maximise or restore, closes the
        /// gamble window.
        /// </summary>
        private void MainWnd_StateChanged(object sender, EventArgs e)
        {
            try
            {
                CloseGambleWnd();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Moves the open gamble window with the same formula as the click handler, so it stays
        /// above this control.
        /// </summary>
        private void MainWnd_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (GambleWindow != null && GambleWindow.IsVisible)
                {
                    Point Pt = this.PointToScreen(new Point(0, 0));
                    Double Rate = GambleViewModel.Instance().GetDPI();    
                    GambleWindow.Left = Pt.X / Rate - 65;
                    GambleWindow.Top = Pt.Y / Rate - GambleWindow.Height;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Hiding or showing this control closes the gamble window.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                CloseGambleWnd();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// A change in the button's visibility also closes the gamble window.
        /// </summary>
        private void GambleButton_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                CloseGambleWnd();
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Shared close path. It clears the field so the next button click opens a new window.
        /// </summary>
        private void CloseGambleWnd()
        {
            try
            {
                if (GambleWindow != null && GambleWindow.IsVisible)
                {
                    GambleWindow.Close();
                    GambleWindow = null;
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #endregion
    }
}
