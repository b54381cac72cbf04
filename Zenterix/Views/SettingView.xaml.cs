/*
 * Only binds the settings view to the shared SettingViewModel instance; it has no event handlers.
 */
using GalaSoft.MvvmLight.Messaging;
using Zenterix.ViewModel;
using ZENTERIX;
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
            this.DataContext = SettingViewModel.Instance();
        }
    }
}
