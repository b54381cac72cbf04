/*
 * Quiz window bound to the shared GambleViewModel. Its handlers close the window, move to the next
 * quiz, or open the user's quiz page or the help page in the default browser. The last three each
 * send a click report afterwards.
 */
using static VelraNor.LoginServer;
using MelreTia;
using TorroRex.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorroRex.Views
{
    /// <summary>
    /// GambleWnd.xaml 的交互逻辑
    /// </summary>
    public partial class GambleWnd : Window
    {
        public GambleWnd()
        {
            InitializeComponent();

            this.DataContext = GambleViewModel.Instance();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception ex)
            {
            }
        }

        private void NextLabel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The report below is sent only if this call does not throw.
                GambleViewModel.Instance().NextGambleInfo();

                //Report
                Reporter.Instance().ClickReport("Live Room/quiz/next");
            }
            catch (System.Exception ex)
            {
            }
        }

        private void OwnButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The page address is passed through the login server to get a tokenised address.
                // An empty result means nothing is opened and only the report is sent.
                string url = Server.GetWebTokenUrl("http://user.liveplatform.example/index.php?m=Guess");
                if (url.Length != 0)
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
                }

                //Report
                Reporter.Instance().ClickReport("Live Room/quiz/my quiz");
            }
            catch (System.Exception ex)
            {
            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The help page opens as a fixed address without a token.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://help.liveplatform.example/118"));

                //Report
                Reporter.Instance().ClickReport("Live Room/quiz/help");
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
