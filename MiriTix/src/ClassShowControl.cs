/*
 * A button exposing one image property, Icon, for its template to show, with its default style
 * keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiriTix
{
    public class ClassShowControl : Button
    {

        public ClassShowControl()
        {
        }

        /// <summary>
        /// Registered without metadata, so Icon is null until set and any ImageSource subclass is
        /// accepted.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(ClassShowControl));


        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }

        static ClassShowControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClassShowControl), new FrameworkPropertyMetadata(typeof(ClassShowControl)));
        }
    }
}
