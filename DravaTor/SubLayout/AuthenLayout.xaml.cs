/*
 * Code-behind for a grid with two mouse handlers. One opens a fixed web address, with a
 * token-bearing form when one can be obtained. The other asks the shared AnchorViewModel to run
 * its start-live path handling again. Both handlers swallow every exception, so a failure never
 * reaches the UI thread.
 */
using static VelraNor.LoginServer;
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravaTor.SubLayout
{
    /// <summary>
    /// AuthenLayout.xaml 的交互逻辑
    /// </summary>
    public partial class AuthenLayout : Grid
    {
        public AuthenLayout()
        {

            InitializeComponent();
        }

        private void Authen_Click(object sender, MouseButtonEventArgs e)
        {
           
            try
            {
                string identityUrl = Server.GetWebTokenUrl("http://profile.example/index.php?m=ProfileAuth");
                // An empty result from GetWebTokenUrl falls back to opening the plain address
                // without a token.
                if (identityUrl.Length != 0)
                {
                    Process.Start(new ProcessStartInfo(identityUrl));
                }
                else
                {
                    Process.Start(new ProcessStartInfo("http://profile.example/index.php?m=ProfileAuth"));
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// This is an async void event handler, so exceptions from the awaited call must be caught
        /// here or they would surface on the UI thread.
        /// </summary>
        private async void RefreshTB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await AnchorViewModel.Instance().HandleStartLivePathAsync();
            }
            catch (Exception)
            {
            }

        }
    }
}
