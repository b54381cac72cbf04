/*
 * A button carrying a normal image and a second image named HoverIcon for its template, with its
 * default style keyed to its own type; the class itself never switches between them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiriTix
{
    public class EmojiButton : Button
    {
        public EmojiButton()
        {
        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(EmojiButton));

        /// <summary>
        /// Both properties default to null with no change callback, so a template reading HoverIcon
        /// must cope with it being unset.
        /// </summary>
        public static readonly DependencyProperty HoverIconProperty =
           DependencyProperty.Register("HoverIcon", typeof(ImageSource), typeof(EmojiButton));


        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }

        public ImageSource HoverIcon
        {
            get { return (ImageSource)GetValue(HoverIconProperty); }
            set { this.SetValue(HoverIconProperty, value); }
        }

        static EmojiButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EmojiButton), new FrameworkPropertyMetadata(typeof(EmojiButton)));
        }
    }
}
