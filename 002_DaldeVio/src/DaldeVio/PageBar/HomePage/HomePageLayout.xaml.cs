/*
 * Code-behind for the home page user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DaldeVio.PageBar.HomePage
{
    public partial class HomePageLayout : UserControl
    {
        public HomePageLayout()
        {
            this.InitializeComponent();
        }
    }
}
