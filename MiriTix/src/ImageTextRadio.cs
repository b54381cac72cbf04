using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Radio option with a text Content, grouped by GroupName (forbid time, settings, bullet modes).
    /// </summary>
    public class ImageTextRadio : RadioButton
    {
        static ImageTextRadio()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageTextRadio), new FrameworkPropertyMetadata(typeof(ImageTextRadio)));
        }
    }
}
