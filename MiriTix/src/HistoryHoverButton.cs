using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// A watch-history entry of the history popup; Tag is the record item shown by its style.
    /// </summary>
    public class HistoryHoverButton : Button
    {
        static HistoryHoverButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HistoryHoverButton), new FrameworkPropertyMetadata(typeof(HistoryHoverButton)));
        }
    }
}
