/*
 * A button that holds one image and three strings for its template to display, styled by a key of
 * its own type; the values flow in from XAML or bindings and are never read by the class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiriTix
{
    public class SubscribePopShowCtrl : Button
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(SubscribePopShowCtrl));
        

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }


        /// <summary>
        /// The registered name must match the wrapper name exactly, sNick here, for XAML attribute
        /// setting and bindings to resolve.
        /// </summary>
        public static readonly DependencyProperty sNickProperty =
            DependencyProperty.Register("sNick", typeof(string), typeof(SubscribePopShowCtrl));

        public string sNick
        {
            get { return (string)GetValue(sNickProperty); }
            set { this.SetValue(sNickProperty, value); }
        }

        public static readonly DependencyProperty sGameNameProperty =
            DependencyProperty.Register("sGameName", typeof(string), typeof(SubscribePopShowCtrl));

        public string sGameName
        {
            get { return (string)GetValue(sGameNameProperty); }
            set { this.SetValue(sGameNameProperty, value); }
        }

        /// <summary>
        /// Typed as string rather than a number, so callers format the count before setting it and
        /// no numeric check happens here.
        /// </summary>
        public static readonly DependencyProperty sCountProperty =
            DependencyProperty.Register("sCount", typeof(string), typeof(SubscribePopShowCtrl));

        public string sCount
        {
            get { return (string)GetValue(sCountProperty); }
            set { this.SetValue(sCountProperty, value); }
        }
        
        /// <summary>
        /// Runs once before the first instance is created, which is when WPF needs the style key in
        /// place.
        /// </summary>
        static SubscribePopShowCtrl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SubscribePopShowCtrl), new FrameworkPropertyMetadata(typeof(SubscribePopShowCtrl)));
        }
    }
}
