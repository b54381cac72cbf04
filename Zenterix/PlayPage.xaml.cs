/*
 * Hosts a VLC player for one live channel and keeps it in step with socket pushes. The constructor
 * binds the shared PlayViewModel and hands it PlayUrl. Page_Loaded shows an owned PlayToolWindow
 * over the video, subscribes to three socket events, enters the channel and then registers it;
 * Page_Unloaded undoes this. Push handlers run on the UI thread, and two ready flags drop pushes
 * that arrive while a re-entry is awaited.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Zenterix.Com.AvPlay;
using Zenterix.ViewModel;
using WpfNetService;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Threading;
using Zenterix.Pages;
using System.Windows.Forms;
using System.Windows.Media;


namespace Zenterix
{
    /// <summary>
    /// PlayPage.xaml 的交互逻辑
    /// </summary>
    public partial class PlayPage : Page
    {
        /// <summary>
        /// Created on the first load only and kept afterwards; unloading hides it but does not
        /// discard it.
        /// </summary>
        private PlayToolWindow playToolWindow;

        public PlayVideoMessage PlayInfo { get; set; }

        public Window ParentWindow { get; set; }

        /// <summary>
        /// Shared singleton; the page, the tool window and the view model's PlayPage and PlayAction
        /// all refer to this one instance.
        /// </summary>
        private PlayViewModel vm = PlayViewModel.Instance();

        /// <summary>
        /// True when no begin-live push is being handled; set back to true on unload so a reloaded
        /// page accepts pushes again.
        /// </summary>
        private bool bEventBeginLiveNoticedReady = true;

        private bool bEventStreamSettingReady = true;
        
        public PlayPage(Window win)
        {
            InitializeComponent();


            this.DataContext = vm;
            vm.PlayPage = this;
            vm.ParentWindow = win;
            // Lets the view model start playback through this page's player without holding the
            // control.
            vm.PlayAction = new Action<string>(PlayUrl);
            ParentWindow = win;


            // Attached before EndInit so the handler is in place when initialization asks for the
            // library directory.
            avCtrl.MediaPlayer.VlcLibDirectoryNeeded += OnVlcControlNeedsLibDirectory;
            avCtrl.MediaPlayer.EndInit();
        }

        /// <summary>
        /// Picks the native library folder from the entry assembly's processor architecture: an x86
        /// folder beside the executable for X86, otherwise a relative path ending in lib\x64.
        /// </summary>
        private void OnVlcControlNeedsLibDirectory(object sender, VlcLibDirectoryNeededEventArgs e)
        {
            var asmy = Assembly.GetEntryAssembly();
            string strRootDir = new FileInfo(asmy.Location).DirectoryName;
            if (strRootDir == null)
            {
                return;
            }
            if (System.Reflection.AssemblyName.GetAssemblyName(asmy.Location).ProcessorArchitecture == ProcessorArchitecture.X86)
            {
                e.VlcLibDirectory = new DirectoryInfo(System.IO.Path.Combine(strRootDir, @"x86"));
            }
            else
            {
                e.VlcLibDirectory = new DirectoryInfo(System.IO.Path.Combine(strRootDir, @"..\..\.\..\lib\x64\"));
            }
        }

        /// <summary>
        /// The three socket events are removed before deregistering, so these handlers are gone
        /// while deregistration is awaited.
        /// </summary>
        private async void Page_Unloaded(object sender, RoutedEventArgs e)
        {            
            playToolWindow.Hide();
            avCtrl.MediaPlayer.Stop();
            WpfNetService.WebSocketService.Instance().EventLiveEnd -= PlayPage_EventLiveEnd;
            WpfNetService.WebSocketService.Instance().EventBeginLiveNoticed -= PlayPage_EventBeginLiveNoticed;
            WpfNetService.WebSocketService.Instance().EventStreamSetting -=PlayPage_EventStreamSetting; 
            await WpfNetService.WebSocketService.Instance().DeregisterChannelAsync();
            vm.Cleanup();
            bEventBeginLiveNoticedReady = true;
            bEventStreamSettingReady = true;
        }

        /// <summary>
        /// Fetches channel data, then the stream URL; on failure shows the recommended-live panel
        /// instead of playing. bClean is a room entered while the page shows (MainWindow): its
        /// channel is registered as Page_Loaded registers the first room's.
        /// </summary>
        public async Task EntryLiveChannelAsync(bool bClean = false)
        {
            if (bClean) vm.Cleanup();
            bool reqDataRet = await vm.reqData(PlayInfo.TopSid, PlayInfo.SubSid);
            if (reqDataRet)
            {             
                string url = await vm.reqPlayFvlUrl(0, 0, PlayInfo.GameId, PlayInfo.Uid, "");
                // A result that is not a well-formed absolute URI leaves the player idle, yet the
                // recommended panel is still hidden because the channel data was fetched.
                if (System.Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    avCtrl.MediaPlayer.Play(new Uri(url));
                }
                vm.RecommendLiveVisible = Visibility.Collapsed;
            }
            else
            {
                vm.RecommendLiveVisible = Visibility.Visible;
            }
            // With the default false nothing is registered here; Page_Loaded registers after its
            // own call, and the push handlers re-enter without registering again.
            if (bClean) await WpfNetService.WebSocketService.Instance().RegisterChannelAsync(PlayInfo.TopSid, PlayInfo.SubSid);
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (playToolWindow == null)
            {
                playToolWindow = new PlayToolWindow();
                playToolWindow.Owner = ParentWindow;
                playToolWindow.DataContext = vm;
            }
                     
            playToolWindow.Show();
            ArrangeCtrl();
            WpfNetService.WebSocketService.Instance().EventLiveEnd += PlayPage_EventLiveEnd;
            WpfNetService.WebSocketService.Instance().EventBeginLiveNoticed += PlayPage_EventBeginLiveNoticed;
            WpfNetService.WebSocketService.Instance().EventStreamSetting += PlayPage_EventStreamSetting;
            await EntryLiveChannelAsync();
            await WpfNetService.WebSocketService.Instance().RegisterChannelAsync(PlayInfo.TopSid, PlayInfo.SubSid);
            await vm?.GetAuditorRoleAsync();
        }

        private async  void PlayPage_EventStreamSetting(object sender, object e)
        {
            // Pushes arrive on the socket's thread; the player and the bound stream lists are
            // touched on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => PlayPage_EventStreamSetting(sender, e)));
                return;
            }
            try
            {
                // While one re-entry is awaited, further stream-setting pushes are dropped rather
                // than queued; the player is stopped first so the old stream does not keep playing
                // during the fetch.
                if (bEventStreamSettingReady)
                {
                    bEventStreamSettingReady = false;
                    avCtrl.MediaPlayer.Stop();
                    await EntryLiveChannelAsync();
                    bEventStreamSettingReady = true;
                }                
            }
            catch { }
        }

        private async void PlayPage_EventBeginLiveNoticed(object sender, object e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => PlayPage_EventBeginLiveNoticed(sender, e)));
                return;
            }
            try
            {
                // A begin-live push arriving during an awaited re-entry is ignored.
                if (!bEventBeginLiveNoticedReady) return;
                bEventBeginLiveNoticedReady = false;
                ZENTERIX.BeginLiveNotice info = e as ZENTERIX.BeginLiveNotice;
                if (info == null) return;
                // Same live id as the loaded response: only the streams are swapped via
                // setMultiStream. A different id, or no response yet, triggers a full re-entry.
                // Example: loaded id 7 with push id 7 updates streams; push id 8 re-enters.
                if (vm.LivingInfoRsp != null && vm.LivingInfoRsp.tStreamSettingNotice.lLiveId == info.lLiveId)
                {
                    vm.setMultiStream(info);
                }
                else
                {
                    await EntryLiveChannelAsync();
                }                
            }
            catch { }
            bEventBeginLiveNoticedReady = true;
        }

        /// <summary>
        /// Marshals to the UI thread through the MvvmLight helper, then stops playback and shows
        /// the recommended-live panel.
        /// </summary>
        private void PlayPage_EventLiveEnd(object sender, object e)
        {
            try
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    avCtrl.MediaPlayer.Stop();
                    vm.RecommendLiveVisible = Visibility.Visible;
                }
                );
            }
            catch { }
        }
        /// <summary>
        /// Sizes the tool window to avLayout. When the parent is maximized, the window goes to
        /// avLayout's top-left in screen coordinates; otherwise it is offset from the parent by
        /// border and caption sizes. Nothing happens before the tool window exists.
        /// </summary>
        public void ArrangeCtrl()
        {
            if (playToolWindow != null)
            {
                playToolWindow.Width = avLayout.ActualWidth;
                playToolWindow.Height = avLayout.ActualHeight;
                if (ParentWindow.WindowState == WindowState.Maximized)
                {
                    Point p = avLayout.PointToScreen(new Point(0, 0));
                    if (vm.FullScrennVisible == Visibility.Visible)
                    {
                        playToolWindow.Left = p.X;
                        playToolWindow.Top = p.Y;
                    }
                    else
                    {
                        playToolWindow.Left = p.X;
                        playToolWindow.Top = p.Y;
                    }
                }
                else
                {
                    // Example: parent at Left 100, Top 50, border width 4 and caption 23 gives
                    // Left 100+4+3=107 and Top 50+4+23+4=81.
                    playToolWindow.Left = ParentWindow.Left + SystemInformation.FrameBorderSize.Width + 3;
                    playToolWindow.Top = ParentWindow.Top + SystemInformation.FrameBorderSize.Width + SystemInformation.CaptionHeight + 4;
                }
                playToolWindow.UpdateLayout();
            }
        }

        private void layout_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a double click asks the view model for full screen; single clicks pass through.
            if (e.ClickCount == 2)
            {
                vm.SetFullScreen();
            }
        }

        private void avCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ArrangeCtrl();
        }

        /// <summary>
        /// Serves as the view model's PlayAction; it skips strings that are not absolute URIs and
        /// swallows any exception from Play.
        /// </summary>
        private void PlayUrl(string flvuri)
        {
            try
            {
                if (System.Uri.IsWellFormedUriString(flvuri, UriKind.Absolute))
                {
                    avCtrl.MediaPlayer.Play(new Uri(flvuri));
                }
            }
            catch
            {

            }
        }
    }
}
