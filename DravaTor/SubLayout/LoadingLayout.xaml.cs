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
        /// The progress shows the engine update's state; the panel itself keeps the presenter's
        /// model, which its visibility is bound to.
        /// </summary>
        public LoadingLayout()
        {
            InitializeComponent();
            UpdateProgress.DataContext = ElvoNia.PresenterView.PresenterUpdateViewMode.Instance();
        }
    }
}
