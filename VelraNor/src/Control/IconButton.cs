/*
 * Defines a button with three bitmap dependency properties, a normal, hover and pressed image,
 * that a style can bind to and swap by state. The static constructor makes this type its own
 * default style key, so a style keyed to IconButton is used rather than Button's default look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace VelraNor.Control
{
    class IconButton : Button
    {
        /// <summary>
        /// Registered without metadata, so each icon is null until markup or a style sets it.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
         DependencyProperty.Register("Icon", typeof(BitmapImage), typeof(IconButton));

        public static readonly DependencyProperty HoverIconProperty =
            DependencyProperty.Register("HoverIcon", typeof(BitmapImage), typeof(IconButton));

        public static readonly DependencyProperty PushIconProperty =
            DependencyProperty.Register("PushIcon", typeof(BitmapImage), typeof(IconButton));

        public BitmapImage Icon
        {
            get { return (BitmapImage)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public BitmapImage HoverIcon
        {
            get { return (BitmapImage)GetValue(HoverIconProperty); }
            set { SetValue(HoverIconProperty, value); }
        }

        public BitmapImage PushIcon
        {
            get { return (BitmapImage)GetValue(PushIconProperty); }
            set { SetValue(PushIconProperty, value); }
        }

        static IconButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton),
               new FrameworkPropertyMetadata(typeof(IconButton)));
        }

    }
}
