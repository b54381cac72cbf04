using System.Windows;

namespace Zenterix.Pages
{
    /// <summary>
    /// The overlay that PlayPage lays over the video (the native player draws above WPF content
    /// in its own window area): the player's tools, danmaku, gifts and treasure boxes. Its
    /// DataContext is PlayViewModel.
    /// </summary>
    public partial class PlayToolWindow : Window
    {
        public PlayToolWindow()
        {
            InitializeComponent();
        }
    }
}
