/*
 * A bare Control whose whole look is its themed template, fed one image through IconSource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiriTix
{
    /// <summary>
    /// A plain image (logo) showing IconSource; no click.
    /// </summary>
    public class Icon : Control
    {
        /// <summary>
        /// Registered without metadata, so the value stays null until a style or binding sets it.
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(Icon));

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        static Icon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Icon), new FrameworkPropertyMetadata(typeof(Icon)));
        }
    }
}
