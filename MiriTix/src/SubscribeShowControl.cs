using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// A subscribed presenter card; Tag is the subscribe item shown by its style.
    /// </summary>
    public class SubscribeShowControl : Button
    {
        static SubscribeShowControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SubscribeShowControl), new FrameworkPropertyMetadata(typeof(SubscribeShowControl)));
        }
    }
}
