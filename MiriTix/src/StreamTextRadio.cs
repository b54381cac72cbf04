/*
 * A radio button that adds no members and only redirects its default style lookup to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    public class StreamTextRadio : RadioButton
    {
        static StreamTextRadio()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StreamTextRadio), new FrameworkPropertyMetadata(typeof(StreamTextRadio)));
        }
    }
}
