using System.Windows;
using System.Windows.Controls;

namespace DravaTor.SubLayout
{
    /// <summary>
    /// LoadingLayout.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingLayout : System.Windows.Controls.Grid
    {
        /// <summary>
        /// This view has no logic beyond its layout.
        /// </summary>
        public LoadingLayout()
        {
            InitializeComponent();
        }
    }
}
