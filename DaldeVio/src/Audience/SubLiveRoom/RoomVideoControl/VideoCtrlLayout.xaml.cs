/*
 * Video control bar of the live room: play and pause, refresh, line and quality choice, volume,
 * full-video and full-screen modes, a feedback link and the bullet settings menu. Most actions
 * store a value on the shared LiveRoomViewModel or MainViewModel and then broadcast a
 * ZenterixLiveEventType through CenterUtility.MsgTo. A one-second DispatcherTimer re-enables the
 * play button after each click. A messenger registration opens the line popup when a ChangeLine
 * event arrives. The BulletSettingMenu window is created once in the constructor, then shown or
 * hidden by the bullet button's hover and click handlers.
 */
using ZenterixModuleBase;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using TimeSpan = System.TimeSpan;
using DaldeVio.Audience.SubLiveRoom.RoomBullet;
using System.Threading.Tasks;
using System.Diagnostics;
using DaldeVio.ViewModel;

namespace DaldeVio.Audience.SubLiveRoom.RoomVideoControl
{
    /// <summary>
    /// VideoCtrlLayout.xaml 的交互逻辑
    /// </summary>
    public partial class VideoCtrlLayout : Grid
    {
        /// <summary>
        /// Re-enables the play button one second after a click, so play and pause can be toggled at
        /// most about once a second.
        /// </summary>
        private DispatcherTimer PlayClickedTimer;

        /// <summary>
        /// Created once and reused. It is hidden rather than closed, so Show can be called again
        /// later.
        /// </summary>
        BulletSettingMenu bullSetMenu;

        /// <summary>
        /// Window that hosts the video controls, filled in on load from the type of the hosting
        /// window.
        /// </summary>
        public Window MainWin { get; set; }

