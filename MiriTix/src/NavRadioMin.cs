using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Navigation entry of the shrunk navigation bar.
    /// </summary>
    public class NavRadioMin : RadioButton
    {
        static NavRadioMin()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavRadioMin), new FrameworkPropertyMetadata(typeof(NavRadioMin)));
        }
    }
}
