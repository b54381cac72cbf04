/*
 * Loads the grid from its XAML and binds it to the shared AnchorViewModel instance.
 */
using static VelraNor.LoginServer;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DravaTor
{
    /// <summary>
    /// StartLiveLayout.xaml 的交互逻辑
    /// </summary>
    public partial class StartLiveLayout : Grid
    {
        public StartLiveLayout()
        {
            InitializeComponent();
            DataContext = AnchorViewModel.Instance();
        }
    }
}
