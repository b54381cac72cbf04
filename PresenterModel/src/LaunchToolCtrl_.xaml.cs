/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;


namespace PresenterModel
{
    /// <summary>
    /// LaunchToolCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class LaunchToolCtrl : System.Windows.Controls.UserControl
    {
        public LaunchToolCtrl()
        {
            // Generated from the XAML; it builds the child elements, so named elements are null
            // until it runs.
            InitializeComponent();
        }
    }
}
