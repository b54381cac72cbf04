using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ZenterixLib
{
    /// <summary>
    /// The start-live progress popup over its owner: a loading line while the broadcast starts,
    /// then a success line until the owner closes it.
    /// </summary>
    public class LibLoadingCtrl : Popup
    {
        private readonly TextBlock _text = new TextBlock { Margin = new Thickness(20), Foreground = Brushes.White };

        public LibLoadingCtrl()
        {
            Placement = PlacementMode.Center;
            AllowsTransparency = true;
            Child = new Border { Background = new SolidColorBrush(Color.FromArgb(0xCC, 0, 0, 0)), Child = _text };
        }

        public void StarLoadingAnimation()
        {
            _text.Text = "正在开播...";
            IsOpen = true;
        }

        public void ShowSuccessView()
        {
            _text.Text = "开播成功";
        }

        public void CloseCtrl()
        {
            IsOpen = false;
        }
    }
}
