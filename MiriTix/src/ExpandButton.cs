/*
 * A ToggleButton restyled by this library's theme, with one image property for its template to
 * show.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MiriTix
{
    /// <summary>
    /// Toggle (full screen and back) showing IconSource; IsChecked holds the expanded state.
    /// </summary>
    public class ExpandButton : ToggleButton
    {
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(ExpandButton));

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        /// <summary>
        /// Points the default style lookup at this type, so WPF takes the ExpandButton style from
        /// Themes/Generic.xaml instead of the ToggleButton style.
        /// </summary>
        static ExpandButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandButton), new FrameworkPropertyMetadata(typeof(ExpandButton)));
        }
    }
}
