/*
 * Hosts the VLC player for a live room and keeps a floating tool window over it. The constructor
 * binds the page to the shared LiveRoomViewModel and hands it Play and Stop as callbacks, so the
 * view model can start and stop playback. It also subscribes to live-room messages that close,
 * pause, stop, resume or change the volume of the player. Page_Loaded creates the tool window once
 * and registers ArrangeCtrl with the main view model. The resize and visibility handlers keep that
 * window sized, placed and shown together with the video area.
 */
using Zenterix.Com.AvPlay;
using DaldeVio.ViewModel;
using ZenterixModuleBase;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DaldeVio.Audience.SubLiveRoom
{
    /// <summary>
    /// LiveRoomPage.xaml 的交互逻辑
    /// </summary>
    public partial class LiveRoomPage : Page
    {
        LiveRoomViewModel vm = null;
        PlayToolWindow toolWin = null;
        public LiveRoomPage()
        {
            InitializeComponent();
            vm = LiveRoomViewModel.Instance();
            // The view model only holds these delegates; the player itself stays in this page.
            vm.PlayAtion = Play;
            vm.StopAtion = Stop;
            this.DataContext = vm;
            
            try
            {
                // Attached before EndInit, so the handler is in place when the player looks for
                // its native libraries during initialization.
                avCtrl.MediaPlayer.VlcLibDirectoryNeeded += OnVlcControlNeedsLibDirectory;
                avCtrl.MediaPlayer.EndInit();
                // Only messages sent with the typeof(ZenterixLiveEventType) token reach this
                // handler. On ChangeVolume the new level is read from vm.LiveVolume, not from the
                // message.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), delegate (ZenterixLiveEventType obj)
                    {
                        if (obj == ZenterixLiveEventType.RoomClose) avCtrl.MediaPlayer.Stop();
                        else if (obj == ZenterixLiveEventType.PauseVideo) avCtrl.MediaPlayer.Pause();
                        else if (obj == ZenterixLiveEventType.StopVideo) avCtrl.MediaPlayer.Stop();
                        else if (obj == ZenterixLiveEventType.PlayVideo) avCtrl.MediaPlayer.Play();

                        else if (obj == ZenterixLiveEventType.ChangeVolume) avCtrl.MediaPlayer.Audio.Volume = vm.LiveVolume;
                    });
            } catch { }
        }

        private void OnVlcControlNeedsLibDirectory(object sender, VlcLibDirectoryNeededEventArgs e)
        {
            try
            {
                // Native libraries are looked up in an x86 folder beside the entry executable,
                // that is <exe folder>\x86.
                string strExePath = new System.IO.FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location).DirectoryName;
                if (null == strExePath) return;
                e.VlcLibDirectory = new System.IO.DirectoryInfo(System.IO.Path.Combine(strExePath,"x86"));
            } catch
            { }
        }

        public void Play(string uri) {
            try {
                // The option asks libvlc to use any available hardware decoder. A malformed uri
                // throws in the Uri constructor and the exception is swallowed, so nothing plays.
                avCtrl.MediaPlayer.Play(new Uri(uri), new string[] { "avcodec-hw=any" });
            } catch { }
        }

        private void Stop()
        {
            try
            {
                avCtrl.MediaPlayer.Stop();
            }
            catch { }
        }



        public async void PlayAsync(ZENTERIX.GameLiveInfo obj) {
            try {
                
                // The ids sent below are the ones this load stored in the view model.
                await vm.reqLivingInfoAsync(obj.lChannelId, obj.lSubchannel, obj.lUid);
                // The room is loaded, live or not: its info panel and chat list start.
                CenterUtility.MsgTo(ZenterixLiveEventType.ENTER_ROOM_SCENE_LOADED, vm.lPresenterUid, vm.lTid, vm.lSid, vm.iGameId);
            } catch { }
        }

        private void Page_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Every hide closes the room for lPresenterUid (the live frame starts collapsed, so
                // the first hide is a leave too). The tool window follows the page's visibility.
                if (bool.Parse(e.NewValue.ToString()) == false)
                {
                    CenterUtility.MsgTo(ZenterixLiveEventType.RoomClose, vm.lPresenterUid, vm.lTid, vm.lSid, 0);
                    if (null != toolWin) toolWin.Hide();
                }
                else if (null != toolWin)
                {
                    toolWin.Show();
                }
            } catch { }
        }

        public void ArrangeCtrl() {
            if(null != toolWin) {
                toolWin.Width = this.avLayout.ActualWidth;
                toolWin.Height = this.avLayout.ActualHeight;
                //获取子窗体控件并使Left Top 相对屏幕绝对坐标
                if (Window.GetWindow(this).WindowState == WindowState.Maximized) {
                    var pos = this.avLayout.PointToScreen(new Point(0, 0));
                    // PointToScreen returns device pixels, so Left and Top are divided by
                    // CenterUtility.dDpiScale. With a scale of 1.5, a screen point of 300,150
                    // gives Left 200 and Top 100.
                    toolWin.Left = pos.X / CenterUtility.dDpiScale;
                    toolWin.Top = pos.Y / CenterUtility.dDpiScale;
                } else {
                    toolWin.Left = this.avLayout.PointToScreen(new Point(0, 0)).X / CenterUtility.dDpiScale;
                    toolWin.Top = this.avLayout.PointToScreen(new Point(0, 0)).Y / CenterUtility.dDpiScale;
                }
                // The tool window is sized to avLayout's actual size so it covers the video area
                // exactly.
                toolWin.UpdateLayout();
            }
        }
        private void avCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Any resize of the player moves and resizes the tool window with it.
                ArrangeCtrl();
            } catch { }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the page is shown again, so the window and the
            // MoveWinAction hook are created only once.
            if (null == toolWin)
            {
                vm.MainVM.MoveWinAction = ArrangeCtrl;                
                toolWin = new PlayToolWindow();
                // An owned window stays above its owner and is minimized together with it.
                toolWin.Owner = Window.GetWindow(this);
            }
        }
    }
}
