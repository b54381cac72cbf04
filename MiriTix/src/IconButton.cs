using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiriTix
{
    /// <summary>
    /// A button showing IconSource (an image resource of the host) beside an optional text Content.
    /// Same shape as VelraNor.Control.IconButton, with one ImageSource instead of three bitmaps.
    /// </summary>
    public class IconButton : Button
    {
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(IconButton));

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        static IconButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(IconButton)));
        }
    }
}
