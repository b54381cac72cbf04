/*
 * Handles the room's navigation bar. Back leaves the live room view by clearing the main view
 * model's flag. The home text opens the home page, and a game text opens the game page with that
 * text's Tag and label as parameters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiriTix;

namespace DaldeVio.Audience.SubLiveRoom.RoomNavigate
{
    /// <summary>
    /// NavigateLayout.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateLayout : UserControl
    {
        public NavigateLayout()
        {
            InitializeComponent();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DaldeVio.ViewModel.MainViewModel.Instance().bLiveRoom = false;
            }
            catch
            { }
        }

        private void HomeText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The home page is given an empty parameter string.
                CenterUtility.NavToPage(typeof(DaldeVio.Audience.SubHome.HomePage), "");
            }
            catch
            { }
        }

        private void GameText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock tb = sender as TextBlock;
                if (tb != null)
                {
                    // The parameter joins Tag and Text with "#", so a Tag of "3" and a Text of
                    // "Abc" give "3#Abc". A null Tag throws at ToString, and the catch then skips
                    // the navigation.
                    string paras = tb?.Tag.ToString() + "#" + tb.Text;
                    CenterUtility.NavToPage(typeof(DaldeVio.Audience.SubGame.GamePage), paras);
                }
            }
            catch
            { }
        }
    }
}
