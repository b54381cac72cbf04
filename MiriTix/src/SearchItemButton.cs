using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// One search history entry; Tag is the search text, shown as the content when Content is not set.
    /// </summary>
    public class SearchItemButton : Button
    {
        static SearchItemButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchItemButton), new FrameworkPropertyMetadata(typeof(SearchItemButton)));
        }
    }
}
