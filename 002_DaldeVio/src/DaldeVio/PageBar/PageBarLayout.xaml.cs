/*
 * Code-behind for the page bar grid; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DaldeVio.PageBar
{
    public partial class PageBarLayout : Grid
    {
        public PageBarLayout()
        {
            this.InitializeComponent();
        }
    }
}
