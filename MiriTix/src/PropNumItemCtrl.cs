using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// A preset gift quantity: Tag is the number, shown as the content when Content is not set.
    /// </summary>
    public class PropNumItemCtrl : Button
    {
        static PropNumItemCtrl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropNumItemCtrl), new FrameworkPropertyMetadata(typeof(PropNumItemCtrl)));
        }
    }
}
