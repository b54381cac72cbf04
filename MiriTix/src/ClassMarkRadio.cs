using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Category/tag mark; Tag carries the tag item, Content its name.
    /// </summary>
    public class ClassMarkRadio : RadioButton
    {
        static ClassMarkRadio()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClassMarkRadio), new FrameworkPropertyMetadata(typeof(ClassMarkRadio)));
        }
    }
}
