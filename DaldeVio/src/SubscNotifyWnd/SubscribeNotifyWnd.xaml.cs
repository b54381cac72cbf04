/*
 * Shows the live-start notification window at the bottom-right of the work area and hides it after
 * a 30-second countdown or a button press. It owns its SubscribeNotifyViewModel as DataContext and
 * listens on the Messenger token typeof(WSBeginLivePopupMsg) for the "ShowSubsNotifyWnd" string
 * that the view model sends. Each such message resets the count, positions and shows the window,
 * and starts a one-second DispatcherTimer whose ticks rewrite VM.CountDown. The window is only
 * hidden, never closed, so the same instance can be shown again by the next message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ZENTERIX;
using GarteNo;
using GalaSoft.MvvmLight.Threading;

namespace DaldeVio.SubscNotifyWnd
{
    /// <summary>
    /// SubscribeNotifyWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SubscribeNotifyWnd : Window
    {
        DispatcherTimer AutoCloseTimer;
        SubscribeNotifyViewModel VM;
        //默认30s倒计时
        int TimerCount = 30;

        public SubscribeNotifyWnd()
        {
            this.InitializeComponent();
            //设置viewModel
            VM = new SubscribeNotifyViewModel();
            this.DataContext = VM;

            //设置定时器
            AutoCloseTimer = new DispatcherTimer();
            AutoCloseTimer.Interval = TimeSpan.FromSeconds(1);
            AutoCloseTimer.Tick += AutoCloseTimer_Tick;

            //接收开播提醒
            Messenger.Default.Register<string>(this, typeof(WSBeginLivePopupMsg), cmd =>
            {
                try
                {
                    if (cmd == "ShowSubsNotifyWnd")
                    {
                        // Resetting here gives a new message a full 30 seconds even when the
                        // window is already showing and counting.
                        TimerCount = 30;
                        if (VM != null)
                            VM.CountDown = "30s后自动关闭";

                        // Divides the work-area size by CenterUtility.dDpiScale and subtracts the
                        // window size to put the window at the bottom-right. For example, a width
                        // of 1920 at scale 1.5 with Width 300 gives Left = 1280 - 300 = 980.
                        Left = System.Windows.SystemParameters.WorkArea.Width / CenterUtility.dDpiScale - this.Width;
                        Top = System.Windows.SystemParameters.WorkArea.Height / CenterUtility.dDpiScale - this.Height;
                        this.Show();
                        AutoCloseTimer.Start();
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// 每秒定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoCloseTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Counting down from 30, the first tick shows "29s" and the thirtieth tick reaches
                // 0, which stops the timer and hides the window.
                TimerCount--;
                if (VM != null)
                {
                    string labelCountDown = string.Format("{0}s后自动关闭", TimerCount);
                    VM.CountDown = labelCountDown;
                }

                if (this.TimerCount == 0)
                {
                    AutoCloseTimer.Stop();
                    this.Hide();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AutoCloseTimer.IsEnabled)
                    AutoCloseTimer.Stop();

                // Hide rather than Close, because a closed WPF window cannot be shown again when
                // the next message arrives.
                this.Hide();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 观看按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatchButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Brings the main window forward before navigating so the playback view is
                // visible.
                System.Windows.Application.Current.MainWindow.Activate();

                // Maps popup fields to GameLiveInfo: lPid to lUid, lSid to lChannelId, lSubSid to
                // lSubchannel and sNickName to sNick.
                if (VM != null && VM.PopupMsg != null)
                    CenterUtility.NavToPlay(new GameLiveInfo() { lUid = VM.PopupMsg.lPid, lChannelId = VM.PopupMsg.lSid, lSubchannel = VM.PopupMsg.lSubSid, sNick = VM.PopupMsg.sNickName });

                if (AutoCloseTimer.IsEnabled)
                    AutoCloseTimer.Stop();

                this.Hide();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // DragMove throws unless the left button is down, so it runs only while pressed;
                // this lets the window be dragged from its body.
                if (e.ButtonState == MouseButtonState.Pressed)
                    this.DragMove();
            }
            catch (Exception)
            {
            }
        }
    }
}
