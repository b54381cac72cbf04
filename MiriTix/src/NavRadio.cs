using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Navigation entry, one of a GroupName; hosts may give it a keyed Style.
    /// </summary>
    public class NavRadio : RadioButton
    {
        static NavRadio()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavRadio), new FrameworkPropertyMetadata(typeof(NavRadio)));
        }
    }
}
