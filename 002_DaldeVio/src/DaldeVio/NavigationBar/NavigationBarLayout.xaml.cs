/*
 * Code-behind for the navigation bar grid, bound to the shared NavbarViewModel. It copies the
 * expand check box state into bNavExpand and, once loaded, stores the hosting window as MainWin.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using GarteNo;
using ZenterixModuleBase;

namespace DaldeVio.NavigationBar
{
    public partial class NavigationBarLayout : Grid
    {
        const int iWidth = 52;
        const int iWidth2 = 120;
        NavbarViewModel vm;

        public NavigationBarLayout()
        {
            this.InitializeComponent();
            vm = NavbarViewModel.Instance();
            DataContext = vm;
        }

        private void Expand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ck = sender as CheckBox;
                // A non-CheckBox sender or a null IsChecked throws here, and the catch then leaves
                // bNavExpand unchanged.
                vm.bNavExpand = ck.IsChecked.Value;
            }
            catch
            {
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                vm.MainWin = System.Windows.Window.GetWindow(this);
            }
            catch
            {

            }
        }
    }
}
