using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// Tab header that switches between the chat and the VIP list.
    /// </summary>
    public class RadioVipText : RadioButton
    {
        static RadioVipText()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioVipText), new FrameworkPropertyMetadata(typeof(RadioVipText)));
        }
    }
}
