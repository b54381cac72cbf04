/*
 * Code-behind for a navigation grid whose home click navigates to HomePage with an empty parameter
 * through CenterUtility.NavToPage.
 */
using System.Windows;
using System.Windows.Controls;
using DaldeVio.Audience.SubHome;

namespace DaldeVio.NavigationBar
{
    public partial class NavExpandLayout : Grid
    {
        public NavExpandLayout()
        {
            this.InitializeComponent();
        }

        private void HomePage_Click(object sender, RoutedEventArgs e)
        {
            CenterUtility.NavToPage(typeof(HomePage), "");
        }
    }
}
