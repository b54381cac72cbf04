/*
 * Extends Button with a HoverBackground brush that a style can use on mouse-over, and makes this
 * type its own default style key so Button's default style is not applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelraNor.Control
{
    class LoginButton : Button
    {
        public static readonly DependencyProperty HoverBackgroundProperty =
            DependencyProperty.Register("HoverBackground", typeof(SolidColorBrush), typeof(LoginButton));

        public SolidColorBrush HoverBackground
        {
            get { return (SolidColorBrush)GetValue(HoverBackgroundProperty); }
            set { SetValue(HoverBackgroundProperty, value); }
        }

        static LoginButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoginButton),
               new FrameworkPropertyMetadata(typeof(LoginButton)));
        }
    }
}
