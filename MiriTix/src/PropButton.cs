using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// One gift in the prop strip: Tag is the PropsItem, the content is its image.
    /// </summary>
    public class PropButton : Button
    {
        static PropButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropButton), new FrameworkPropertyMetadata(typeof(PropButton)));
        }
    }
}
