using System.Windows;

namespace DaldeVio.Audience.SubLiveRoom
{
    /// <summary>
    /// The transparent window that LiveRoomPage lays over the video (a native renderer covers the page
    /// itself): the bullets, the line choice and the video controls.
    /// </summary>
    public partial class PlayToolWindow : Window
    {
        public PlayToolWindow()
        {
            InitializeComponent();
            DataContext = LiveRoomViewModel.Instance();
            // After a click on the video controls (full screen) the keyboard is here: Esc gets the main window's handling.
            KeyDown += (s, e) => (DaldeVio.ViewModel.MainViewModel.Instance().MainWin as MainWindow)?.Window_KeyDown(s, e);
        }
    }
}
