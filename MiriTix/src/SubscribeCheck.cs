using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Subscribe toggle; IsChecked is bound to the room's subscribe state.
    /// </summary>
    public class SubscribeCheck : CheckBox
    {
        static SubscribeCheck()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SubscribeCheck), new FrameworkPropertyMetadata(typeof(SubscribeCheck)));
        }
    }
}