        public VideoCtrlLayout()
        {
            InitializeComponent();

            try
            {
                
                bullSetMenu = new BulletSettingMenu();
                bullSetMenu.Owner = Window.GetWindow(this);
                bullSetMenu.SetVideoCtrl(this);

                bullSetMenu.Hide();

                // Registered with handledEventsToo set to true, so this handler still runs when
                // the button itself marks the mouse-up as handled.
                this.BulletBtn.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(this.Button_MouseLeftButtonUp), true);

                PlayClickedTimer = new DispatcherTimer();
                PlayClickedTimer.Interval = TimeSpan.FromMilliseconds(1000);
                PlayClickedTimer.Tick += PlayClickedTimer_Tick;

                // Registered with this control as recipient and the event type as token. Only
                // ChangeLine is acted on.
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), liveEvent =>
                {
                    // The change-line hint over the video (VideoChangeLine) opens the line and quality list.
                    if (liveEvent == ZenterixLiveEventType.ChangeLine)
                        linePop.IsOpen = true;
                });
            }
            catch { }
        }

        private void PlayClickedTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stops itself, so each Start produces exactly one tick.
                PlayClickedTimer.Stop();
                this.playBtn.IsEnabled = true;
            }
            catch (Exception) { }
        }

        #region MouseEvent
        private void Play_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var frameWorkEle = sender as CheckBox;

                if (frameWorkEle == null)
                    return;

                // Disabled before anything is sent, so a second click cannot arrive before the
                // timer tick.
                frameWorkEle.IsEnabled = false;

                PlayClickedTimer.Start();

                // In a Click handler IsChecked already holds the toggled state: checked means
                // pause, unchecked means resume and restart the current stream.
                if (frameWorkEle.IsChecked == true)
                {
                    CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.LIVE_SUSPEND);

                    CenterUtility.Reporter.ClickReport("Live Room /suspend");
                    GarteNo.LogUtility.MainLog.Info("Click Live Room Video Pause...");
                }
                else
                {
                    CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.LIVE_PLAY);

                    // Resuming replays PlayingStreamInfo, the currently selected stream, which
                    // StreamTextRadio_Click updates.
                    var streamRateInfo = LiveRoomViewModel.Instance().PlayingStreamInfo;

                    LiveRoomViewModel.Instance().PlayStream(streamRateInfo);

                    CenterUtility.Reporter.ClickReport("Live Room /play");
                    GarteNo.LogUtility.MainLog.Info("Click Live Room Video Play ...");
                }

            }
            catch { }
        }

        private void Fresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as FrameworkElement).IsEnabled = false;
                var button = sender as FrameworkElement;

                // After LIVE_FRESH, the current stream is restarted the same way as on resume.
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.LIVE_FRESH);//发消息给直播展示

                var streamRateInfo = LiveRoomViewModel.Instance().PlayingStreamInfo;

                LiveRoomViewModel.Instance().PlayStream(streamRateInfo);

                button.IsEnabled = true;

                CenterUtility.Reporter.ClickReport("Live Room /Refresh");
                GarteNo.LogUtility.MainLog.Info("Click Live Room Video Fresh ...");
            }
            catch { }
        }

        private void FullVedio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Switching to video-only mode is handled entirely by the main view model.
                MainViewModel.Instance().FullVedio();
            }
            catch { }
        }

        private void FullScreen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Switching to full screen is handled entirely by the main view model.
                MainViewModel.Instance().FullScreen();
            }
            catch { }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // MainWin is resolved once. Under MainWindow it is that window, and under
                // PlayToolWindow it is that window's Owner; any other host leaves it null.
                if (MainWin == null)
                {
                    var window = Window.GetWindow(this);
                    if (window.GetType() == typeof(MainWindow))
                    {
                        MainWin = window;
                    }
                    else if (window.GetType() == typeof(PlayToolWindow))
                    {
                        MainWin = window.Owner;
                    }
                }
            }
            catch (Exception) { }
        }

        private void lineStream_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the same line and quality popup that the ChangeLine event opens.
                linePop.IsOpen = true;

                CenterUtility.Reporter.ClickReport("Live Room /Picture");
                GarteNo.LogUtility.MainLog.Info("Click Live Room Line Stream...");
            }
            catch (Exception) { }
        }

        private void StreamTextRadio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                linePop.IsOpen = false;
                // Each line and quality option carries its StreamRateInfo in Tag. The popup closes
                // even when the tag is missing.
                var tag = (sender as FrameworkElement)?.Tag as StreamRateInfo;
                if (tag != null)
                {
                    // Stored before playing, so a later resume or refresh replays this choice.
                    LiveRoomViewModel.Instance().PlayingStreamInfo = tag;
                    LiveRoomViewModel.Instance().PlayStream(tag);
                }
            }
            catch { }
        }

        private void FeedBackButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo("http://blog.example/product/81"));

                CenterUtility.Reporter.ClickReport("Live Room /feedback");
                GarteNo.LogUtility.MainLog.Info("Click Live Room Video Ctrl FeedBack...");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The cast truncates the slider value, so 37.8 is stored as 37.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Only the event is sent here; receivers read the level from the view model
                // instead of from e.NewValue, so the level is stored there first.
                LiveRoomViewModel.Instance().LiveVolume = (int)e.NewValue;
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.LIVE_VOLUME);
            }
            catch { }
        }

        private void VolumeOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unmuting restores the level that VolumeClose_Click saved.
                LiveRoomViewModel.Instance().LiveVolume = LiveRoomViewModel.Instance().OldLiveVolume;
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.LIVE_VOLUME);
            }
            catch { }
        }

        private void VolumeClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved before zeroing so unmute can restore it. Muting twice in a row would save
                // 0.
                LiveRoomViewModel.Instance().OldLiveVolume = LiveRoomViewModel.Instance().LiveVolume;
                LiveRoomViewModel.Instance().LiveVolume = 0;
                CenterUtility.MsgTo(ZenterixModuleBase.ZenterixLiveEventType.LIVE_VOLUME);

            }
            catch { }
        }



        /// <summary>
        /// Set to true on hover or on a click while receiving is on. The leave handler clears it
        /// after its delay.
        /// </summary>
        public bool IsBulletBtnEnter { get; set; }

        private async void BulletBtn_MouseEnter(object sender, RoutedEventArgs e)
        {
            try
            {

                IsBulletBtnEnter = true;

                // After 300 ms the menu appears only if bRecvFlag is set and the menu is not
                // already visible. The flag is not checked again after the delay.
                await Task.Delay(300);

                if (!BulletViewModel.Instance().bRecvFlag)
                    return;

                var point = Mouse.GetPosition(BulletBtn);
                Point controlLocation = BulletBtn.PointToScreen(new Point(0, 0));

                if (bullSetMenu.IsVisible)
                    return;

                // PointToScreen gives device pixels, so dividing by dDpiScale gives window units,
                // and the menu is offset 135 left and 215 up. For example, at scale 1.5 a button
                // at (900, 600) puts the menu at (465, 185).
                bullSetMenu.Left = controlLocation.X / CenterUtility.dDpiScale - 135;
                bullSetMenu.Top = controlLocation.Y / CenterUtility.dDpiScale - 215;

                bullSetMenu.Show();
            }
            catch { }
        }

        private async void BulletBtn_MouseLeave(object sender, RoutedEventArgs e)
        {
            try
            {
                // The delay lets the pointer move onto the menu. If the menu reports IsMouseEnter,
                // it stays open.
                await Task.Delay(300);

                IsBulletBtnEnter = false;

                if (bullSetMenu.IsMouseEnter)
                    return;

                bullSetMenu.Hide();
            }
            catch { }
        }

        /// <summary>
        /// Click path for the bullet button. When bRecvFlag is set, it shows the menu at once, with
        /// the same placement as the hover handler but no delay. Otherwise it clears the hover flag
        /// and hides the menu.
        /// </summary>
        private void Button_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (BulletViewModel.Instance().bRecvFlag)
                {
                    IsBulletBtnEnter = true;

                    var point = Mouse.GetPosition(BulletBtn);
                    Point controlLocation = BulletBtn.PointToScreen(new Point(0, 0));

                    if (bullSetMenu.IsVisible)
                        return;

                    bullSetMenu.Left = controlLocation.X / CenterUtility.dDpiScale - 135;
                    bullSetMenu.Top = controlLocation.Y / CenterUtility.dDpiScale - 215;

                    bullSetMenu.Show();
                }
                else
                {
                    IsBulletBtnEnter = false;
                    bullSetMenu.Hide();
                }
            }
            catch { }
        }


        #endregion
    }
}
