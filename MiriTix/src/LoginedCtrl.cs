using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// The logged-in user entry of the title bar; hover and click open the user menu.
    /// </summary>
    public class LoginedCtrl : Button
    {
        static LoginedCtrl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoginedCtrl), new FrameworkPropertyMetadata(typeof(LoginedCtrl)));
        }
    }
}
