using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// A watch-history card; Tag is the record item shown by its style.
    /// </summary>
    public class RecordShowControl : Button
    {
        static RecordShowControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordShowControl), new FrameworkPropertyMetadata(typeof(RecordShowControl)));
        }
    }
}
