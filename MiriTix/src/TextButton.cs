using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Plain text button; the caller sets Content (text) and may switch IsEnabled.
    /// </summary>
    public class TextButton : Button
    {
        static TextButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextButton), new FrameworkPropertyMetadata(typeof(TextButton)));
        }
    }
}
