/*
 * A checkbox that carries four image properties and two text properties for its control template
 * to read, with its default style keyed to its own type. The class never reads these values
 * itself; they are set from XAML or bindings and reach the visuals only through whatever template
 * that style supplies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MiriTix
{
    public class Check : CheckBox
    {
        /// <summary>
        /// Does nothing; the static constructor has already redirected the default style before any
        /// instance exists.
        /// </summary>
        public Check()
        {
        }

        /// <summary>
        /// Registered without metadata, so each of these properties defaults to null and raises no
        /// change callback; an unset icon reads back as null.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(BitmapImage), typeof(Check));

        public static readonly DependencyProperty HoverIconProperty =
          DependencyProperty.Register("HoverIcon", typeof(BitmapImage), typeof(Check));

        public static readonly DependencyProperty CheckIconProperty =
            DependencyProperty.Register("CheckIcon", typeof(BitmapImage), typeof(Check));

        public static readonly DependencyProperty CheckHoverIconProperty =
          DependencyProperty.Register("CheckHoverIcon", typeof(BitmapImage), typeof(Check));

        public static readonly DependencyProperty UnCheckToolTipProperty =
            DependencyProperty.Register("UnCheckToolTip", typeof(string), typeof(Check));

        public static readonly DependencyProperty CheckToolTipProperty =
            DependencyProperty.Register("CheckToolTip", typeof(string), typeof(Check));

        /// <summary>
        /// The wrappers only call GetValue and SetValue; XAML bindings and styles go straight to
        /// the dependency property, so logic added to a setter here would not run for them.
        /// </summary>
        public BitmapImage Icon
        {
            get { return (BitmapImage)GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }

        public BitmapImage HoverIcon
        {
            get { return (BitmapImage)GetValue(HoverIconProperty); }
            set { this.SetValue(HoverIconProperty, value); }
        }


        public BitmapImage CheckIcon
        {
            get { return (BitmapImage)GetValue(CheckIconProperty); }
            set { this.SetValue(CheckIconProperty, value); }
        }

        public BitmapImage CheckHoverIcon
        {
            get { return (BitmapImage)GetValue(CheckHoverIconProperty); }
            set { this.SetValue(CheckHoverIconProperty, value); }
        }

        public string UnCheckToolTip
        {
            get { return (string)GetValue(UnCheckToolTipProperty); }
            set { this.SetValue(UnCheckToolTipProperty, value); }
        }

        public string CheckToolTip
        {
            get { return (string)GetValue(CheckToolTipProperty); }
            set { this.SetValue(CheckToolTipProperty, value); }
        }

        static Check()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Check), new FrameworkPropertyMetadata(typeof(Check)));
        }
    }
}
