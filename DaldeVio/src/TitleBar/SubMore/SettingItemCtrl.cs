using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.TitleBar.SubMore
{
    /// <summary>
    /// A line of the settings popup; ThirdIconVisibility shows its badge (the update mark on "check for update").
    /// </summary>
    public class SettingItemCtrl : Button
    {
        public static readonly DependencyProperty ThirdIconVisibilityProperty = DependencyProperty.Register(
            "ThirdIconVisibility", typeof(Visibility), typeof(SettingItemCtrl), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ThirdIconVisibility
        {
            get { return (Visibility)GetValue(ThirdIconVisibilityProperty); }
            set { SetValue(ThirdIconVisibilityProperty, value); }
        }
    }
}
