/*
 * A radio button that adds no behavior beyond pointing WPF at a style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    public class BannerIndexRadio : RadioButton
    {
        static BannerIndexRadio()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BannerIndexRadio), new FrameworkPropertyMetadata(typeof(BannerIndexRadio)));
        }
    }
}
