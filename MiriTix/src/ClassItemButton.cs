/*
 * A button with no added members whose look comes from a style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    public class ClassItemButton : Button
    {
        static ClassItemButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClassItemButton), new FrameworkPropertyMetadata(typeof(ClassItemButton)));
        }
    }
}
