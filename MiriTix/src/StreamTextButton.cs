using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// The button that opens the stream line list.
    /// </summary>
    public class StreamTextButton : Button
    {
        static StreamTextButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StreamTextButton), new FrameworkPropertyMetadata(typeof(StreamTextButton)));
        }
    }
}
