/*
 * Code-behind for a compact navigation grid whose subscribe click opens the login dialog.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.NavigationBar
{
    public partial class NavShrinkLayout : Grid
    {
        public NavShrinkLayout()
        {
            this.InitializeComponent();
        }

        private void NavRadio_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Subscribe_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window hosting this grid becomes the dialog's owner, and any exception from
                // the call is swallowed.
                CenterUtility.LoginServer.ShowLogin(Window.GetWindow(this));
            }
            catch
            {
            }
        }
    }
}
