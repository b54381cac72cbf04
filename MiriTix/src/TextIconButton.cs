using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Text button (a nick, a link) whose Tag carries the clicked item.
    /// </summary>
    public class TextIconButton : Button
    {
        static TextIconButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextIconButton), new FrameworkPropertyMetadata(typeof(TextIconButton)));
        }
    }
}
